/*
 * Host example: sets up the game through stubs/, loads the plugin as BepInEx does and changes to
 * each menu panel named on the command line, in order.
 */
using System;
using System.Linq;
using ClassicMenuMusic;
using Config;
using Milkstone.GameUtils;
using Milkstone.UI;
using UnityEngine;

GameConfig.Load().SoundConfig.ClassicMusicEnabled = !args.Contains("--classic-off");
GameObject game = new GameObject();
game.AddComponent<JukeboxScript>();
if (args.Contains("--online"))
{
    game.AddComponent<MilkNetworkManager>();
}
MenuCameraPositions menu = game.AddComponent<MenuCameraPositions>();
menu.Positions = new[] { "UI/Menu/MainMenu", "UI/Menu/Lobby", "UI/Menu/Options" }
    .Select(panel => new CameraPosition { Panel = panel, Music = new AudioClip { name = "game music of " + panel } })
    .ToArray();
new GameObject().AddComponent<Plugin>();
foreach (string panel in args.Where(arg => !arg.StartsWith("--")))
{
    Console.WriteLine($"Changing to panel \"{panel}\"");
    menu.ChangePanel(panel);
}
