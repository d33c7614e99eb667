/*
 * Plain stand-in for the Unity engine, which can't be had here: game objects, components and audio
 * clips that WWW reads from a file:// URL and NAudio decodes.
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
        private bool destroyed;
        public string name { get; set; }
        /// <summary>
        /// Marks the object destroyed at once, whereas Unity delays the actual destruction until
        /// after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                obj.destroyed = true;
            }
        }
        public static implicit operator bool(Object exists) => exists != null && !exists.destroyed;
    }
    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // Runs only an Awake that reflection finds on T, whereas Unity also calls OnEnable,
            // and Start later.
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
    public class WWW : IDisposable
    {
        internal readonly string path;
        internal byte[] bytes;
        // Reads the whole file, so the request is done at once.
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
        public void Dispose()
        {
            bytes = null;
        }
    }
    public static class WWWAudioExtensions
    {
        /// <summary>
        /// Ignores threeD, stream and audioType and decodes WAV only, whereas Unity honours
        /// audioType.
        /// </summary>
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
