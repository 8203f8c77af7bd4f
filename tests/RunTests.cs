/*
 * Checks run-level behaviour of the class manager: random and in-order assignment, a rejoining
 * player, per-level handouts and the ancient statue. The two assignment tests build the room by
 * hand instead of calling Host.StartRun, so they can set Weight and MinPlayers and decide
 * RandomAssign themselves. The other tests start a run and drive time with Loop.Run.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static CharacterAfflictions;

namespace RollOfTheScout.Tests
{
    /// <summary>The run: class assignment, rejoining, the next level and the ancient statue.</summary>
    public class RunTests
    {
        [Fact]
        public void RandomAssignDrawsOnlyEnabledRolesWithinTheirLimits()
        {
            Host.NewGameFolder();
            Host.Load();
            // Skip(1) passes over the first ClassType member, None; every real role starts
            // disabled and only those set through Role are switched back on.
            foreach (ClassType role in System.Enum.GetValues(typeof(ClassType)).Cast<ClassType>().Skip(1))
                Host.Entry<bool>(role, "Enabled").Value = false;
            void Role(ClassType role, int max, int min, int weight)
            {
                Host.Entry<bool>(role, "Enabled").Value = true;
                Host.Entry<int>(role, "MaxPlayers").Value = max;
                Host.Entry<int>(role, "MinPlayers").Value = min;
                Host.Entry<int>(role, "Weight").Value = weight;
            }
            // Four players against these limits: Scout has weight 0 but MinPlayers 1, so it still
            // gets one. Leader 1 and Doctor 2 fill the other three, which leaves Cook, with weight
            // 0 and no minimum, with none.
            Role(ClassType.Leader, 1, 0, 100);
            Role(ClassType.Doctor, 2, 0, 100);
            Role(ClassType.Scout, 1, 1, 0);
            Role(ClassType.Cook, 5, 0, 0);
            var players = Enumerable.Range(1, 4).Select(i => new Photon.Realtime.Player(i, "P" + i, "u" + i)).ToArray();
            PhotonTestRoom.JoinRoom(players);
            GameHandler.IsInGameplayScene = true;
            var characters = players.Select(p => Character.Spawn(p, Vector3.zero)).ToList();
            // One step lets the manager assign the four spawned characters.
            Loop.Step();

            var classes = characters.Select(Host.ClassOf).ToList();
            Assert.Equal(1, classes.Count(c => c == ClassType.Leader));
            Assert.Equal(2, classes.Count(c => c == ClassType.Doctor));
            Assert.Equal(1, classes.Count(c => c == ClassType.Scout));
        }

        [Fact]
        public void InOrderAssignFillsRolesInClassOrderUntilFull()
        {
            Host.NewGameFolder();
            Host.Load();
            foreach (ClassType role in System.Enum.GetValues(typeof(ClassType)).Cast<ClassType>().Skip(1))
                Host.Entry<bool>(role, "Enabled").Value = role == ClassType.Explorer || role == ClassType.Leader;
            Host.Entry<int>(ClassType.Explorer, "MaxPlayers").Value = 1;
            Host.Entry<int>(ClassType.Leader, "MaxPlayers").Value = 2;
            ModConfig.General.RandomAssign.Value = false;
            var players = Enumerable.Range(1, 4).Select(i => new Photon.Realtime.Player(i, "P" + i, "u" + i)).ToArray();
            PhotonTestRoom.JoinRoom(players);
            GameHandler.IsInGameplayScene = true;
            var characters = players.Select(p => Character.Spawn(p, Vector3.zero)).ToList();
            Loop.Step();

            // Roles fill in ClassType order up to MaxPlayers: Explorer takes player 1 and Leader
            // takes players 2 and 3. Player 4 is left with None once both roles are full.
            Assert.Equal(new[] { ClassType.Explorer, ClassType.Leader, ClassType.Leader, ClassType.None }, characters.Select(Host.ClassOf));
        }

        [Fact]
        public void PlayerWhoLeavesAndRejoinsGetsTheSameClass()
        {
            var c = Host.StartRun(ClassType.Explorer, ClassType.Doctor);
            PhotonTestRoom.RemovePlayer(2);
            Object.Destroy(c[1].gameObject);
            Loop.Run(1f);

            // Same name and user id as the departed player 2, but a new actor number 7, so the
            // match cannot rest on the actor number.
            var back = new Photon.Realtime.Player(7, "P2", "user-2");
            PhotonTestRoom.AddPlayer(back);
            var again = Character.Spawn(back, Vector3.zero);
            Loop.Run(1f);

            Assert.Equal(ClassType.Doctor, Host.ClassOf(again));
        }

        [Fact]
        public void NextLevelHandsOutPerLevelItemsAgainOncePerWindow()
        {
            var necromancer = Host.StartRun(ClassType.Necromancer)[0];
            var map = new GameObject("Map").AddComponent<MapHandler>();
            int Books() => Host.Carried(necromancer).Count(n => n == ItemNames.BookOfBones);
            void DropAll() { foreach (var slot in necromancer.player.itemSlots) slot.EmptyOut(); }
            Loop.Run(1f);
            // One second in, the necromancer holds BookCount books.
            Assert.Equal(ModConfig.Necromancer.BookCount.Value, Books());

            // The run start counts as the first level, so the 8 s window starts there.
            DropAll();
            // Dropped books are not replaced without a new level, even after the full 8 s.
            Loop.Run(8f);
            Assert.Equal(0, Books());

            map.GoToSegment(Segment.Segment1);
            Loop.Run(1f);
            // Segment1 comes 9 s after the start, outside the window, so the books are handed out
            // again.
            Assert.Equal(ModConfig.Necromancer.BookCount.Value, Books());

            DropAll();
            map.GoToSegment(Segment.Segment2);
            Loop.Run(1f);
            // Segment2 follows one second later, inside the 8 s window opened by Segment1, so
            // nothing is handed out.
            Assert.Equal(0, Books());
        }

        [Fact]
        public void StatueWithADeadPlayerCursesAndPetrifiesTheLeader()
        {
            var c = Host.StartRun(ClassType.Leader, ClassType.None);
            Loop.Run(1f);
            c[1].RPCA_Die();
            float curse = Host.Status(c[0], STATUSTYPE.Curse), petrify = Host.Status(c[0], STATUSTYPE.Petrify);

            // Calling SpawnItems with an empty spawn list is how the test sets off the statue.
            new GameObject("Statue").AddComponent<RespawnChest>().SpawnItems(new List<Transform>());
            Loop.Run(1f);

            Assert.Equal(curse + ModConfig.Leader.CursePerDeath.Value, Host.Status(c[0], STATUSTYPE.Curse), 3);
            Assert.Equal(petrify + ModConfig.Leader.PetrifyPerDeath.Value, Host.Status(c[0], STATUSTYPE.Petrify), 3);
            // Besides cursing the leader, the statue brings the dead player back.
            Assert.False(c[1].data.dead);
        }

        [Fact]
        public void DeadLeaderRevivedByTheStatueKeepsTheStatuesCurseAndPetrify()
        {
            var c = Host.StartRun(ClassType.Leader, ClassType.None);
            Loop.Run(1f);
            c[0].RPCA_Die();
            c[1].RPCA_Die();
            Loop.Run(1f);
            float curse = Host.Status(c[0], STATUSTYPE.Curse), petrify = Host.Status(c[0], STATUSTYPE.Petrify);

            new GameObject("Statue").AddComponent<RespawnChest>().SpawnItems(new List<Transform>());
            Loop.Run(3f);

            Assert.False(c[0].data.dead);
            // Two deaths, the leader's own included, add two rounds of CursePerDeath and
            // PetrifyPerDeath, and the leader comes back alive carrying them.
            Assert.Equal(curse + 2 * ModConfig.Leader.CursePerDeath.Value, Host.Status(c[0], STATUSTYPE.Curse), 3);
            Assert.Equal(petrify + 2 * ModConfig.Leader.PetrifyPerDeath.Value, Host.Status(c[0], STATUSTYPE.Petrify), 3);
        }

        [Fact]
        public void StatueWithEveryoneAliveGivesTheLeaderMysticalItems()
        {
            var c = Host.StartRun(ClassType.Leader, ClassType.None);
            Loop.Run(1f);
            int before = Host.Carried(c[0]).Count;

            new GameObject("Statue").AddComponent<RespawnChest>().SpawnItems(new List<Transform>());
            Loop.Run(1f);

            // With nobody dead, the leader gains DivineExtraMystical more carried items.
            Assert.Equal(before + ModConfig.Leader.DivineExtraMystical.Value, Host.Carried(c[0]).Count);
        }
    }
}
