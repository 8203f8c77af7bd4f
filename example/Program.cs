// Does the host's part: loads the plug-in the way the mod loader does and prints what it logs.
using System;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;

Paths.BepInExRootPath = Path.Combine(Path.GetTempPath(), "RollOfTheScout-example", "BepInEx");
Chainloader.LoadPlugins(typeof(RollOfTheScout.Plugin).Assembly);
Loop.Step();
foreach (var plugin in Chainloader.Plugins)
    Console.WriteLine("Config file: " + plugin.Config.ConfigFilePath);
