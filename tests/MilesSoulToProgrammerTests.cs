/*
 * Runs five roles through live runs. Each test calls Host.StartRun to give roles to players 1..n,
 * advances game time with Loop.Run or Loop.Step, and compares statuses, carried items, spawned
 * objects and classes with values read back from ModConfig. Config that must be in place before
 * the room opens goes in the configure callback, while changes made mid-run steer the next tick or
 * roll.
 */
using System.Linq;
using Peak.Afflictions;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static CharacterAfflictions;

namespace RollOfTheScout.Tests
{
    /// <summary>Miles soul, Qu, astronaut, Langwang and programmer.</summary>
    public class MilesSoulToProgrammerTests
    {
        /// <summary>
        /// Finds the scene Items spawned from the named prefab; the "(" after the name, which comes
        /// before Unity's clone suffix, keeps a prefix such as "Backpack" from matching a longer
        /// prefab name.
        /// </summary>
        private static Item[] OnGround(string name) =>
            Object.FindObjectsOfType<Item>().Where(i => i.gameObject.name.StartsWith(name + "(")).ToArray();

        /// <summary>
        /// True when any text recorded in GUI.Drawn contains the given string; records without text
        /// are skipped.
        /// </summary>
        private static bool Toasted(string text) => GUI.Drawn.Any(d => d.text != null && d.text.Contains(text));

        [Fact]
        public void MilesSoulKeepsOnlySpecialItemsAndGemsEaseHisCurse()
        {
            var c = Host.StartRun(ClassType.MilesSoul, ClassType.None);
            var miles = c[0];
            var cfg = ModConfig.MilesSoul;
            // Set after the run starts; with 2, the first gem use below brings no Scoutmaster and
            // the second one does.
            cfg.GemUsesPerScoutmaster.Value = 2;
            Loop.Run(3f);
            float curse = Host.Status(miles, STATUSTYPE.Curse);

            Host.Spawn("Compass").RequestPickup(miles.photonView);
            Host.Spawn("Amulet_SuperJump").RequestPickup(miles.photonView);
            Assert.Equal(new[] { "Amulet_SuperJump" }, Host.Carried(miles));
            // Picking up the first super-jump amulet lowers the curse once: with a baseline of 0.3
            // and SuperJumpFirstCurse 0.1, the expected curse is 0.2 to three decimals.
            Assert.Equal(curse - cfg.SuperJumpFirstCurse.Value, Host.Status(miles, STATUSTYPE.Curse), 3);

            miles.refs.afflictions.SetStatus(STATUSTYPE.Hunger, 0.5f);
            miles.data.SetPetrify(50);
            var gem = Host.Spawn("Amulet_SuperJump");
            // Holder and current item are set by hand so RunAction treats Miles as the user; this
            // is gem use one of two.
            gem.holderCharacter = miles;
            miles.data.currentItem = gem;
            gem.GetComponent<Action_SuperJumpAmulet>().RunAction();
            Loop.Run(4f);
            Assert.Equal(0.5f - cfg.SuperJumpHunger.Value, Host.Status(miles, STATUSTYPE.Hunger), 3);
            // petrifyAmount is an int on a 0..100 scale, so the fraction is scaled and rounded: a
            // SuperJumpPetrify of 0.15 takes 50 down to 35.
            Assert.Equal(50 - Mathf.RoundToInt(cfg.SuperJumpPetrify.Value * 100f), miles.data.petrifyAmount);
            Assert.Equal(cfg.SuperJumpExtraStamina.Value, miles.data.extraStamina, 3);

            curse = Host.Status(miles, STATUSTYPE.Curse);
            // Curse lowered from outside is put back within two seconds, so Miles's curse stays
            // where it was.
            miles.refs.afflictions.SubtractStatus(STATUSTYPE.Curse, 0.1f);
            Loop.Run(2f);
            Assert.Equal(curse, Host.Status(miles, STATUSTYPE.Curse), 3);

            c[1].refs.afflictions.SetStatus(STATUSTYPE.Poison, 0.5f);
            // Freeing a soul clears Miles's curse and a teammate's poison and grants
            // SealReleaseExtraStamina; the second call below leaves fresh poison alone, so this
            // pays out once.
            GlobalEvents.OnSoulFreed(1);
            Assert.Equal(0f, Host.Status(miles, STATUSTYPE.Curse));
            Assert.Equal(0f, Host.Status(c[1], STATUSTYPE.Poison));
            Assert.Equal(cfg.SealReleaseExtraStamina.Value, c[1].data.extraStamina, 3);
            c[1].refs.afflictions.SetStatus(STATUSTYPE.Poison, 0.5f);
            GlobalEvents.OnSoulFreed(1);
            Assert.Equal(0.5f, Host.Status(c[1], STATUSTYPE.Poison));

            // A single-use Healing amulet fed to a downed teammate: rule zero's extra stamina, not counted as a use.
            var healing = Host.Spawn("Amulet_Healing");
            healing.holderCharacter = miles;
            // The interaction target is the teammate, so the secondary cast counts as feeding that
            // downed player.
            new GameObject("Interaction").AddComponent<Interaction>().bestCharacter = c[1].GetComponent<CharacterInteractible>();
            c[1].RPCA_PassOut();
            float stamina = miles.data.extraStamina;
            healing.FinishCastSecondary();
            Assert.Equal(stamina + cfg.RuleZeroHealAssistExtraStamina.Value, miles.data.extraStamina, 3);
            Assert.Null(Object.FindObjectOfType<Scoutmaster>());

            // The 2nd gem use puts a Scoutmaster at the spawn distance, chasing Miles.
            gem.GetComponent<Action_SuperJumpAmulet>().RunAction();
            var sm = Object.FindObjectOfType<Scoutmaster>();
            Assert.Equal((miles, cfg.ScoutmasterChaseTime.Value), (sm.currentTarget, sm.chaseTime));
            Assert.Equal(cfg.ScoutmasterSpawnDistance.Value, Vector3.Distance(sm.transform.position, miles.Center), 3);
        }

