/*
 * Plays a menu or lobby tune, loaded from WAV files next to the plugin assembly, when a menu panel
 * changes. On startup, the plugin patches the game's private checkPanel method with a Harmony
 * prefix. When classic music is on, that prefix finds the camera position whose Panel matches the
 * requested name, records its index and gives a clip to the jukebox, and the game's own method
 * does not run. GetAudioClip loads the file while blocking and returns null on any failure, so
 * callers play only clips that are not null.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using System;
using System.Reflection;
using System.IO;
using UnityEngine;
using Milkstone.GameUtils;
using Milkstone.GameUtils.Config;
using Milkstone.UI;

namespace ClassicMenuMusic
{
    [BepInPlugin("com.dalrobex.classicmenumusic", "Classic Menu Music", "1.1.0")]
    public class Plugin : BaseUnityPlugin
    {
        private Harmony Patcher;
        public static Plugin Instance { get; private set; }
        public ManualLogSource LoggerInstance { get; private set; }
        private static AudioClip lastClip;
        private void Awake()
        {
            // Instance is set first because the static GetAudioClip and the prefix both log
            // through it.
            Instance = this;
            LoggerInstance = Logger;
            this.Patcher = new Harmony(Info.Metadata.GUID);
            Type menuCameraPosition = AccessTools.TypeByName("MenuCameraPositions");
            MethodInfo checkPanel = menuCameraPosition.GetMethod("checkPanel", BindingFlags.NonPublic | BindingFlags.Instance);
            // Passing the HarmonyMethod as the second argument of Patch registers it as a prefix.
            // Inside this namespace, typeof(MenuCameraPositions) refers to the static class below,
            // not to the game's type.
            Patcher.Patch(checkPanel, new HarmonyMethod(typeof(MenuCameraPositions).GetMethod("checkPanel")));
        }
        public static AudioClip GetAudioClip(string audioFile)
        {
            string filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), audioFile);
            string url = "file://" + Path.GetFullPath(filePath).Replace("\\", "/");
            Instance.LoggerInstance.LogMessage(url);
            using var www = new WWW(url);
            // The loop spins on the calling thread until the request finishes, so the frame stalls
            // while the file loads.
            do { } while (!www.isDone);

            if (!string.IsNullOrEmpty(www.error)) 
            {
                Instance.LoggerInstance.LogError(www.error); 
                return null;
            }
            AudioClip audioClip = WWWAudioExtensions.GetAudioClip(www, threeD: false, stream: false, AudioType.WAV);
            do { } while (audioClip.loadState == AudioDataLoadState.Loading);
            switch (audioClip.loadState)
            {
                case AudioDataLoadState.Failed:
                    Instance.LoggerInstance.LogError("The audio clip failed to load.");
                    UnityEngine.Object.Destroy(audioClip);
                    return null;
                default:
                    // A clip that decoded but has zero length is treated as a failure, like an
                    // error or a Failed state.
                    if (audioClip.length == 0f)
                    {
                        Instance.LoggerInstance.LogError("The audio clip had a length of 0.");
                        UnityEngine.Object.Destroy(audioClip);
                        return null;
                    }
                    // This clip replaces the one before it on the jukebox.
                    UnityEngine.Object.Destroy(lastClip);
                    lastClip = audioClip;
                    return audioClip;
            }
        }
    }
    public static class MenuCameraPositions
    {
        /// <summary>
        /// Harmony fills positionIndex by reference and Positions from the instance's private
        /// fields, and __0 is the first argument of the patched method.
        /// </summary>
        public static bool checkPanel(ref int ___positionIndex, object[] ___Positions, string __0)
        {
            FieldInfo instanceFi = AccessTools.TypeByName("Config.GameConfig").GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
            FieldInfo soundConfigFi = AccessTools.TypeByName("Config.GameConfig").GetField("soundConfig", BindingFlags.Instance | BindingFlags.NonPublic);
            // If the config instance is null, the ClassicMusicEnabled check is skipped and the
            // replacement runs anyway.
            object gameConfig = instanceFi.GetValue(null);
            if (gameConfig != null)
            {
                SoundConfigSection soundConfig = (SoundConfigSection)soundConfigFi.GetValue(gameConfig);
                if (!soundConfig.ClassicMusicEnabled)
                {
                    // let the original method run
                    return true;
                }
            }
            // get a reference to Panel and Music from the class
            FieldInfo musicFi = AccessTools.TypeByName("CameraPosition").GetField("Music");
            FieldInfo panelFi = AccessTools.TypeByName("CameraPosition").GetField("Panel");
            if (!String.IsNullOrEmpty(__0))
            {
                // The loop does not stop at the first match, so each position whose Panel equals
                // __0 is handled, and positionIndex ends at the last match.
                for (int j = 0; j < ___Positions.Length; j++)
                {
                    string panel = (string)panelFi.GetValue(___Positions[j]);
                    if (panel == __0)
                    {
                        ___positionIndex = j;
                        // logic to not play if the jukebox doesnt exist
                        if (JukeboxScript.Instance != null && (AudioClip)musicFi.GetValue(___Positions[___positionIndex]) != null)
                        {
                            // lobby music compare
                            if (MilkNetworkManager.singleton != null && __0 != "UI/Menu/MainMenu")
                            {
                                AudioClip lobby = Plugin.GetAudioClip("Lobby.wav");
                                if (lobby != null)
                                {
                                    Plugin.Instance.LoggerInstance.LogMessage(lobby.loadState);
                                    JukeboxScript.Instance.Play(lobby);
                                }
                            }
                            else
                            {
                                AudioClip menu = Plugin.GetAudioClip("Menu.wav");
                                if (menu != null)
                                {
                                    Plugin.Instance.LoggerInstance.LogMessage(menu.loadState);
                                    JukeboxScript.Instance.Play(menu);
                                }
                            } 
                            Plugin.Instance.LoggerInstance.LogMessage($"We are now on the panel {___positionIndex} {__0}.");
                        }
                    }
                }
            }
            // Once past the config check, every path returns false, so the original never runs,
            // even for an empty panel name, where positionIndex stays unchanged.
            return false;
        }
    }
    public static class MenuMusicReplacer
    {
        public static bool Awake(global::MenuMusicReplacer __instance)
        {
            Type cameraPosition = AccessTools.TypeByName("CameraPosition");
            Type menuCameraPosition = AccessTools.TypeByName("MenuCameraPositions");
            FieldInfo musicField = cameraPosition.GetField("Music");
            FieldInfo listField = menuCameraPosition.GetField("Positions");
            // Positions is read from the MenuCameraPositions component on the same GameObject as
            // the replacer instance.
            object cameraPositions = __instance.GetComponent(menuCameraPosition);
            object[] positions = (object[])listField.GetValue(cameraPositions);
            foreach (var position in positions)
            {
                foreach (var replacement in __instance.ClassicReplacements)
                {
                    // Each position's Music clip is compared by reference with each replacement's
                    // Original clip.
                    if ((AudioClip)musicField.GetValue(position) == replacement.Original)
                    {
                    }
                }
            }
            return false;
        }
    }

}
