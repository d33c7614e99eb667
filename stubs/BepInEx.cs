/*
 * Plain stand-in for BepInEx, the plugin loader, which can't be had here: the plugin
 * attribute, the base class and a log source that writes to the console.
 */
using System;
using System.Reflection;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }
        public string GUID { get; }
        public string Name { get; }
    }
    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
    }
    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            Info = new PluginInfo { Metadata = GetType().GetCustomAttribute<BepInPlugin>() };
            Logger = new Logging.ManualLogSource(Info.Metadata.Name);
        }
        public PluginInfo Info { get; }
        protected Logging.ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }
        public string SourceName { get; }
        public void LogMessage(object data)
        {
            Console.WriteLine($"[Message:{SourceName}] {data}");
        }
        public void LogError(object data)
        {
            Console.WriteLine($"[Error  :{SourceName}] {data}");
        }
    }
}
