using System;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RollOfTheScout.Tests
{
    /// <summary>Plays the host's part for a test: a fresh game folder, then the plug-in loaded as the mod loader loads it.</summary>
    internal static class Host
    {
        internal static string NewGameFolder()
        {
            Loop.Reset();
            ModConfig.SectionOrder.Clear();
            Paths.BepInExRootPath = Path.Combine(Path.GetTempPath(), "rots-tests", Guid.NewGuid().ToString("N"), "BepInEx");
            return Paths.BepInExRootPath;
        }

        internal static Plugin Load()
        {
            var plugin = (Plugin)Chainloader.LoadPlugins(typeof(Plugin).Assembly)[0];
            Loop.Step();
            return plugin;
        }
    }
}
