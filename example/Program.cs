// Does the host's part: loads the plug-in the way the mod loader does, opens a room as master client
// with three players, enters a gameplay scene, steps about ten seconds of frames, and prints what the
// plug-in logs and the class-list panel as it stands on screen.
using System;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

Paths.BepInExRootPath = Path.Combine(Path.GetTempPath(), "RollOfTheScout-example", "BepInEx");
Chainloader.LoadPlugins(typeof(RollOfTheScout.Plugin).Assembly);
Loop.Step();
foreach (var plugin in Chainloader.Plugins)
    Console.WriteLine("Config file: " + plugin.Config.ConfigFilePath);

var players = new[]
{
    new Photon.Realtime.Player(1, "Alice", "user-alice"),
    new Photon.Realtime.Player(2, "Bob", "user-bob"),
    new Photon.Realtime.Player(3, "Cara", "user-cara"),
};
PhotonTestRoom.JoinRoom(players);
SceneManager.LoadScene("Level_0");
GameHandler.IsInGameplayScene = true;
for (int i = 0; i < players.Length; i++)
    Character.Spawn(players[i], new Vector3(i * 3f, 0f, 0f));
Loop.Run(10f);

// The class-list panel shows while its key (Tab by default) is held.
Input.SetKey(KeyCode.Tab, true);
Loop.Step();
Console.WriteLine("--- class-list panel on screen ---");
foreach (var drawn in GUI.Drawn)
    if (!string.IsNullOrEmpty(drawn.text)) Console.WriteLine(drawn.text);
foreach (var text in UnityEngine.Object.FindObjectsByType<TMPro.TextMeshProUGUI>(FindObjectsSortMode.None))
    if (!string.IsNullOrEmpty(text.text)) Console.WriteLine(text.text);