        [Fact]
        public void QuDecomposesPickupsSpreadsSporesAndLeavesACookedWorm()
        {
            var c = Host.StartRun(ClassType.Qu, ClassType.None);
            Character qu = c[0], other = c[1];
            var cfg = ModConfig.Qu;
            other.transform.position = qu.Center + Vector3.right * 3f;
            qu.refs.afflictions.SetStatus(STATUSTYPE.Hunger, 0.5f);

            Host.Spawn("FireWood").RequestPickup(qu.photonView);
            Host.Spawn("GuidebookPage_3_Revival").RequestPickup(qu.photonView);
            Assert.Empty(Host.Carried(qu));
            // Both pickups are decomposed instead of carried, each taking DecomposerHunger off:
            // 0.5 with 0.05 per item ends at 0.4.
            Assert.Equal(0.5f - 2 * cfg.DecomposerHunger.Value, Host.Status(qu, STATUSTYPE.Hunger), 3);

            // One interval plus a 0.1 s margin gives the ally exactly one spore tick.
            Loop.Run(cfg.BlockchainInterval.Value + 0.1f);
            Assert.Equal(cfg.BlockchainAllySpore.Value, Host.Status(other, STATUSTYPE.Spores), 3);
            other.refs.afflictions.SetStatus(STATUSTYPE.Spores, cfg.BlockchainConvertThreshold.Value);
            // With spores at the convert threshold, the next tick turns the ally into a Qu and
            // draws a message containing the given text.
            Loop.Run(cfg.BlockchainInterval.Value);
            Assert.Equal(ClassType.Qu, HostClassManager.Instance.GetClassOf(other));
            Assert.True(Toasted("区块链"));

            qu.RPCA_Die();
            Loop.Run(1f);
            var worm = Assert.Single(OnGround("EarlyWorm"));
            Assert.Equal(1, worm.GetData<IntItemData>(DataEntryKey.Cooked).Value);
        }

