/*
 * Plain stand-in for the Unity engine, which can't be had here: game objects that hold components
 * and call their Awake, and audio clips that WWW reads from a file:// URL and NAudio decodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NAudio.Wave;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }
    }
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }
    }
    public class MonoBehaviour : Component
    {
    }
    public enum AudioType
    {
        WAV
    }
    public enum AudioDataLoadState
    {
        Unloaded,
        Loading,
        Loaded,
        Failed
    }
    public class AudioClip : Object
    {
        public AudioDataLoadState loadState { get; internal set; }
        public float length { get; internal set; }
    }
    public class WWW
    {
        internal readonly string path;
        internal readonly byte[] bytes;
        // Reads the whole file at once, so the request is done when the constructor returns.
        public WWW(string url)
        {
            path = new Uri(url).LocalPath;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
        public bool isDone => true;
        public string error { get; }
    }
    public static class WWWAudioExtensions
    {
        public static AudioClip GetAudioClip(this WWW www, bool threeD, bool stream, AudioType audioType)
        {
            AudioClip clip = new AudioClip { name = Path.GetFileNameWithoutExtension(www.path) };
            try
            {
                using (WaveFileReader reader = new WaveFileReader(new MemoryStream(www.bytes)))
                {
                    clip.length = (float)reader.TotalTime.TotalSeconds;
                    clip.loadState = AudioDataLoadState.Loaded;
                }
            }
            catch (Exception)
            {
                clip.loadState = AudioDataLoadState.Failed;
            }
            return clip;
        }
    }
}
