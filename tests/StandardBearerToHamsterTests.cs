/*
 * Checks the main effect of each role from Standard Bearer to Hamster, with one test per role plus
 * a second Dancer case. Each test starts a run with Host.StartRun, mostly with the role on player
 * 1 and a classless teammate on player 2, and sets any weights or intervals needed before the room
 * opens in the configure callback. It then triggers the game event the role reacts to, such as
 * planting a flag, an emote, eating, cooking or reaching, and checks statuses, afflictions, emotes
 * and carried items against ModConfig values.
 */
using System.Collections.Generic;
using System.Linq;
using Peak.Afflictions;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static CharacterAfflictions;

namespace RollOfTheScout.Tests
{
    /// <summary>The main effect of each role: Standard Bearer to Hamster.</summary>
    public class StandardBearerToHamsterTests
    {
        [Fact]
        public void StandardBearerFlagCleansesAtOnceAndBlessesAfterTheDelay()
        {
            // Zero sprint and invincible weights steer the delayed blessing toward the infinite
            // stamina checked below.
            var c = Host.StartRun(new[] { ClassType.StandardBearer, ClassType.None }, () =>
            {
                ModConfig.StandardBearer.SprintWeight.Value = 0;
                ModConfig.StandardBearer.InvincibleWeight.Value = 0;
            });
            Loop.Run(1f);
            Assert.Equal(ModConfig.StandardBearer.FlagCount.Value, Host.Carried(c[0]).Count(n => n == "Flag_Plantable_Checkpoint"));
            c[0].refs.afflictions.SetStatus(STATUSTYPE.Poison, 0.5f);
            c[1].refs.afflictions.SetStatus(STATUSTYPE.Poison, 0.5f);

            var flag = new GameObject("Flag");
            // Owner actor 1 is the bearer, so the flag counts as planted by player 1.
            flag.AddComponent<PhotonView>().OwnerActorNr = 1;
            flag.AddComponent<CheckpointFlag>();
            Loop.Step();
            Assert.Equal(0f, Host.Status(c[0], STATUSTYPE.Poison));
            // The cleanse is immediate and here reaches only the bearer: the teammate's poison
            // stays and nobody has the blessing yet.
            Assert.Equal(0.5f, Host.Status(c[1], STATUSTYPE.Poison));
            Assert.False(Host.Has(c[1], Affliction.AfflictionType.InfiniteStamina));

            Loop.Run(ModConfig.StandardBearer.EffectDelaySeconds.Value + 0.1f);
            // After EffectDelaySeconds, both players have infinite stamina.
            Assert.True(Host.Has(c[0], Affliction.AfflictionType.InfiniteStamina) && Host.Has(c[1], Affliction.AfflictionType.InfiniteStamina));
        }

        [Fact]
        public void DancerBackflipsOnItsIntervalAndItsDanceMakesNearbyPlayersDance()
        {
            var c = Host.StartRun(new[] { ClassType.Dancer, ClassType.None }, () => ModConfig.Dancer.FrenzyIntervalSeconds.Value = 2f);
            // With a 2 s frenzy interval, the dancer is doing a backflip 2.1 s in.
            Loop.Run(2.1f);
            Assert.Equal("A_Scout_Emote_BackFlip", c[0].refs.animations.currentEmote);
            // Five units away puts the teammate within YouthRadius.
            c[1].transform.position = new Vector3(5f, 0f, 0f);
            float before = c[0].data.extraStamina;

            c[0].refs.animations.RPCA_PlayRemove("A_Scout_Emote_Dance1", false);

            // The nearby teammate is forced into the same dance.
            Assert.Equal("A_Scout_Emote_Dance1", c[1].refs.animations.currentEmote);
            // Its own dance and the dance it forced within YouthRadius.
            Assert.Equal(before + 2 * ModConfig.Dancer.YouthStamina.Value, c[0].data.extraStamina, 4);
        }

