/*
 * Starts a hosted two-player run, optionally copying third-party plug-in assemblies into the
 * plug-in folder before the host loads, then adds each plug-in's label component and checks the
 * second player's label text. Two tests expect a red class prefix before the nickname that
 * switches to Doctor after the player eats a Mushroom Glow. The third installs no copies and
 * expects bare nicknames and no owned Harmony patches on methods in either plug-in's assembly.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace RollOfTheScout.Tests
{
    /// <summary>The class prefix on the overhead labels of BetterPlayerDistance and Sense of Direction.</summary>
    public class ThirdPartyLabelTests
    {
        /// <summary>A run of P1 (Explorer) and P2 (Leader) with the given plug-in files installed in a
        /// subfolder of the plug-in folder before the game starts; Doctor stays free for a reclass.</summary>
        private static Character[] Start(params Assembly[] installed)
        {
            Host.NewGameFolder();
            // Files are copied before Host.Load, so they are already in place when loading runs.
            string dir = Directory.CreateDirectory(Path.Combine(Paths.PluginPath, "others")).FullName;
            foreach (Assembly a in installed) File.Copy(a.Location, Path.Combine(dir, Path.GetFileName(a.Location)));
            Host.Load();
            ModConfig.General.RandomAssign.Value = false;
            // Skip(1) passes over the first enum value; each remaining class is enabled only if it
            // is Explorer, Leader or Doctor, and is capped at one player.
            foreach (ClassType role in System.Enum.GetValues(typeof(ClassType)).Cast<ClassType>().Skip(1))
            {
                Host.Entry<bool>(role, "Enabled").Value = role is ClassType.Explorer or ClassType.Leader or ClassType.Doctor;
                Host.Entry<int>(role, "MaxPlayers").Value = 1;
            }
            var players = Enumerable.Range(1, 2).Select(i => new Photon.Realtime.Player(i, "P" + i, "user-" + i)).ToArray();
            PhotonTestRoom.JoinRoom(players);
            GameHandler.IsInGameplayScene = true;
            var c = players.Select(p => Character.Spawn(p, Vector3.zero)).ToArray();
            Loop.Step();
            return c;
        }

        /// <summary>
        /// For Leader and "P2" this yields the Leader description wrapped in 【】 inside a #FF0000
        /// color tag, followed by "P2".
        /// </summary>
        private static string Prefixed(ClassType role, string nick) => "<color=#FF0000>【" + ClassLedger.Describe(role) + "】</color>" + nick;

        private static void Reclass(Character c)
        {
            var glow = PhotonNetwork.Instantiate("0_Items/Mushroom Glow", Vector3.zero, Quaternion.identity).GetComponent<Item>();
            c.FeedItem(glow);
            // Fails the test at once if eating the item did not move the character to Doctor.
            Assert.Equal(ClassType.Doctor, HostClassManager.Instance.GetClassOf(c));
        }

        [Fact]
        public void BetterPlayerDistanceLabelShowsTheClassAndFollowsAReclass()
        {
            var c = Start(typeof(BetterPlayerDistance.Tracking).Assembly);
            // Red makes the expected #FF0000 tag in Prefixed match this player's color.
            c[1].refs.customization.PlayerColor = Color.red;
            var tracking = new GameObject("BetterPlayerDistance").AddComponent<BetterPlayerDistance.Tracking>();
            // One second of run time lets the new component create and fill its labels before the
            // first check.
            Loop.Run(1f);
            Assert.Equal(Prefixed(ClassType.Leader, "P2"), tracking.Labels[c[1]].text.text);

            Reclass(c[1]);
            // The label must show the new class within 0.1 of run time after the reclass.
            Loop.Run(0.1f);
            Assert.Equal(Prefixed(ClassType.Doctor, "P2"), tracking.Labels[c[1]].text.text);
        }

        [Fact]
        public void SenseOfDirectionLabelShowsTheClassAndFollowsAReclass()
        {
            var c = Start(typeof(SenseOfDirection.PlayerLabelController).Assembly);
            c[1].refs.customization.PlayerColor = Color.red;
            var controller = new GameObject("SenseOfDirection").AddComponent<SenseOfDirection.PlayerLabelController>();
            Loop.Run(1f);
            Assert.Equal(Prefixed(ClassType.Leader, "P2"), controller.LabelOf(c[1]).text.text);

            Reclass(c[1]);
            Loop.Run(0.1f);
            Assert.Equal(Prefixed(ClassType.Doctor, "P2"), controller.LabelOf(c[1]).text.text);
        }

        [Fact]
        public void WithoutTheirFilesTheLabelsAreLeftAlone()
        {
            var c = Start();
            var tracking = new GameObject("BetterPlayerDistance").AddComponent<BetterPlayerDistance.Tracking>();
            var controller = new GameObject("SenseOfDirection").AddComponent<SenseOfDirection.PlayerLabelController>();
            Loop.Run(2f);

            Assert.Equal("P2", tracking.Labels[c[1]].text.text);
            Assert.Equal("P2", controller.LabelOf(c[1]).text.text);
            // Fails if any patched method declared in either plug-in's assembly still has a patch
            // owner.
            Assert.DoesNotContain(Harmony.GetAllPatchedMethods(), m => (m.DeclaringType.Assembly == tracking.GetType().Assembly
                || m.DeclaringType.Assembly == controller.GetType().Assembly) && Harmony.GetPatchInfo(m).Owners.Count > 0);
        }
    }
}
