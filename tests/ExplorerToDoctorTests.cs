/*
 * Covers reclassing, what revived players get back, night heat and four roles, each as a started
 * run advanced in simulated time. Eat spawns an item at the character's center and feeds it to
 * them. Packed asserts that a standard Backpack is equipped, then lists the prefab names in its
 * non-empty slots. Expected values come from the same ModConfig entries the test sets or reads, so
 * the checks follow the config defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static CharacterAfflictions;

namespace RollOfTheScout.Tests
{
    /// <summary>Reclass, revive inheritance, night heat, and the Explorer, Leader, Logistician and Doctor.</summary>
    public class ExplorerToDoctorTests
    {
        private static void Eat(Character c, string prefab) =>
            c.FeedItem(Host.Spawn(prefab, c.Center));

        /// <summary>The prefab names packed in the character's equipped backpack.</summary>
        private static List<string> Packed(Character c)
        {
            // Fails first if the equipped pack is not a plain Backpack, so the contents below are
            // always read from that pack type.
            Assert.Equal("Backpack", c.player.backpackSlot.prefab.name);
            c.player.backpackSlot.data.TryGetDataEntry(DataEntryKey.Backpack, out BackpackData bag);
            return bag.itemSlots.Where(s => !s.IsEmpty()).Select(s => s.prefab.name).ToList();
        }

        [Fact]
        public void ReclassItemChangesClassOncePerChargeAndOncePerEat()
        {
            var c = Host.StartRun(new[] { ClassType.Explorer }, () =>
            {
                // Two charges, with Leader and Doctor each enabled and given one slot, so every
                // reclass has a class to move to.
                ModConfig.General.ReclassCount.Value = 2;
                foreach (var role in new[] { ClassType.Leader, ClassType.Doctor })
                {
                    Host.Entry<bool>(role, "Enabled").Value = true;
                    Host.Entry<int>(role, "MaxPlayers").Value = 1;
                }
            })[0];
            Loop.Run(1f);

            // The first eat changes the class and draws text containing the reclass word.
            Eat(c, ModConfig.General.ReclassItem.Value);
            Loop.Step();
            var first = Host.ClassOf(c);
            Assert.NotEqual(ClassType.Explorer, first);
            Assert.Contains(GUI.Drawn, d => d.text != null && d.text.Contains("转职"));

            // A one-second gap comes before each later eat; the second eat changes the class again
            // and uses the last charge.
            Loop.Run(1f);
            Eat(c, ModConfig.General.ReclassItem.Value);
            var second = Host.ClassOf(c);
            Assert.NotEqual(first, second);

            Loop.Run(1f);
            // The third eat finds no charges left, so the class stays the same.
            Eat(c, ModConfig.General.ReclassItem.Value);
            Assert.Equal(second, Host.ClassOf(c));
        }

        [Fact]
        public void RevivedLeaderLogisticianAndChallengerGetBackTheirCurseAndPetrify()
        {
            // The expected petrify values of 10, 40 and 50 show that Challenger's fixed 0.5 is
            // scaled by 100, while the Leader cap and the Logistician fixed value are used as
            // whole numbers.
            var c = Host.StartRun(new[] { ClassType.Leader, ClassType.Logistician, ClassType.Challenger }, () =>
            {
                ModConfig.Leader.RevivePetrifyCap.Value = 10;
                ModConfig.Logistician.RevivePetrifyFixed.Value = 40;
                ModConfig.Challenger.ReviveCurseFixed.Value = 0.3f;
                ModConfig.Challenger.RevivePetrifyFixed.Value = 0.5f;
            });
            // Three seconds let the start statuses apply before all three die, wait a second and
            // revive where they stand.
            Loop.Run(3f);
            foreach (var x in c) x.RPCA_Die();
            Loop.Run(1f);
            foreach (var x in c) x.RPCA_ReviveAtPosition(x.Center, true, 0);
            Loop.Run(3f);

            // Leader and Logistician get back their initial curse, and Challenger gets its fixed
            // 0.3.
            float[] curse = { ModConfig.Leader.InitCurseAmount.Value, ModConfig.Logistician.InitCurseAmount.Value, 0.3f };
            for (int i = 0; i < 3; i++) Assert.Equal(curse[i], Host.Status(c[i], STATUSTYPE.Curse), 3);
            Assert.Equal(new[] { 10, 40, 50 }, c.Select(x => x.data.petrifyAmount));
        }

        [Fact]
        public void NightOnEarlyLevelsWarmsEveryLivingPlayerEachInterval()
        {
            var c = Host.StartRun(ClassType.None, ClassType.None);
            // Night (isDay 0), a maximum progress of 2 and cold nights together make the
            // early-level night condition.
            new GameObject("DayNight").AddComponent<DayNightManager>().isDay = 0f;
            new GameObject("Progress").AddComponent<MountainProgressHandler>().maxProgressPointReached = 2;
            Ascents.isNightCold = true;
            // c[1] dies before any time passes, so only the living c[0] is warmed.
            c[1].RPCA_Die();

            // Two intervals plus half a second give two ticks, so Hot equals twice
            // NightHeatAmount.
            Loop.Run(ModConfig.General.NightHeatIntervalSeconds.Value * 2 + 0.5f);

            Assert.Equal(2 * ModConfig.General.NightHeatAmount.Value, Host.Status(c[0], STATUSTYPE.Hot), 3);
            Assert.Equal(0f, Host.Status(c[1], STATUSTYPE.Hot));
        }

        [Fact]
        public void ExplorerGetsAPackedBackpackGrowsHungryAndShrugsOffOnePassOut()
        {
            var e = Host.StartRun(ClassType.Explorer)[0];
            Loop.Step();
            var packed = Packed(e);
            Assert.Equal(ModConfig.Explorer.BackpackItemCount.Value, packed.Count);
            // Every packed item must come from this fixed set of climbing and rescue items.
            Assert.All(packed, n => Assert.Contains(n, new[] { "RopeSpool", "ClimbingSpike", "ScoutCookies", "ChainShooter", "RescueHook", "AntiZooka" }));

            // Half a second past the hunger interval gives one HungerPerTick.
            Loop.Run(ModConfig.Explorer.HungerIntervalSeconds.Value + 0.5f);
            Assert.Equal(ModConfig.Explorer.HungerPerTick.Value, Host.Status(e, STATUSTYPE.Hunger), 3);

            // The first pass-out clears every status, including the hunger built up above and the
            // added poison.
            e.refs.afflictions.AddStatus(STATUSTYPE.Poison, 0.3f);
            e.RPCA_PassOut();
            Loop.Step();
            Assert.All(e.refs.afflictions.currentStatuses, v => Assert.Equal(0f, v));

            // After reviving, a second pass-out leaves the poison in place, so the pass-out is
            // shrugged off only once.
            e.RPCA_ReviveAtPosition(e.Center, true, 0);
            e.refs.afflictions.AddStatus(STATUSTYPE.Poison, 0.3f);
            e.RPCA_PassOut();
            Loop.Step();
            Assert.Equal(0.3f, Host.Status(e, STATUSTYPE.Poison), 3);
        }

        [Fact]
        public void LeaderStartsMarkedInspiresThoseNearAndItsDeathCursesTheOthers()
        {
            var c = Host.StartRun(new[] { ClassType.Leader, ClassType.None, ClassType.None },
                () => ModConfig.Leader.InspireIntervalSeconds.Value = 5f);
            var leader = c[0];
            Loop.Step();
            Assert.Equal(ModConfig.Leader.InitCurseAmount.Value, Host.Status(leader, STATUSTYPE.Curse), 3);
            // Petrify is stored as an int: the config fraction times 100, rounded, so 0.25 would
            // give 25.
            Assert.Equal(Mathf.RoundToInt(ModConfig.Leader.InitPetrifyAmount.Value * 100f), leader.data.petrifyAmount);
            Assert.Equal(ModConfig.Leader.InitExtraStamina.Value, leader.data.extraStamina, 3);

            // c[1] is one unit inside InspireRadius, while c[2] keeps its spawn position and is
            // expected unaffected.
            c[1].transform.position = leader.Center + Vector3.right * (ModConfig.Leader.InspireRadius.Value - 1f);
            // Seeds the first two statuses at 0.3 each, which the checks below read as injury and
            // hunger.
            foreach (var x in c.Skip(1)) x.refs.afflictions.ApplyStatusesFromFloatArray(new float[] { 0.3f, 0.3f });
            Loop.Run(5f);
            Assert.Equal(ModConfig.Leader.InspireExtraStamina.Value, c[1].data.extraStamina, 3);
            Assert.Equal(0.3f - ModConfig.Leader.InspireHungerAmount.Value, Host.Status(c[1], STATUSTYPE.Hunger), 3);
            Assert.Equal(0.3f - ModConfig.Leader.InspireHealAmount.Value, Host.Status(c[1], STATUSTYPE.Injury), 3);
            Assert.Equal(0f, c[2].data.extraStamina);
            Assert.Equal(0.3f, Host.Status(c[2], STATUSTYPE.Hunger), 3);

            // The Leader's death gives both others the morale curse and the morale petrify.
            leader.RPCA_Die();
            Loop.Run(1f);
            Assert.All(c.Skip(1), x => Assert.Equal(ModConfig.Leader.MoraleCurseAmount.Value, Host.Status(x, STATUSTYPE.Curse), 3));
            Assert.All(c.Skip(1), x => Assert.Equal(Mathf.RoundToInt(ModConfig.Leader.MoralePetrifyAmount.Value * 100f), x.data.petrifyAmount));
        }

        [Fact]
        public void LogisticianStartsWithABackpackAndAirdropsFillOnlyEmptySlotsFromThePool()
        {
            var l = Host.StartRun(new[] { ClassType.Logistician }, () =>
            {
                // With a pool of Antidote and Stone and Stone blacklisted, every airdropped item
                // is an Antidote.
                ModConfig.Logistician.AirdropIntervalSeconds.Value = 5f;
                ModConfig.Logistician.AirdropCount.Value = 3;
                ModConfig.Logistician.AirdropPool.Value = "Antidote,Stone";
                ModConfig.Logistician.AirdropBlacklist.Value = "Stone";
            })[0];
            Loop.Step();
            Assert.Contains(l.player.backpackSlot.prefab.name, new[] { "Backpack", "Jetpack" });

            ItemDatabase.TryGetItem("Torch", out Item torch);
            // The Torch fills the first slot, so the three airdropped items can only land in the
            // two empty slots, leaving Torch, Antidote, Antidote.
            l.player.AddItem(torch.itemID, null, out _);
            Loop.Run(5f);
            Assert.Equal(new[] { "Torch", "Antidote", "Antidote" }, l.player.itemSlots.Select(s => s.prefab?.name));
        }

        [Fact]
        public void DoctorPacksMedicineEasesPoisonAndInjuryNearbyAndFeelsATeammatesDeath()
        {
            var c = Host.StartRun(new[] { ClassType.Doctor, ClassType.None, ClassType.None },
                () => ModConfig.Doctor.PoisonReduceInterval.Value = ModConfig.Doctor.NursingInterval.Value = 5f);
            var doctor = c[0];
            Loop.Step();
            var packed = Packed(doctor);
            Assert.Equal(ModConfig.Doctor.BackpackItemCount.Value, packed.Count);
            Assert.All(packed, n => Assert.Contains(n, new[] { "Bandages", "MedicinalRoot", "FirstAidKit", "Cure-All", "HealingPuffShroom" }));

            // c[1] is inside PoisonReduceRadius, while c[2] keeps its spawn position and is
            // expected to stay at 0.3 for all three statuses.
            c[1].transform.position = doctor.Center + Vector3.right * (ModConfig.Doctor.PoisonReduceRadius.Value - 1f);
            foreach (var x in c.Skip(1))
                foreach (var t in new[] { STATUSTYPE.Injury, STATUSTYPE.Poison, STATUSTYPE.Spores }) x.refs.afflictions.SetStatus(t, 0.3f);
            Loop.Run(5f);
            // Poison and spores both fall by PoisonReduceAlly, and injury falls by NursingAlly.
            Assert.Equal(0.3f - ModConfig.Doctor.PoisonReduceAlly.Value, Host.Status(c[1], STATUSTYPE.Poison), 3);
            Assert.Equal(0.3f - ModConfig.Doctor.PoisonReduceAlly.Value, Host.Status(c[1], STATUSTYPE.Spores), 3);
            Assert.Equal(0.3f - ModConfig.Doctor.NursingAlly.Value, Host.Status(c[1], STATUSTYPE.Injury), 3);
            Assert.Equal(new[] { 0.3f, 0.3f, 0.3f }, new[] { STATUSTYPE.Injury, STATUSTYPE.Poison, STATUSTYPE.Spores }.Select(t => Host.Status(c[2], t)));

            // The Doctor's own death neither hurts it nor starts the cooldown.
            doctor.RPCA_Die();
            Loop.Run(1f);
            Assert.Equal(0f, Host.Status(doctor, STATUSTYPE.Injury));
            // The revived Doctor then sees c[2] die and takes exactly EmpathyDamage, which shows
            // that its own death did not start a cooldown.
            doctor.RPCA_ReviveAtPosition(doctor.Center, false, 0);
            c[2].RPCA_Die();
            Loop.Run(1f);
            Assert.Equal(ModConfig.Doctor.EmpathyDamage.Value, Host.Status(doctor, STATUSTYPE.Injury), 3);
        }
    }
}
