/*
 * Exercises six roles in a running game. Each test starts a run through Host with chosen classes
 * and optional config changes, then advances simulated time with Loop.Run or Loop.Step. It then
 * checks carried items, status amounts or extra stamina against values built from the same
 * ModConfig entries, so the checks follow whatever the defaults are. PickUp and Eat spawn a fresh
 * item and send it through the normal pickup or feeding path, so each role's hooks see it as a
 * real item. Timed effects are checked by running just past a configured interval, so a known
 * number of ticks has fired.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static CharacterAfflictions;

namespace RollOfTheScout.Tests
{
    /// <summary>Assassin, Pandora, Necromancer, M, Savage and Scout.</summary>
    public class AssassinToScoutTests
    {
        /// <summary>
        /// Spawns the named item and requests its pickup by the character's photon view, so any
        /// pickup hook of the role runs; what ends up held is read afterwards with Host.Carried.
        /// </summary>
        private static void PickUp(Character c, string name) => Host.Spawn(name).RequestPickup(c.photonView);

        /// <summary>
        /// Feeds a newly spawned item to the character, exercising the consume path that roles such
        /// as Savage react to.
        /// </summary>
        private static void Eat(Character c, string name) => c.FeedItem(Host.Spawn(name));

        [Fact]
        public void AssassinGetsStartItemsOncePerRunAndHostGrantsAreNotReplaced()
        {
            // With dagger chance 1, blowgun weight 0 and an empty blacklist, any pickup that gets
            // replaced must become a ritual dagger, even a plain Stone.
            var assassin = Host.StartRun(new[] { ClassType.Assassin }, () =>
            {
                ModConfig.Assassin.PickupDaggerChance.Value = 1f;
                ModConfig.Assassin.PickupBlowgunWeight.Value = 0;
                ModConfig.Assassin.PickupBlacklist.Value = "";
            })[0];
            // One second lets the start items arrive; the expected order is dagger first, then
            // blowgun.
            Loop.Run(1f);
            Assert.Equal(new[] { ItemNames.RitualDagger, ItemNames.Blowgun }, Host.Carried(assassin));

            // Emptying every slot and waiting two more seconds shows that the start items are not
            // granted a second time in the same run.
            foreach (var slot in assassin.player.itemSlots) slot.EmptyOut();
            Loop.Run(2f);
            Assert.Empty(Host.Carried(assassin));

            // The Stone is replaced by a dagger under the settings above, so the single dagger
            // carried here comes from the pickup hook and not from a repeated start grant.
            PickUp(assassin, "Stone");
            Assert.Equal(new[] { ItemNames.RitualDagger }, Host.Carried(assassin));
        }

        [Fact]
        public void AssassinPickupKeepsTheItemAtChanceZeroOrWhenBlacklisted()
        {
            // Start counts of zero leave every slot empty, so each pickup lands in its own slot in
            // order and can be checked by index.
            var assassin = Host.StartRun(new[] { ClassType.Assassin }, () =>
            {
                ModConfig.Assassin.InitDaggerCount.Value = 0;
                ModConfig.Assassin.InitBlowgunCount.Value = 0;
                ModConfig.Assassin.PickupDaggerChance.Value = 1f;
            })[0];
            // Flare is expected to stay a Flare even at chance 1, which the test name puts down to
            // the blacklist left at its default.
            PickUp(assassin, "Flare");
            // At chance 1 this Stone turns into a dagger or a blowgun, with the blowgun weight
            // left at its default, so only membership in that pair is asserted.
            PickUp(assassin, "Stone");
            // Lowering the chance mid-run takes effect on the very next pickup, so the second
            // Stone is kept as it is.
            ModConfig.Assassin.PickupDaggerChance.Value = 0f;
            PickUp(assassin, "Stone");

            var carried = Host.Carried(assassin);
            Assert.Equal("Flare", carried[0]);
            Assert.Contains(carried[1], new[] { ItemNames.RitualDagger, ItemNames.Blowgun });
            Assert.Equal("Stone", carried[2]);
        }

        [Fact]
        public void PandoraPickupBecomesABoxOrVanishesButBlacklistedItemsStay()
        {
            // Chance 1 makes the first Stone become a Pandora's box.
            var pandora = Host.StartRun(new[] { ClassType.Pandora }, () => ModConfig.Pandora.PickupBoxChance.Value = 1f)[0];
            PickUp(pandora, "Stone");
            // At chance 0 a pickup that isn't blacklisted vanishes instead of being kept; the
            // Stone is held in a variable so its removal can be checked.
            ModConfig.Pandora.PickupBoxChance.Value = 0f;
            var vanishing = Host.Spawn("Stone");
            vanishing.RequestPickup(pandora.photonView);
            // Flare survives at chance 0, so the carried list is the box followed by Flare, with
            // no Stone.
            PickUp(pandora, "Flare");

            Assert.Equal(new[] { ItemNames.PandorasBox, "Flare" }, Host.Carried(pandora));
            // The vanished Stone is only seen as gone after a step; Unity's overloaded == makes a
            // destroyed object compare equal to null.
            Loop.Step();
            Assert.True(vanishing == null);
        }

        [Fact]
        public void PandoraFeedsBoxesToPlayersInRadiusAndIsCursedOverTime()
        {
            // c[1] is placed one unit inside BoxRadius of Pandora, while c[2] keeps its spawn
            // position and is expected never to be fed.
            var c = Host.StartRun(ClassType.Pandora, ClassType.None, ClassType.None);
            c[1].transform.position = new Vector3(ModConfig.Pandora.BoxRadius.Value - 1f, 0f, 0f);
            var fed = new List<Character>();
            // Records who consumes each item whose name starts with the box name; StartsWith
            // tolerates suffixes added to the instance name.
            GlobalEvents.OnItemConsumed += (item, who) => { if (item.name.StartsWith(ItemNames.PandorasBox)) fed.Add(who); };

            // Running one second past CurseIntervalSeconds lets the first curse tick land.
            Loop.Run(ModConfig.Pandora.CurseIntervalSeconds.Value + 1f);

            // The expected number of feedings is the curse interval divided by the box interval,
            // truncated; for example 60 s and 20 s give 3 feedings, all to c[1].
            int ticks = (int)(ModConfig.Pandora.CurseIntervalSeconds.Value / ModConfig.Pandora.BoxIntervalSeconds.Value);
            Assert.Equal(Enumerable.Repeat(c[1], ticks), fed);
            // The trailing 3 is the decimal precision of the comparison, which absorbs float
            // rounding.
            Assert.Equal(ModConfig.Pandora.CurseAmount.Value, Host.Status(c[0], STATUSTYPE.Curse), 3);
        }

        [Fact]
        public void NecromancerLosesCurseAndGainsStaminaWhenAPlayerDies()
        {
            var c = Host.StartRun(ClassType.Necromancer, ClassType.None);
            // A one-second warm-up lets start statuses settle before the baseline is read.
            Loop.Run(1f);
            float curse = Host.Status(c[0], STATUSTYPE.Curse), stamina = c[0].data.extraStamina;

            // Only the changes from this baseline are asserted, so any start curse or stamina
            // cancels out.
            c[1].RPCA_Die();
            Loop.Run(1f);

            Assert.Equal(curse - ModConfig.Necromancer.DeathCurseReduce.Value, Host.Status(c[0], STATUSTYPE.Curse), 3);
            Assert.Equal(stamina + ModConfig.Necromancer.DeathExtraStamina.Value, c[0].data.extraStamina, 3);
        }

        [Fact]
        public void NecromancerAuraGivesSkeletonsStaminaAndPoisonsHumans()
        {
            // Both others stand 3 units from the Necromancer and only c[1] is a skeleton, so the
            // flag is the one difference between them.
            var c = Host.StartRun(ClassType.Necromancer, ClassType.None, ClassType.None);
            c[1].transform.position = new Vector3(3f, 0f, 0f);
            c[2].transform.position = new Vector3(0f, 0f, 3f);
            c[1].data.SetSkeleton(true);

            // Half a second past one aura interval gives one tick: the skeleton gains stamina and
            // no poison, while the human gains poison.
            Loop.Run(ModConfig.Necromancer.AuraIntervalSeconds.Value + 0.5f);

            Assert.Equal(ModConfig.Necromancer.AuraSkeletonStamina.Value, c[1].data.extraStamina, 3);
            Assert.Equal(ModConfig.Necromancer.AuraHumanPoison.Value, Host.Status(c[2], STATUSTYPE.Poison), 3);
            Assert.Equal(0f, Host.Status(c[1], STATUSTYPE.Poison));
        }

        [Fact]
        public void MGainsStaminaFromSufferingAndLosesItWhenClean()
        {
            // A multiplier of 2 doubles suffering into stamina, so 0.1 injury becomes 0.2 extra
            // stamina.
            var m = Host.StartRun(new[] { ClassType.M }, () => ModConfig.M.SufferMultiplier.Value = 2f)[0];
            Loop.Run(1f);
            m.refs.afflictions.AddStatus(STATUSTYPE.Injury, 0.1f);
            Loop.Run(1f);
            Assert.Equal(0.2f, m.data.extraStamina, 3);

            // Tolerance clears the injury long before the clean check at CleanIntervalSeconds.
            Loop.Run(ModConfig.M.CleanIntervalSeconds.Value);
            // One clean interval later the deduction is taken from the 0.2 gained; a deduction of
            // 0.05 would leave 0.15.
            Assert.Equal(0.2f - ModConfig.M.CleanDeduct.Value, m.data.extraStamina, 3);
        }

        [Fact]
        public void SavageIsHurtByForbiddenFoodButNotByBlacklistedFood()
        {
            // Two foods are eaten but the total injury equals one EatDamage, so only the forbidden
            // Granola Bar hurts and the energy drink does not.
            var savage = Host.StartRun(ClassType.Savage)[0];
            Eat(savage, "Granola Bar");
            Loop.Run(1f);
            Eat(savage, ItemNames.EnergyDrink);
            Loop.Run(1f);

            Assert.Equal(ModConfig.Savage.EatDamage.Value, Host.Status(savage, STATUSTYPE.Injury), 3);
        }

        [Fact]
        public void SavageIsCleansedGetsBananasAndPicksUpFirewood()
        {
            var savage = Host.StartRun(ClassType.Savage)[0];
            savage.refs.afflictions.AddStatus(STATUSTYPE.Poison, 0.1f);
            savage.refs.afflictions.AddStatus(STATUSTYPE.Spores, 0.1f);
            // Half a second past one cleanse interval gives one cleanse; both statuses started at
            // 0.1, so each falls by its own configured amount.
            Loop.Run(ModConfig.Savage.CleanseIntervalSeconds.Value + 0.5f);
            Assert.Equal(0.1f - ModConfig.Savage.CleansePoison.Value, Host.Status(savage, STATUSTYPE.Poison), 3);
            Assert.Equal(0.1f - ModConfig.Savage.CleanseSpores.Value, Host.Status(savage, STATUSTYPE.Spores), 3);

            // After a banana interval a pink berrynana is carried, and the climbing spike pickup
            // is expected to be carried as firewood.
            Loop.Run(ModConfig.Savage.BananaIntervalSeconds.Value);
            PickUp(savage, ItemNames.ClimbingSpike);
            Assert.Equal(new[] { ItemNames.BerrynanaPink, ItemNames.FireWood }, Host.Carried(savage));
        }

        [Fact]
        public void ScoutStartsWithLuggageOfDistinctPoolItems()
        {
            var scout = Host.StartRun(ClassType.Scout)[0];
            Loop.Run(1f);

            // LuggageBackpack names the backpack prefab to equip; the items inside are read from
            // the backpack's data entry.
            Assert.Equal(ModConfig.Scout.LuggageBackpack.Value, scout.player.backpackSlot.prefab.name);
            Assert.True(scout.player.backpackSlot.data.TryGetDataEntry(DataEntryKey.Backpack, out BackpackData bag));
            var inside = bag.itemSlots.Where(s => !s.IsEmpty()).Select(s => s.prefab.name).ToList();
            // The distinct count equals LuggageItemCount, so no item repeats, and the Subset check
            // requires every item to come from the parsed pool.
            Assert.Equal(ModConfig.Scout.LuggageItemCount.Value, inside.Distinct().Count());
            Assert.Subset(WeightedPicker.ParseList(ModConfig.Scout.LuggageItemPool.Value).ToHashSet(), inside.ToHashSet());

            // An unknown backpack name gives the default Backpack.
            var other = Host.StartRun(new[] { ClassType.Scout }, () => ModConfig.Scout.LuggageBackpack.Value = "Foo")[0];
            // A second run within the same test replaces the first, and one second is enough for
            // its backpack to be equipped.
            Loop.Run(1f);
            Assert.Equal("Backpack", other.player.backpackSlot.prefab?.name);
        }

        [Fact]
        public void ScoutAloneGetsHurtAndHungryAndRecoversNearOthers()
        {
            var c = Host.StartRun(ClassType.Scout, ClassType.None);
            // c[1] stays at its spawn position, so the Scout counts as alone and one solo tick
            // adds injury and hunger.
            Loop.Run(ModConfig.Scout.SoloIntervalSeconds.Value + 1f);
            Assert.Equal(ModConfig.Scout.SoloInjury.Value, Host.Status(c[0], STATUSTYPE.Injury), 3);
            Assert.Equal(ModConfig.Scout.SoloHunger.Value, Host.Status(c[0], STATUSTYPE.Hunger), 3);

            // One unit to the right of the Scout's center counts as near.
            c[1].transform.position = c[0].Center + Vector3.right;
            // Added to the solo interval plus one already run, this brings total time to
            // PeerHungerIntervalSeconds plus one, by which point both injury and hunger must be
            // back to zero.
            Loop.Run(ModConfig.Scout.PeerHungerIntervalSeconds.Value - ModConfig.Scout.SoloIntervalSeconds.Value);
            Assert.Equal(0f, Host.Status(c[0], STATUSTYPE.Injury));
            Assert.Equal(0f, Host.Status(c[0], STATUSTYPE.Hunger));
        }
    }
}
