/*
 * Drives the plugin through the stubbed game with xUnit, checking what the jukebox plays and which
 * position index the menu keeps after each panel change. The static constructor loads the plugin
 * once. The instance constructor runs before every test: it resets the static config and network
 * singleton and builds a fresh jukebox and a three-position menu. Expected clips are WAV files
 * beside the plugin assembly, matched by name and length. Two tests call the plugin's GetAudioClip
 * and MenuMusicReplacer.Awake directly.
 */
using System;
using System.IO;
using System.Reflection;
using Config;
using Milkstone.GameUtils;
using Milkstone.UI;
using NAudio.Wave;
using UnityEngine;
using Xunit;

// The game's singletons are static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClassicMenuMusic.Tests
{
    public class PluginTests
    {
        private const string MainMenu = "UI/Menu/MainMenu";
        private static readonly string PluginFolder = Path.GetDirectoryName(typeof(Plugin).Assembly.Location);
        private readonly GameObject game = new GameObject();
        private readonly JukeboxScript jukebox;
        private readonly global::MenuCameraPositions menu;

        // Each Awake patches again, so the plugin is loaded once for the whole run.
        static PluginTests()
        {
            new GameObject().AddComponent<Plugin>();
        }

        public PluginTests()
        {
            // Load replaces the static config. The singleton is cleared because the online test's
            // MilkNetworkManager Awake sets it. The new jukebox's Awake then takes over
            // JukeboxScript.Instance.
            GameConfig.Load().SoundConfig.ClassicMusicEnabled = true;
            MilkNetworkManager.singleton = null;
            jukebox = game.AddComponent<JukeboxScript>();
            menu = game.AddComponent<global::MenuCameraPositions>();
            menu.Positions = new[] { Position(MainMenu), Position("UI/Menu/Lobby"), Position("UI/Menu/Options") };
        }

        private static CameraPosition Position(string panel, bool music = true)
        {
            return new CameraPosition { Panel = panel, Music = music ? new AudioClip { name = "game music" } : null };
        }

        private void AssertPlays(string file)
        {
            // The stub's GetAudioClip names a clip after its file without extension and times it
            // with the same NAudio reader, so exact float equality holds.
            using (WaveFileReader reader = new WaveFileReader(Path.Combine(PluginFolder, file + ".wav")))
            {
                Assert.Equal(file, jukebox.Playing.name);
                Assert.Equal((float)reader.TotalTime.TotalSeconds, jukebox.Playing.length);
            }
        }

        [Fact]
        public void MainMenuPlaysMenuWavInsteadOfTheGameMusic()
        {
            menu.ChangePanel("UI/Menu/Options");
            AudioClip options = jukebox.Playing;
            menu.ChangePanel(MainMenu);
            AssertPlays("Menu");
            // The Options clip must now convert to false, which in the stub means Destroy was
            // called on it.
            Assert.False(options);
            Assert.Equal(0, menu.PositionIndex);
        }

        [Theory]
        [InlineData("UI/Menu/Lobby", "Lobby")]
        [InlineData(MainMenu, "Menu")]
        public void OnlineLobbyPlaysLobbyWavExceptOnTheMainMenu(string panel, string file)
        {
            game.AddComponent<MilkNetworkManager>();
            menu.ChangePanel(panel);
            AssertPlays(file);
        }

        [Fact]
        public void ClassicMusicOffLetsTheGamePlayItsOwnMusic()
        {
            GameConfig.Load().SoundConfig.ClassicMusicEnabled = false;
            menu.ChangePanel("UI/Menu/Lobby");
            Assert.Same(menu.Positions[1].Music, jukebox.Playing);
            Assert.Equal(1, menu.PositionIndex);
        }

        [Fact]
        public void WithNoConfigInstanceThePluginPlaysAllTheSame()
        {
            // If the private field were renamed, GetField would return null and this line would
            // throw.
            typeof(GameConfig).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            menu.ChangePanel(MainMenu);
            AssertPlays("Menu");
        }

        [Fact]
        public void EmptyPanelNameKeepsTheIndexAndPlaysNothing()
        {
            menu.ChangePanel("UI/Menu/Options");
            AudioClip playing = jukebox.Playing;
            // An empty name matches no position, so checkPanel returns before touching the index
            // or the jukebox.
            menu.ChangePanel("");
            Assert.Equal(2, menu.PositionIndex);
            Assert.Same(playing, jukebox.Playing);
        }

        [Fact]
        public void MatchWithoutMusicRecordsTheIndexAndPlaysNothing()
        {
            menu.Positions[1] = Position("UI/Menu/Lobby", music: false);
            menu.ChangePanel("UI/Menu/Lobby");
            Assert.Equal(1, menu.PositionIndex);
            // The fresh jukebox has never played, so Playing stays null.
            Assert.Null(jukebox.Playing);
        }

        [Fact]
        public void TwoPositionsWithTheSamePanelLeaveTheIndexAtTheLast()
        {
            menu.Positions[2] = Position(MainMenu);
            // FindIndex alone would stop at 0, so the expected 2 is the last of the matches at 0
            // and 2.
            menu.ChangePanel(MainMenu);
            Assert.Equal(2, menu.PositionIndex);
        }

        [Fact]
        public void GetAudioClipReturnsNullAndLogsAnErrorOnEachFailure()
        {
            File.WriteAllText(Path.Combine(PluginFolder, "NotWave.wav"), "not a wave file");
            using (new WaveFileWriter(Path.Combine(PluginFolder, "Empty.wav"), new WaveFormat(8000, 8, 1)))
            {
            }
            TextWriter console = Console.Out;
            try
            {
                // The three cases are a missing file, a text file with no WAV header, and a WAV
                // with a header but no samples.
                foreach (string file in new[] { "Missing.wav", "NotWave.wav", "Empty.wav" })
                {
                    StringWriter log = new StringWriter();
                    Console.SetOut(log);
                    Assert.Null(Plugin.GetAudioClip(file));
                    // A fresh writer per file shows that each failure logs its own error.
                    Assert.Contains("[Error", log.ToString());
                }
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(Path.Combine(PluginFolder, "NotWave.wav"));
                File.Delete(Path.Combine(PluginFolder, "Empty.wav"));
            }
        }

        [Fact]
        public void MenuMusicReplacerAwakeSkipsTheGamesAwake()
        {
            global::MenuMusicReplacer replacer = game.AddComponent<global::MenuMusicReplacer>();
            replacer.ClassicReplacements = new[] { new global::MenuMusicReplacer.Replacement { Original = menu.Positions[0].Music } };
            // Unqualified, MenuMusicReplacer is the plugin's class. Its static Awake gets the
            // game's replacer, whose replacement's original is the main-menu music.
            Assert.False(MenuMusicReplacer.Awake(replacer));
        }
    }
}