        [Fact]
        public void TwoDancersInRangeForceEachOtherOnceAndBothFeelTheDances()
        {
            var c = Host.StartRun(ClassType.Dancer, ClassType.Dancer);
            c[1].transform.position = new Vector3(5f, 0f, 0f);
            float before = c[1].data.extraStamina;

            c[0].refs.animations.RPCA_PlayRemove("A_Scout_Emote_Dance1", false);

            Assert.Equal("A_Scout_Emote_Dance1", c[1].refs.animations.currentEmote);
            // The second dancer gains YouthStamina twice: once for the first dancer's dance and
            // once for its own forced one.
            Assert.Equal(before + 2 * ModConfig.Dancer.YouthStamina.Value, c[1].data.extraStamina, 4);
        }

        [Fact]
        public void DaihaoSpeaksForStaminaSpreadsByEggAndWearsTheAvatarUntilTheRunEnds()
        {
            var persist = GameHandler.GetService<PersistentPlayerDataService>();
            // A player with actor number 1, matching the run's first player, used to read that
            // player's saved look.
            var p1 = new Photon.Realtime.Player(1, "P1");
            CharacterCustomizationData Look() => persist.GetPlayerData(p1).customizationData;
            var c = Host.StartRun(new[] { ClassType.Daihao, ClassType.None }, () =>
            {
                // Hat 7 is stored before the room opens so the test can watch the avatar hat
                // replace it and later see it come back.
                persist.GetPlayerData(p1).customizationData = new CharacterCustomizationData { currentHat = 7 };
                ModConfig.Daihao.VoiceIntervalSeconds.Value = 2f;
            });
            Assert.Equal(ModConfig.Daihao.AvatarHat.Value, Look().currentHat);
            c[0].GetComponent<AnimatedMouth>().isSpeaking = true;
            float before = c[0].data.extraStamina;
            Loop.Run(2f);
            // Two seconds of speaking at a 2 s interval give one VoiceStamina.
            Assert.Equal(before + ModConfig.Daihao.VoiceStamina.Value, c[0].data.extraStamina, 4);

            Host.Spawn("Egg").Consume(c[1].photonView.ViewID);
            Loop.Step();
            // Eating an egg turns the teammate into a Daihao and draws a message with its name,
            // P2.
            Assert.Equal(ClassType.Daihao, HostClassManager.Instance.GetClassOf(c[1]));
            Assert.Contains(GUI.Drawn, d => d.text != null && d.text.Contains("P2 模因污染"));

            UnityEngine.SceneManagement.SceneManager.LoadScene("Airport");
            Loop.Step();
            // Loading the Airport scene ends the run, and hat 7 is back.
            Assert.Equal(7, Look().currentHat);
        }

        [Fact]
        public void SaintTeachesFastsEachLevelAndItsPickupsVanish()
        {
            var c = Host.StartRun(ClassType.Saint, ClassType.None);
            var eaten = new List<string>();
            // Records each consumed item's name so the test can see what the fast eats.
            GlobalEvents.OnItemConsumed += (item, _) => eaten.Add(item.name);
            c[1].transform.position = new Vector3(3f, 0f, 0f);
            c[0].refs.afflictions.SetStatus(STATUSTYPE.Hunger, 0.6f);
            float stamina = c[1].data.extraStamina;
            Loop.Run(ModConfig.Saint.TeachIntervalSeconds.Value);
            // After one teach interval, the teammate 3 units away gains TeachStamina and
            // TeachDrowsy, with drowsiness starting from zero.
            Assert.Equal(stamina + ModConfig.Saint.TeachStamina.Value, c[1].data.extraStamina, 4);
            Assert.Equal(ModConfig.Saint.TeachDrowsy.Value, Host.Status(c[1], STATUSTYPE.Drowsy), 4);

            new GameObject("Map").AddComponent<MapHandler>().GoToSegment(Segment.Segment1);
            Loop.Step();
            Assert.Equal(0f, Host.Status(c[0], STATUSTYPE.Hunger));
            // A new segment makes the Saint fast: hunger drops to zero and a FortifiedMilk item is
            // consumed. StartsWith allows for a suffix on the name.
            Assert.Contains(eaten, n => n.StartsWith("FortifiedMilk"));

            var stone = Host.Spawn("Stone");
            stone.RequestPickup(c[0].photonView);
            Loop.Step();
            // Unity's bool conversion is false for a destroyed object, so this checks that the
            // picked-up stone was removed.
            Assert.False(stone);
            Assert.DoesNotContain("Stone", Host.Carried(c[0]));
        }