        [Fact]
        public void AstronautFloatsCoolsTurnsPickupsIntoPacksAndFearsEarthFood()
        {
            // A rocketpack chance of 1, set before the room opens, makes the refused Compass below
            // turn into a pack every time.
            var a = Host.StartRun(new[] { ClassType.Astronaut }, () => ModConfig.Astronaut.FlyRocketpackChance.Value = 1f)[0];
            var cfg = ModConfig.Astronaut;
            Assert.Equal(cfg.FloatInitialBalloons.Value, a.refs.balloons.tiedBalloons.Count);

            a.refs.afflictions.SetStatus(STATUSTYPE.Hot, 0.5f);
            a.refs.afflictions.SetStatus(STATUSTYPE.Cold, 0.5f);
            Loop.Run(cfg.NasaIntervalSeconds.Value + 0.1f);
            Assert.Equal(0.5f - cfg.NasaHotReduce.Value, Host.Status(a, STATUSTYPE.Hot), 3);
            Assert.Equal(0.5f - cfg.NasaColdReduce.Value, Host.Status(a, STATUSTYPE.Cold), 3);

            Host.Spawn("Compass").RequestPickup(a.photonView);
            Assert.Empty(Host.Carried(a));
            Assert.Single(OnGround("Rocketpack"));

            a.FeedItem(Host.Spawn("Mushroom Normie"));
            Assert.Equal(cfg.FoodSafetyPoison.Value, Host.Status(a, STATUSTYPE.Poison), 3);

            Loop.Run(cfg.FloatIntervalSeconds.Value);
            // The assertion expects exactly one more tick of FloatBalloonsPerTick on top of the
            // starting balloons.
            Assert.Equal(cfg.FloatInitialBalloons.Value + cfg.FloatBalloonsPerTick.Value, a.refs.balloons.tiedBalloons.Count);
        }

        [Fact]
        public void LangwangLivesOnBerriesAndBerryStreaksMakeMoreOfThem()
        {
            var c = Host.StartRun(new[] { ClassType.Langwang, ClassType.None }, () => ModConfig.Langwang.AddictionNoBerryInterval.Value = 10f);
            Character lw = c[0], other = c[1];
            var cfg = ModConfig.Langwang;
            lw.FeedItem(Host.Spawn(cfg.GreenBerryItem.Value));
            Loop.Run(1f);
            lw.FeedItem(Host.Spawn(cfg.YellowBerryItem.Value));
            Loop.Run(1f);
            Assert.True(Host.Has(lw, Affliction.AfflictionType.FasterBoi));
            Assert.True(Host.Has(lw, Affliction.AfflictionType.InfiniteStamina));
            lw.FeedItem(Host.Spawn("Airplane Food"));
            Assert.Equal(cfg.AddictionDrowsyPerEat.Value, Host.Status(lw, STATUSTYPE.Drowsy), 3);
            Loop.Run(cfg.AddictionNoBerryInterval.Value + cfg.AddictionTickInterval.Value);
            // This is checked as a lower bound with 0.001 of slack, because more than one tick may
            // land in the waited time.
            Assert.True(Host.Status(lw, STATUSTYPE.Drowsy) >= cfg.AddictionDrowsyPerEat.Value + cfg.AddictionDrowsyPerTick.Value - 0.001f);

            // The loop feeds ConvertStreak + 1 berries and checks the class is still None before
            // each one, so with ConvertStreak 3 the fourth berry in a row is the one that
            // converts.
            for (int i = 0; i <= cfg.ConvertStreak.Value; i++)
            {
                Assert.Equal(ClassType.None, HostClassManager.Instance.GetClassOf(other));
                other.FeedItem(Host.Spawn(cfg.GreenBerryItem.Value));
                Loop.Run(1f);
            }
            Assert.Equal(ClassType.Langwang, HostClassManager.Instance.GetClassOf(other));

            // Time.time is the run clock, so this waits until just past BerryIntervalSeconds from
            // the start; by then the only carried item is a green or yellow berry.
            Loop.Run(cfg.BerryIntervalSeconds.Value - Time.time + 0.1f);
            Assert.Contains(Assert.Single(Host.Carried(lw)), new[] { cfg.GreenBerryItem.Value, cfg.YellowBerryItem.Value });
        }

