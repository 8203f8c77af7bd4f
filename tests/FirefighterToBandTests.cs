/*
 * Tests five roles in short runs, each reading its expected amounts from its role's ModConfig
 * section held in cfg. Hold spawns an item and makes it the character's held item by setting the
 * holder fields and currentItem directly. That lets tests trigger item behaviour, such as use
 * counts or bugle toots, without input.
 */
using System.Linq;
using Peak.Afflictions;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static CharacterAfflictions;

namespace RollOfTheScout.Tests
{
    /// <summary>Roles: Firefighter, Narcissist, LoneWolf, Gunner and Band.</summary>
    public class FirefighterToBandTests
    {
        private static Item Hold(Character c, string name)
        {
            Item item = Host.Spawn(name, c.Center);
            // Both holder fields and currentItem are set, so code that checks any of them sees the
            // item as held.
            item.holderCharacter = item.trueHolderCharacter = c;
            c.data.currentItem = item;
            return item;
        }

        [Fact]
        public void FirefighterRescuesTheDownedHealsWhileCarryingAndPetrifiesOnDeath()
        {
            var c = Host.StartRun(ClassType.Firefighter, ClassType.None);
            var (ff, other) = (c[0], c[1]);
            var cfg = ModConfig.Firefighter;
            // Hunger at 0.5 is the baseline that shows the rescue feeds the Firefighter.
            ff.refs.afflictions.SetStatus(STATUSTYPE.Hunger, 0.5f);
            Loop.Run(1f);

            other.RPCA_PassOut();
            // Once RescueDelaySeconds have passed, the Firefighter is moved to the downed player's
            // center.
            Loop.Run(cfg.RescueDelaySeconds.Value + 0.5f);
            Assert.Equal(other.Center, ff.Center);
            Assert.True(Host.Status(ff, STATUSTYPE.Hunger) < 0.5f); // fed the FortifiedMilk

            // Carrying is set directly; one warm interval heals both the carrier and the carried
            // by WarmHealInjury.
            ff.data.carriedPlayer = other;
            ff.refs.afflictions.SetStatus(STATUSTYPE.Injury, 0.5f);
            other.refs.afflictions.SetStatus(STATUSTYPE.Injury, 0.5f);
            Loop.Run(cfg.WarmIntervalSeconds.Value);
            Assert.Equal(0.5f - cfg.WarmHealInjury.Value, Host.Status(ff, STATUSTYPE.Injury), 3);
            Assert.Equal(0.5f - cfg.WarmHealInjury.Value, Host.Status(other, STATUSTYPE.Injury), 3);

            // The carried player's death petrifies the Firefighter by DutyPetrify.
            other.RPCA_Die();
            Loop.Run(1f);
            Assert.Equal(cfg.DutyPetrify.Value, Host.Status(ff, STATUSTYPE.Petrify), 3);
        }

        [Fact]
        public void NarcissistGetsSunscreensAndIsPaidForTheSunscreenStatusAndAnEmptiedBottle()
        {
            var n = Host.StartRun(ClassType.Narcissist)[0];
            var cfg = ModConfig.Narcissist;
            Loop.Run(1f);
            // The Narcissist starts with SunscreenCount bottles.
            Assert.Equal(cfg.SunscreenCount.Value, Host.Carried(n).Count(x => x == ItemNames.Sunscreen));

            Item bottle = Hold(n, ItemNames.Sunscreen);
            float stamina = n.data.extraStamina, petrify = Host.Status(n, STATUSTYPE.Petrify);
            // Each use applies a sunscreen affliction and takes one use off the bottle, so after
            // totalUses the bottle is empty.
            for (int i = 0; i < bottle.totalUses; i++)
            {
                n.refs.afflictions.AddAffliction(new Affliction_Sunscreen { totalTime = 60f });
                bottle.GetComponent<Action_ReduceUses>().ReduceUsesRPC();
            }

            // Although the affliction is added on every use, stamina rises by
            // SunscreenStatusStamina once plus RefinedStamina for the emptied bottle, and petrify
            // rises by ChemicalPetrify.
            Assert.Equal(stamina + cfg.SunscreenStatusStamina.Value + cfg.RefinedStamina.Value, n.data.extraStamina, 3);
            Assert.Equal(petrify + cfg.ChemicalPetrify.Value, Host.Status(n, STATUSTYPE.Petrify), 3);
        }

        [Fact]
        public void LoneWolfGainsStaminaAloneAndDrowsinessInCompany()
        {
            var c = Host.StartRun(ClassType.LoneWolf, ClassType.None);
            var cfg = ModConfig.LoneWolf;
            // c[1] keeps its spawn position, so half a second past the solo interval gives one
            // SoloExtraStamina and no drowsiness.
            Loop.Run(cfg.SoloIntervalSeconds.Value + 0.5f);
            Assert.Equal(cfg.SoloExtraStamina.Value, c[0].data.extraStamina, 3);
            Assert.Equal(0f, Host.Status(c[0], STATUSTYPE.Drowsy));

            // Moving c[1] one unit inside NearbyRadius makes the next drowsy tick add
            // NearbyDrowsy.
            c[1].transform.position = c[0].Center + Vector3.right * (cfg.NearbyRadius.Value - 1f);
            Loop.Run(cfg.NearbyDrowsyInterval.Value + 0.5f);
            Assert.Equal(cfg.NearbyDrowsy.Value, Host.Status(c[0], STATUSTYPE.Drowsy), 3);
        }