        [Fact]
        public void MageReadsItsScrollAsHumanOrAsSkeleton()
        {
            var c = Host.StartRun(new[] { ClassType.Mage, ClassType.Mage }, () =>
            {
                ModConfig.Mage.ScrollIntervalSeconds.Value = 2f;
                ModConfig.Mage.ChainChance.Value = 0f;
                // Every Weight entry except the role's own assignment Weight is set to 0, apart
                // from stamina and backlash at 1. With ChainChance 0, each read draws a single
                // effect from those two.
                foreach (var p in typeof(ModConfig.MageConfig).GetProperties().Where(p => p.Name.StartsWith("Weight") && p.Name != "Weight"))
                    ((BepInEx.Configuration.ConfigEntry<int>)p.GetValue(ModConfig.Mage)).Value = p.Name is "WeightStamina" or "WeightBacklash" ? 1 : 0;
            });
            // The second mage reads as a skeleton and the first as a human.
            c[1].data.SetSkeleton(true);
            string scroll = ModConfig.Mage.ScrollItem.Value;
            Loop.Run(2.1f);
            Assert.Contains(scroll, Host.Carried(c[0]));
            float petrify = Host.Status(c[0], STATUSTYPE.Petrify), curse = Host.Status(c[1], STATUSTYPE.Curse);

            foreach (var mage in c)
                Host.Spawn(scroll).Consume(mage.photonView.ViewID);
            // The human pays HumanPetrify at once and the skeleton pays SkeletonCurse; the human's
            // infinite stamina waits for HumanDelaySeconds.
            Assert.Equal(petrify + ModConfig.Mage.HumanPetrify.Value, Host.Status(c[0], STATUSTYPE.Petrify), 4);
            Assert.Equal(curse + ModConfig.Mage.SkeletonCurse.Value, Host.Status(c[1], STATUSTYPE.Curse), 4);
            Assert.False(Host.Has(c[0], Affliction.AfflictionType.InfiniteStamina));

            Loop.Run(ModConfig.Mage.HumanDelaySeconds.Value + 0.1f);
            Assert.True(Host.Has(c[0], Affliction.AfflictionType.InfiniteStamina));
            // After the delay, the skeleton's curse has also grown by BacklashCurse.
            Assert.Equal(curse + ModConfig.Mage.SkeletonCurse.Value + ModConfig.Mage.BacklashCurse.Value, Host.Status(c[1], STATUSTYPE.Curse), 4);

            // Revenant with nobody dead: a Scoutmaster at the chosen spot chases the mage.
            (ModConfig.Mage.WeightBacklash.Value, ModConfig.Mage.WeightRevenant.Value) = (0, 1);
            Host.Spawn(scroll).Consume(c[1].photonView.ViewID);
            Loop.Step();
            var sm = Object.FindObjectOfType<Scoutmaster>();
            Assert.Equal((c[1], ModConfig.Mage.RevenantChaseTime.Value), (sm.currentTarget, sm.chaseTime));
            // The Scoutmaster appears exactly RevenantDistance from the mage's center.
            Assert.Equal(ModConfig.Mage.RevenantDistance.Value, Vector3.Distance(sm.transform.position, c[1].Center), 3);

            // Blood with a zombie in range: the mage pays a curse for it and gets sprint.
            (ModConfig.Mage.WeightRevenant.Value, ModConfig.Mage.WeightBlood.Value) = (0, 1);
            // A zombie one unit away is the single target in range.
            PhotonNetwork.Instantiate("MushroomZombie", c[1].Center + Vector3.right, Quaternion.identity);
            curse = Host.Status(c[1], STATUSTYPE.Curse);
            Host.Spawn(scroll).Consume(c[1].photonView.ViewID);
            Loop.Step();
            // Curse grows by SkeletonCurse for reading and by BloodSelfCursePerTarget once for the
            // one zombie.
            Assert.Equal(curse + ModConfig.Mage.SkeletonCurse.Value + ModConfig.Mage.BloodSelfCursePerTarget.Value, Host.Status(c[1], STATUSTYPE.Curse), 4);
            Assert.True(Host.Has(c[1], Affliction.AfflictionType.FasterBoi));

            // Cleanse eases the curable statuses, not curse or petrify.
            (ModConfig.Mage.WeightStamina.Value, ModConfig.Mage.WeightCleanse.Value, ModConfig.Mage.HumanDelaySeconds.Value) = (0, 1, 0f);
            Host.Spawn(scroll).Consume(c[0].photonView.ViewID);
            var kinds = new[] { STATUSTYPE.Poison, STATUSTYPE.Curse, STATUSTYPE.Petrify };
            // Statuses are set after the read, so the cleanse works on these values.
            foreach (var t in kinds) c[0].refs.afflictions.SetStatus(t, 0.5f);
            Loop.Step();
            // One step takes one CleansePerSecond off poison, while curse and petrify stay at 0.5.
            Assert.Equal(new[] { 0.5f - ModConfig.Mage.CleansePerSecond.Value, 0.5f, 0.5f }, kinds.Select(t => Host.Status(c[0], t)));

            // With no anti-sphere to resolve in the scene, anti-grav falls back to its configured prefab.
            (ModConfig.Mage.WeightCleanse.Value, ModConfig.Mage.WeightAntiGrav.Value, ModConfig.Mage.AntiGravPrefab.Value) = (0, 1, "Beetle");
            var zooka = ItemDatabase.Instance.Objects.First(i => i.name == "AntiZooka").GetComponent<Peak.Action_RaycastSpawnSomething>();
            var sphere = zooka.prefabToSpawn;
            // Nulling AntiZooka's spawn prefab leaves no anti-sphere to resolve, and
            // Host.NewGameFolder clears the mage's cached prefab. The finally block restores the
            // database item even if the assertion fails.
            zooka.prefabToSpawn = null;
            try
            {
                Host.Spawn(scroll).Consume(c[0].photonView.ViewID);
                Loop.Step();
                // The configured Beetle spawns 0.6 units below the mage's center.
                Assert.Contains(Object.FindObjectsOfType<Beetle>(), b => b.transform.position == c[0].Center + Vector3.down * 0.6f);
            }
            finally { zooka.prefabToSpawn = sphere; }
        }

