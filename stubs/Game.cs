/*
 * Plain stand-in for the game's own types, which can't be had here: its config, jukebox, network
 * manager and the menu whose checkPanel the plugin patches.
 */
using System;
using System.Runtime.CompilerServices;
using Milkstone.GameUtils.Config;
using Milkstone.UI;
using UnityEngine;

public class CameraPosition
{
    public string Panel;
    public AudioClip Music;
}

public class MenuCameraPositions : MonoBehaviour
{
    public CameraPosition[] Positions = new CameraPosition[0];
    private int positionIndex;
    public int PositionIndex => positionIndex;
    public void ChangePanel(string panel)
    {
        checkPanel(panel);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void checkPanel(string panel)
    {
        int index = Array.FindIndex(Positions, position => position.Panel == panel);
        if (index < 0)
        {
            return;
        }
        positionIndex = index;
        if (JukeboxScript.Instance != null && Positions[index].Music != null)
        {
            JukeboxScript.Instance.Play(Positions[index].Music);
        }
    }
}

public class MenuMusicReplacer : MonoBehaviour
{
    public class Replacement
    {
        public AudioClip Original;
    }
    public Replacement[] ClassicReplacements = new Replacement[0];
}

namespace Config
{
    public class GameConfig
    {
        private static GameConfig instance;
        private SoundConfigSection soundConfig = new SoundConfigSection();
        public SoundConfigSection SoundConfig => soundConfig;
        public static GameConfig Load()
        {
            instance = new GameConfig();
            return instance;
        }
    }
}

namespace Milkstone.GameUtils.Config
{
    public class SoundConfigSection
    {
        public bool ClassicMusicEnabled { get; set; }
    }
}

namespace Milkstone.GameUtils
{
    public class MilkNetworkManager : MonoBehaviour
    {
        public static MilkNetworkManager singleton;
        private void Awake()
        {
            singleton = this;
        }
    }
}

namespace Milkstone.UI
{
    public class JukeboxScript : MonoBehaviour
    {
        public static JukeboxScript Instance;
        public AudioClip Playing { get; private set; }
        private void Awake()
        {
            Instance = this;
        }
        public void Play(AudioClip clip)
        {
            Playing = clip;
            Console.WriteLine($"Jukebox plays {clip.name} ({clip.length:0.###} s)");
        }
    }
}