        [Fact]
        public void GunnerGetsCannonsPerLevelAndOnTimeAndDynamiteInHandWhenHurt()
        {
            var g = Host.StartRun(ClassType.Gunner)[0];
            var cfg = ModConfig.Gunner;
            // Counts the carried Scout cannons.
            int Cannons() => Host.Carried(g).Count(x => x == ItemNames.ScoutCannonItem);
            Loop.Run(1f);
            Assert.Equal(cfg.LevelCannonCount.Value, Cannons());
            // After the cannon interval the count rises by CannonCount on top of the level's
            // LevelCannonCount.
            Loop.Run(cfg.CannonIntervalSeconds.Value, 0.5f);
            Assert.Equal(cfg.LevelCannonCount.Value + cfg.CannonCount.Value, Cannons());

            // A Stone is picked up before the injury, so the hand is already holding something
            // when the dynamite is given.
            Host.Spawn("Stone", g.Center).RequestPickup(g.photonView);
            g.refs.afflictions.AddStatus(STATUSTYPE.Injury, 0.2f);
            Loop.Run(1f);

            Assert.Equal(ItemNames.Dynamite, g.player.tempFullSlot.prefab?.name);
            // Besides the dynamite in tempFullSlot, the selected slot must read 250.
            Assert.Equal((byte)250, g.GetComponent<CharacterItems>().currentSelectedSlot);
        }

        [Fact]
        public void BandTurnsPickupsIntoBuglesIsPaidForThemAndBlowsLiftOthersAndTireItself()
        {
            var c = Host.StartRun(new[] { ClassType.Band, ClassType.None }, () =>
            {
                // With the other instrument weights at zero, every converted pickup becomes a
                // bugle.
                ModConfig.Band.InstrumentNoChangeWeight.Value = 0;
                ModConfig.Band.InstrumentScoutmasterWeight.Value = 0;
                ModConfig.Band.InstrumentMagicWeight.Value = 0;
            });
            var (band, other) = (c[0], c[1]);
            var cfg = ModConfig.Band;
            Host.Spawn("Stone", band.Center).RequestPickup(band.photonView);
            Assert.Equal(new[] { ItemNames.Bugle }, Host.Carried(band));

            float stamina = band.data.extraStamina;
            // Half a second past one instrument interval pays BugleExtraStamina once.
            Loop.Run(cfg.InstrumentIntervalSeconds.Value + 0.5f);
            Assert.Equal(stamina + cfg.BugleExtraStamina.Value, band.data.extraStamina, 3);

            other.transform.position = band.Center + Vector3.right * (cfg.BlowRadius.Value - 1f);
            var bugle = Hold(band, ItemNames.Bugle).GetComponent<BugleSFX>();
            // Each toot is followed by the blow cooldown plus half a second, so every toot counts
            // as a blow.
            for (int i = 0; i < cfg.DrowsyEveryBlows.Value; i++)
            {
                bugle.RPC_StartToot(0, 1f);
                Loop.Run(cfg.BlowCooldown.Value + 0.5f);
            }

            // The other player gains BlowExtraStamina per blow, and after DrowsyEveryBlows blows
            // the Band gains DrowsyPerBlows.
            Assert.Equal(cfg.DrowsyEveryBlows.Value * cfg.BlowExtraStamina.Value, other.data.extraStamina, 3);
            Assert.Equal(cfg.DrowsyPerBlows.Value, Host.Status(band, STATUSTYPE.Drowsy), 3);

            // The next run starts the transfer interval afresh: a bugle carrier beside the Band turns at its end.
            (cfg.TransferStreakRequired.Value, cfg.TransferChance.Value) = (1, 1f);
            // Loading Airport and then Level_0 starts a new run, and characters for actors 1 and 2
            // are spawned one unit apart on the x axis.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Airport");
            Loop.Step();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Level_0");
            var next = new[] { 1, 2 }.Select(a => Character.Spawn(PhotonNetwork.CurrentRoom.GetPlayer(a), new Vector3(a, 0f, 0f))).ToArray();
            Host.Spawn(ItemNames.Bugle).RequestPickup(next[1].photonView);
            // One second before the interval ends next[1] is still unclassed, and half a second
            // after it ends next[1] has become Band.
            Loop.Run(cfg.TransferIntervalSeconds.Value - 1f);
            Assert.Equal(ClassType.None, Host.ClassOf(next[1]));
            Loop.Run(1.5f);
            Assert.Equal(ClassType.Band, Host.ClassOf(next[1]));
        }
    }
}