        [Fact]
        public void ChallengerCarriesGoldenHooksScornsPandoraAndIsHurtByRescues()
        {
            var c = Host.StartRun(ClassType.Challenger, ClassType.None);
            Loop.Run(1f);
            var carried = Host.Carried(c[0]);
            // The challenger starts with GoldenHookCount golden hooks and GliderCount gliders.
            Assert.Equal(ModConfig.Challenger.GoldenHookCount.Value, carried.Count(n => n == "RescueHook_Infinite"));
            Assert.Equal(ModConfig.Challenger.GliderCount.Value, carried.Count(n => n == "Glider"));

            var box = Host.Spawn("PandorasBox");
            box.RequestPickup(c[0].photonView);
            Loop.Step();
            // A Pandora's box picked up by the challenger is destroyed, not carried.
            Assert.False(box);
            Assert.DoesNotContain("PandorasBox", Host.Carried(c[0]));

            var hook = Host.Spawn("RescueHook_Infinite");
            hook.holderCharacter = c[0];
            float injury = Host.Status(c[0], STATUSTYPE.Injury);
            hook.GetComponent<RescueHook>().RPCA_RescueCharacter(c[1].photonView);
            // Rescuing someone with a hook costs the challenger DisdainInjury.
            Assert.Equal(injury + ModConfig.Challenger.DisdainInjury.Value, Host.Status(c[0], STATUSTYPE.Injury), 4);

            Host.Entry<bool>(ClassType.Hamster, "Enabled").Value = true;
            Host.Entry<int>(ClassType.Hamster, "MaxPlayers").Value = 1;
            // Hamster is enabled with one slot so the reclass item has a role to move to; leaving
            // the Challenger also takes the golden hooks away.
            Host.Spawn(ModConfig.General.ReclassItem.Value).Consume(c[0].photonView.ViewID);
            Assert.Equal(ClassType.Hamster, HostClassManager.Instance.GetClassOf(c[0]));
            Assert.DoesNotContain("RescueHook_Infinite", Host.Carried(c[0]));
        }

