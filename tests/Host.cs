using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using HarmonyLib;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RollOfTheScout.Tests
{
    /// <summary>
    /// Plays the host's part for a test: a fresh game process (new game folder, no objects, no room),
    /// then the plug-in loaded as the mod loader loads it, a room and a run.
    /// </summary>
    internal static class Host
    {
        internal static string NewGameFolder()
        {
            // One process loads the plug-in once; a test starts as a new process would.
            new Harmony(ClassDisplayNet.ModId).UnpatchAll(ClassDisplayNet.ModId);
            // The third-party label compat keeps its patch state in static fields; a new process starts without it.
            foreach (var f in typeof(PeakOverheadCompat.ThirdPartyOverheadNameCompat).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
                if (f.IsInitOnly) (f.GetValue(null) as System.Collections.IDictionary)?.Clear(); else if (!f.IsLiteral) f.SetValue(null, null);
            typeof(HostClassManager).GetField("_mageAntiSpherePrefab", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            PeakNativeUi.NativeOverlay.Dispose();
            Loop.Reset();
            PhotonTestRoom.LeaveRoom();
            ModConfig.SectionOrder.Clear();
            Character.AllCharacters.Clear();
            Character.localCharacter = null;
            GameHandler.IsInGameplayScene = false;
            GlobalEvents.OnItemConsumed = null;
            GlobalEvents.OnSoulFreed = null;
            Ascents.isNightCold = false;
            LocalizedText.CURRENT_LANGUAGE = LocalizedText.Language.English;
            Application.systemLanguage = SystemLanguage.English;
            UnityEngine.Random.InitState(1234);
            Paths.BepInExRootPath = Path.Combine(Path.GetTempPath(), "rots-tests", Guid.NewGuid().ToString("N"), "BepInEx");
            return Paths.BepInExRootPath;
        }

        internal static Plugin Load()
        {
            var plugin = (Plugin)Chainloader.LoadPlugins(typeof(Plugin).Assembly)[0];
            Loop.Step();
            return plugin;
        }

        /// <summary>The config object of a role, e.g. ModConfig.Leader for ClassType.Leader.</summary>
        internal static object RoleConfig(ClassType role) => typeof(ModConfig).GetProperty(role.ToString()).GetValue(null);

        internal static ConfigEntry<T> Entry<T>(ClassType role, string name) => (ConfigEntry<T>)RoleConfig(role).GetType().GetProperty(name).GetValue(RoleConfig(role));

        /// <summary>
        /// Loads the plug-in with only the given roles enabled (each with room for as many players as it
        /// is listed), assigned in order; configure runs before the room opens. Players 1..n join
        /// (player 1 the local master client) and the run starts in a gameplay scene. Roles must be
        /// listed in ClassType order; None, at the end, leaves a player without a class. Returns the
        /// characters, player 1 first.
        /// </summary>
        internal static Character[] StartRun(ClassType[] roles, Action configure = null)
        {
            NewGameFolder();
            Load();
            ModConfig.General.RandomAssign.Value = false;
            foreach (ClassType role in Enum.GetValues(typeof(ClassType)).Cast<ClassType>().Skip(1))
            {
                int count = roles.Count(r => r == role);
                Entry<bool>(role, "Enabled").Value = count > 0;
                Entry<int>(role, "MaxPlayers").Value = count;
                Entry<int>(role, "MinPlayers").Value = 0;
            }
            configure?.Invoke();
            var players = Enumerable.Range(1, roles.Length)
                .Select(i => new Photon.Realtime.Player(i, "P" + i, "user-" + i)).ToArray();
            PhotonTestRoom.JoinRoom(players);
            SceneManager.LoadScene("Level_0");
            GameHandler.IsInGameplayScene = true;
            var characters = players.Select((p, i) => Character.Spawn(p, new Vector3(i * 100f, 0f, 0f))).ToArray();
            Loop.Step();
            for (int i = 0; i < roles.Length; i++)
                Assert.Equal(roles[i], HostClassManager.Instance.GetClassOf(characters[i]));
            return characters;
        }

        internal static Character[] StartRun(params ClassType[] roles) => StartRun(roles, null);

        /// <summary>A world item of that prefab, spawned as the game spawns it.</summary>
        internal static Item Spawn(string name, Vector3 at = default) =>
            PhotonNetwork.Instantiate("0_Items/" + name, at, Quaternion.identity).GetComponent<Item>();

        internal static bool Has(Character c, Peak.Afflictions.Affliction.AfflictionType type) => c.refs.afflictions.HasAfflictionType(type, out _);

        internal static ClassType ClassOf(Character c) => HostClassManager.Instance.GetClassOf(c);

        internal static float Status(Character c, CharacterAfflictions.STATUSTYPE type) => c.refs.afflictions.GetCurrentStatus(type);

        /// <summary>The prefab names of what the character carries (empty slots left out).</summary>
        internal static List<string> Carried(Character c) =>
            c.player.itemSlots.Concat(new[] { c.player.backpackSlot })
                .Where(s => s != null && !s.IsEmpty()).Select(s => s.prefab.name).ToList();
    }
}