        [Fact]
        public void ProgrammerGetsBugsCleansAloneCopiesAndUndoesAndOverflows()
        {
            // With copy interval and duration both at 20 s, each Loop.Run(20f) is one copy window.
            // The 61 s bug interval keeps the bug back until the last 2 s run, since the waits
            // total 20+20+20+2 = 62 s.
            var c = Host.StartRun(new[] { ClassType.Hamster, ClassType.Programmer }, () =>
            {
                ModConfig.Programmer.CheatCopyIntervalSeconds.Value = ModConfig.Programmer.CheatCopyDurationSeconds.Value = 20f;
                ModConfig.Programmer.BugIntervalSeconds.Value = 61f;
            });
            var p = c[1];
            var cfg = ModConfig.Programmer;
            p.data.extraStamina = 0.95f;
            p.AddExtraStamina(0.1f);
            // Extra stamina wraps past 1 instead of capping: 0.95 + 0.1 = 1.05, which leaves 0.05.
            Assert.Equal(0.05f, p.data.extraStamina, 3);

            Host.Spawn("Backpack").RequestPickup(p.photonView);
            Loop.Run(20f);
            // After one window a Backpack lies on the ground. Once the slot is emptied and another
            // window passes, none is on the ground and one is carried again.
            Assert.Single(OnGround("Backpack"));
            p.player.backpackSlot.EmptyOut();
            Loop.Run(20f);
            Assert.Empty(OnGround("Backpack"));
            Assert.Equal(new[] { "Backpack" }, Host.Carried(p));

            p.refs.afflictions.SetStatus(STATUSTYPE.Poison, 0.5f);
            Loop.Run(20f);
            Assert.Empty(Host.Carried(p));
            Assert.Equal(0.5f - 2 * cfg.CheatCleanAmount.Value, Host.Status(p, STATUSTYPE.Poison), 3);

            Loop.Run(2f);
            string bug = Assert.Single(Host.Carried(p));
            // The bug item sets the extra poison: BugTickPoison for the tick, BugScorpionPoison
            // for the scorpion, and none for any other item.
            float poison = bug == cfg.BugTickItem.Value ? cfg.BugTickPoison.Value : bug == cfg.BugScorpionItem.Value ? cfg.BugScorpionPoison.Value : 0f;
            Assert.Equal(0.5f - 2 * cfg.CheatCleanAmount.Value + poison, Host.Status(p, STATUSTYPE.Poison), 3);
        }

        [Fact]
        public void ProgrammerCopyOfSaintFastingGivesBackOnlyTheHungerItTook()
        {
            var c = Host.StartRun(new[] { ClassType.Saint, ClassType.Programmer }, () =>
                ModConfig.Programmer.CheatCopyIntervalSeconds.Value = ModConfig.Programmer.CheatCopyDurationSeconds.Value = 20f);
            var p = c[1];
            p.refs.afflictions.SetStatus(STATUSTYPE.Hunger, 0.3f);
            // Each detection picks one of the Saint's two effects; fasting is the one that eats hunger.
            for (int i = 0; i < 10 && Host.Status(p, STATUSTYPE.Hunger) > 0f; i++)
                Loop.Run(20f);
            // Zero hunger means fasting was copied in one of the windows; the loop stops waiting
            // as soon as that happens.
            Assert.Equal(0f, Host.Status(p, STATUSTYPE.Hunger));

            ModConfig.Programmer.CheatCopyEnabled.Value = false;
            Loop.Step();
            // Turning copying off restores exactly the 0.3 hunger that fasting took, and no more.
            Assert.Equal(0.3f, Host.Status(p, STATUSTYPE.Hunger), 3);
        }
    }
}