        [Fact]
        public void MasterChefStartsWithStovesCooksAwayHungerWithGasAndIsWarmedByAHeldStove()
        {
            var chef = Host.StartRun(ClassType.MasterChef)[0];
            Assert.Equal(ModConfig.MasterChef.InitialStoveCount.Value, Host.Carried(chef).Count(n => n == "PortableStovetopItem"));
            chef.refs.afflictions.SetStatus(STATUSTYPE.Hunger, 0.5f);
            var food = Host.Spawn("Apple Berry Red");
            food.holderCharacter = chef;
            // The food is cooked GasPoisonEveryCooks times. With 3, hunger drops by three
            // CookHungerReduce and poison ends at exactly one GasPoisonAmount.
            int cooks = ModConfig.MasterChef.GasPoisonEveryCooks.Value;
            for (int i = 0; i < cooks; i++) food.GetComponent<ItemCooking>().FinishCookingRPC();
            Assert.Equal(0.5f - cooks * ModConfig.MasterChef.CookHungerReduce.Value, Host.Status(chef, STATUSTYPE.Hunger), 4);
            Assert.Equal(ModConfig.MasterChef.GasPoisonAmount.Value, Host.Status(chef, STATUSTYPE.Poison), 4);

            chef.data.currentItem = Host.Spawn("PortableStovetopItem");
            Loop.Run(ModConfig.MasterChef.HandWarmerIntervalSeconds.Value);
            // Holding a stove for one hand-warmer interval raises heat from zero to HandWarmerHot.
            Assert.Equal(ModConfig.MasterChef.HandWarmerHot.Value, Host.Status(chef, STATUSTYPE.Hot), 4);
        }

        [Fact]
        public void CookGetsStovesFeedsNearbyOnAFirstCookAndFaresByHowItsFoodIsCooked()
        {
            var c = Host.StartRun(ClassType.Cook, ClassType.None);
            Assert.Equal(ModConfig.Cook.InitialStoveCount.Value, Host.Carried(c[0]).Count(n => n == "PortableStovetopItem"));
            c[1].transform.position = new Vector3(5f, 0f, 0f);
            c[1].refs.afflictions.SetStatus(STATUSTYPE.Hunger, 0.3f);
            c[0].refs.afflictions.SetStatus(STATUSTYPE.Injury, 0.5f);
            var cooked = Host.Spawn("Apple Berry Red");
            cooked.holderCharacter = c[0];
            cooked.GetComponent<ItemCooking>().FinishCookingRPC();
            // The food is cooked twice, yet the nearby teammate's hunger drops by
            // SupplyHungerReduce only once, because only a first cook feeds.
            cooked.GetComponent<ItemCooking>().FinishCookingRPC();
            Assert.Equal(0.3f - ModConfig.Cook.SupplyHungerReduce.Value, Host.Status(c[1], STATUSTYPE.Hunger), 4);

            cooked.Consume(c[0].photonView.ViewID);
            // Eating the cooked food eases the cook's injury by SafetyInjuryReduce.
            Assert.Equal(0.5f - ModConfig.Cook.SafetyInjuryReduce.Value, Host.Status(c[0], STATUSTYPE.Injury), 4);

            float injury = Host.Status(c[0], STATUSTYPE.Injury), drowsy = Host.Status(c[0], STATUSTYPE.Drowsy);
            // An uncooked apple stresses the cook: injury and drowsiness rise by the stress
            // amounts, and poison rises from zero.
            Host.Spawn("Apple Berry Red").Consume(c[0].photonView.ViewID);
            Assert.Equal(injury + ModConfig.Cook.StressInjury.Value, Host.Status(c[0], STATUSTYPE.Injury), 4);
            Assert.Equal(ModConfig.Cook.StressPoison.Value, Host.Status(c[0], STATUSTYPE.Poison), 4);
            Assert.Equal(drowsy + ModConfig.Cook.StressDrowsy.Value, Host.Status(c[0], STATUSTYPE.Drowsy), 4);
        }

        [Fact]
        public void PacifistReachKicksThePlayerInFrontAndAMissCostsAfterTheCooldown()
        {
            var c = Host.StartRun(ClassType.Pacifist, ClassType.None);
            var grab = c[0].GetComponent<CharacterGrabbing>();
            // One unit along +z counts as in front of the pacifist.
            c[1].transform.position = new Vector3(0f, 0f, 1f);
            float stamina = c[0].data.extraStamina, drowsy = Host.Status(c[0], STATUSTYPE.Drowsy);
            grab.RPCA_StartReaching();
            // The kick ragdolls the target for KickRagdollSeconds and grants HitStamina.
            Assert.Equal(ModConfig.Pacifist.KickRagdollSeconds.Value, c[1].data.fallSeconds);
            Assert.Equal(stamina + ModConfig.Pacifist.HitStamina.Value, c[0].data.extraStamina, 4);

            c[1].transform.position = new Vector3(0f, 0f, -1f);
            grab.RPCA_StartReaching();
            // A miss right after the hit, still inside the cooldown, costs no drowsiness.
            Assert.Equal(drowsy, Host.Status(c[0], STATUSTYPE.Drowsy));
            Loop.Run(ModConfig.Pacifist.KickCooldown.Value + 0.1f);
            grab.RPCA_StartReaching();
            // Past the cooldown, a miss costs MissStamina and adds MissDrowsy.
            Assert.Equal(stamina + ModConfig.Pacifist.HitStamina.Value - ModConfig.Pacifist.MissStamina.Value, c[0].data.extraStamina, 4);
            Assert.Equal(drowsy + ModConfig.Pacifist.MissDrowsy.Value, Host.Status(c[0], STATUSTYPE.Drowsy), 4);
        }

        [Fact]
        public void HamsterStartsWithABackpackAndWhenLoadedSprintsOncePerIntervalAndGainsStamina()
        {
            var hamster = Host.StartRun(new[] { ClassType.Hamster }, () => ModConfig.Hamster.ExtraStaminaIntervalSeconds.Value = 10f)[0];
            Assert.Equal(ModConfig.Hamster.InitialBackpacks.Value, Host.Carried(hamster).Count(n => n == "Backpack"));
            float stamina = hamster.data.extraStamina;
            hamster.refs.afflictions.SetStatus(STATUSTYPE.Weight, ModConfig.Hamster.WeightThreshold.Value);
            Loop.Step();
            // Weight at the threshold counts as loaded, and one step starts a sprint.
            Assert.True(Host.Has(hamster, Affliction.AfflictionType.FasterBoi));

            // Clearing afflictions by hand ends that sprint, and no new one starts within the next
            // second.
            hamster.refs.afflictions.afflictionList.Clear();
            Loop.Run(1f);
            Assert.False(Host.Has(hamster, Affliction.AfflictionType.FasterBoi));
            Loop.Run(ModConfig.Hamster.SprintIntervalSeconds.Value);
            Assert.True(Host.Has(hamster, Affliction.AfflictionType.FasterBoi));
            // The next sprint comes after SprintIntervalSeconds, together with one ExtraStamina
            // grant.
            Assert.Equal(stamina + ModConfig.Hamster.ExtraStamina.Value, hamster.data.extraStamina, 4);

            // Two renewed sprints end while loaded: each one's end clears its drowsiness.
            hamster.refs.afflictions.SetStatus(STATUSTYPE.Drowsy, 0.6f);
            Loop.Run(23f);
            // Drowsiness ends at 0.6 less two clear amounts, and a renewed sprint is still running
            // at the end.
            Assert.Equal(0.6f - 2 * ModConfig.Hamster.SprintDrowsyClearAmount.Value, Host.Status(hamster, STATUSTYPE.Drowsy), 4);
            Assert.True(Host.Has(hamster, Affliction.AfflictionType.FasterBoi));
        }
    }
}
