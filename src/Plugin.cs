/*
 * Mod entry point plus two shared definitions. Awake sets the logger and binds config. It then
 * registers every Harmony patch through the Patch helper, connects the third-party overhead-name
 * lookup, and finally creates the persistent HostClassManager object. Because the manager is
 * created last, the patched code checks HostClassManager.Instance itself. ClassType enumerates the
 * classes that GetClassOf returns, and ItemNames holds item prefab names used in name checks.
 */
using System;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using Peak;
using Peak.Afflictions;
using PeakOverheadCompat;
using Photon.Pun;
using RollOfTheScout.Patches;
using UnityEngine;

namespace RollOfTheScout;

/// <summary>
/// The class that the mod loader calls: it binds the config file, registers the patches and starts
/// the class manager.
/// </summary>
[BepInPlugin(ClassDisplayNet.ModId, "RollOfTheScout", "1.0.0")]
public class Plugin : BaseUnityPlugin
{
    /// <summary>
    /// Assigned first in Awake; patch code logs through this static field.
    /// </summary>
    internal static ManualLogSource Log;
    internal static Harmony HarmonyInstance;

    private void Awake()
    {
        Log = Logger;
        // Config is bound before any patch is registered, so prefixes that read ModConfig values
        // find them already set.
        ModConfig.Initialize(Config);

        // The Harmony ID reuses the same ModId constant as the BepInPlugin attribute.
        HarmonyInstance = new Harmony(ClassDisplayNet.ModId);
        // Each class in the array is registered by its own Harmony call, in array order. In this
        // mod the Miles, Qu and Astronaut prefixes can return false to cancel the pickup.
        Patch(typeof(Item), "RequestPickup", new[] { typeof(PandoraPickupPatch), typeof(SaintPickupPatch), typeof(ChallengerDisdainPickupPatch),
            typeof(MilesPickupPatch), typeof(QuDecomposerPickupPatch), typeof(AstronautPickupPatch) });
        // These prefixes see each item added to a player's inventory; MilesAddItemPickupPatch only
        // observes and never blocks.
        Patch(typeof(Player), "AddItem", new[] { typeof(SavagePickupPatch), typeof(NecromancerPickupPatch), typeof(BandPickupPatch),
            typeof(AssassinPickupPatch), typeof(MilesAddItemPickupPatch) });
        // Consume prefixes run while the eaten item still exists.
        Patch(typeof(Item), "Consume", new[] { typeof(SavageEatPatch), typeof(MemeConsumePatch), typeof(ReclassConsumePatch),
            typeof(AstronautEatPatch), typeof(LangwangEatPatch) });
        Patch(typeof(CheckpointFlag), "Initialize", postfix: typeof(CheckpointFlagPatch));
        Patch(typeof(CharacterAnimations), "RPCA_PlayRemove", postfix: typeof(EmotePatch));
        Patch(typeof(RescueHook), "RPCA_RescueCharacter", postfix: typeof(ChallengerHookPatch));
        Patch(typeof(Tornado), "PickTarget", new[] { typeof(TornadoPickTargetPatch) });
        Patch(typeof(ItemCooking), "FinishCookingRPC", new[] { typeof(CookingFinishPatch) });
        Patch(typeof(CharacterGrabbing), "RPCA_StartReaching", postfix: typeof(PacifistReachPatch));
        Patch(typeof(Action_ReduceUses), "ReduceUsesRPC", postfix: typeof(SunscreenUsePatch));
        // Both Affliction_Sunscreen hooks come from one class, so postfixName selects which of its
        // methods attaches to each target.
        Patch(typeof(Affliction_Sunscreen), "OnApplied", postfix: typeof(NarcissistSunscreenStatusPatch), postfixName: "OnAppliedPostfix");
        Patch(typeof(Affliction_Sunscreen), "Stack", postfix: typeof(NarcissistSunscreenStatusPatch), postfixName: "StackPostfix");
        Patch(typeof(BugleSFX), "RPC_StartToot", postfix: typeof(BandBuglePatch), postfixName: "StartTootPostfix");
        Patch(typeof(Action_CloneSelectedItem), "RPC_CloneResult", postfix: typeof(MilesClonePatch));
        // ToggleGem and the two RunAction hooks each pair a prefix and a postfix from
        // MilesGemUsePatch. The petrify snapshot is taken before the game's method runs, and the
        // use is reported after.
        Patch(typeof(AmuletBase), "ToggleGem", new[] { typeof(MilesGemUsePatch) }, prefixName: "ToggleGemPrefix",
            postfix: typeof(MilesGemUsePatch), postfixName: "ToggleGemPostfix");
        Patch(typeof(Action_HealingGem), "RunAction", new[] { typeof(MilesGemUsePatch) }, prefixName: "HealingGemPrefix",
            postfix: typeof(MilesGemUsePatch), postfixName: "HealingGemPostfix");
        Patch(typeof(Action_SuperJumpAmulet), "RunAction", new[] { typeof(MilesGemUsePatch) }, prefixName: "SuperJumpAmuletPrefix",
            postfix: typeof(MilesGemUsePatch), postfixName: "SuperJumpAmuletPostfix");
        // The prefix and postfix come from the same class, which Harmony requires for __state to
        // pass between them.
        Patch(typeof(Item), "FinishCastSecondary", new[] { typeof(MilesFeedGemPatch) }, postfix: typeof(MilesFeedGemPatch));
        Patch(typeof(Item), "SendFeedDataRPC", postfix: typeof(MilesFeedStartPatch));
        Patch(typeof(AmuletBase), "RPC_SetActive", postfix: typeof(MilesGemActivePatch));
        Patch(typeof(UIPlayerNames), "UpdateName", postfix: typeof(DisplayNamePatch));
        // The prefix rewrites the add argument before AddExtraStamina runs.
        Patch(typeof(Character), "AddExtraStamina", new[] { typeof(ProgrammerOverflowPatch) });
        Patch(typeof(MapHandler), "GoToSegment", postfix: typeof(NewLevelPatch));
        Patch(typeof(RespawnChest), "SpawnItems", new[] { typeof(AncientStatuePatch) });
        Patch(typeof(Character), "RPCA_ReviveAtPosition", new[] { typeof(RevivePatch) }, postfix: typeof(RevivePatch));

        // The lookup delegate uses ?. so it yields null until the manager exists. Warnings from
        // the compat layer go to this plugin's log.
        ThirdPartyOverheadNameCompat.Initialize(actor => HostClassManager.Instance?.GetLocalClassNameByActor(actor), Log.LogWarning);

        // Created after patching, so any patched method that runs before this point finds Instance
        // null and returns early.
        GameObject manager = new GameObject("RollOfTheScout.HostClassManager");
        // DontDestroyOnLoad keeps the manager and its state across scene loads.
        DontDestroyOnLoad(manager);
        manager.AddComponent<HostClassManager>();
    }

    /// <summary>
    /// Registers each prefix class's Prefix (or prefixName) and the postfix class's Postfix (or
    /// postfixName) on the host method.
    /// </summary>
    private static void Patch(Type host, string method, Type[] prefixes = null, Type postfix = null, string prefixName = "Prefix", string postfixName = "Postfix")
    {
        // The target is looked up by name only, with no parameter types.
        MethodInfo original = AccessTools.Method(host, method);
        // A null prefixes array is treated as empty, so postfix-only calls register no prefix.
        foreach (Type prefix in prefixes ?? Type.EmptyTypes)
        {
            // prefixName applies to every class in the array, not just the first.
            HarmonyInstance.Patch(original, prefix: new HarmonyMethod(AccessTools.Method(prefix, prefixName)));
        }
        // At most one postfix class is registered per call.
        if (postfix != null)
        {
            HarmonyInstance.Patch(original, postfix: new HarmonyMethod(AccessTools.Method(postfix, postfixName)));
        }
    }
}

/// <summary>
/// Members take implicit values by position starting from None = 0. So default(ClassType) is None,
/// and inserting a member shifts every later value.
/// </summary>
public enum ClassType
{
    None,
    Explorer,
    Leader,
    Logistician,
    Doctor,
    Assassin,
    Pandora,
    Necromancer,
    M,
    Savage,
    Scout,
    StandardBearer,
    Dancer,
    Daihao,
    Saint,
    Mage,
    Challenger,
    MasterChef,
    Cook,
    Pacifist,
    Hamster,
    Firefighter,
    Narcissist,
    LoneWolf,
    Gunner,
    Band,
    MilesSoul,
    Qu,
    Astronaut,
    Langwang,
    Programmer
}

/// <summary>
/// Values are compared with prototype GameObject names and must match exactly, including spaces,
/// hyphens and suffixes such as " Variant". Among the shown patches, only AmuletClone is used,
/// passed to OnMilesGemUsed.
/// </summary>
public static class ItemNames
{
    public const string RopeSpool = "RopeSpool";
    public const string ClimbingSpike = "ClimbingSpike";
    public const string ScoutCookies = "ScoutCookies";
    public const string ChainShooter = "ChainShooter";
    public const string RescueHook = "RescueHook";
    public const string AntiZooka = "AntiZooka";
    public const string EnergyDrink = "Energy Drink";
    public const string Bandages = "Bandages";
    public const string MedicinalRoot = "MedicinalRoot";
    public const string FirstAidKit = "FirstAidKit";
    public const string CureAll = "Cure-All";
    public const string HealingPuffShroom = "HealingPuffShroom";
    public const string Backpack = "Backpack";
    public const string Jetpack = "Jetpack";
    public const string RitualDagger = "RitualDagger";
    public const string Blowgun = "HealingDart Variant";
    public const string PandorasBox = "PandorasBox";
    public const string BookOfBones = "BookOfBones";
    public const string BerrynanaPink = "Berrynana Pink";
    public const string FireWood = "FireWood";
    public const string RopeShooter = "RopeShooter";
    public const string CheckpointFlag = "Flag_Plantable_Checkpoint";
    public const string Lollipop = "Lollipop";
    public const string FortifiedMilk = "FortifiedMilk";
    public const string NestEgg = "NestEgg";
    public const string Egg = "Egg";
    public const string GuidebookScroll = "GuidebookPageScroll Variant";
    public const string WarpFungus = "WarpFungus";
    public const string Beehive = "Beehive";
    public const string Mandrake = "Mandrake";
    public const string BugfixOnYou = "BugfixOnYou";
    public const string Tornado = "Tornado";
    public const string AntiSphere = "AntiSphere";
    public const string Beetle = "Beetle";
    public const string MushroomZombie = "MushroomZombie";
    public const string CursedSkull = "Cursed Skull";
    public const string Scoutmaster = "Character_Scoutmaster";
    public const string GoldenHook = "RescueHook_Infinite";
    public const string Glider = "Glider";
    public const string PortableStove = "PortableStovetopItem";
    public const string Sunscreen = "Sunscreen";
    public const string BalloonBunch = "BalloonBunch";
    public const string ScoutCannonItem = "ScoutCannonItem";
    public const string Dynamite = "Dynamite";
    public const string Bugle = "Bugle";
    public const string BugleScoutmaster = "Bugle_Scoutmaster Variant";
    public const string BugleMagic = "Bugle_Magic";
    public const string AmuletHealing = "Amulet_Healing";
    public const string AmuletSuperJump = "Amulet_SuperJump";
    public const string AmuletClone = "Amulet_Clone";
    public const string AmuletInfiniteStamina = "Amulet_InfiniteStamina";
    public const string ScoutsHonor = "ScoutsHonor";
    public const string MushroomGlow = "Mushroom Glow";
    public const string Flare = "Flare";
    public const string StrangeGem = "Strange Gem";
    public const string Fannypack = "Fannypack";
    public const string EarlyWorm = "EarlyWorm";
    public const string Torch = "Torch";
    public const string CactusBall = "CactusBall";
    public const string MagicBean = "MagicBean";
    public const string BounceShroom = "BounceShroom";
    public const string ShelfShroom = "ShelfShroom";
    public const string CloudFungus = "CloudFungus";
    public const string Guidebook = "Guidebook";
    public const string BerrynanaPeelPink = "Berrynana Peel Pink Variant";
    public const string BerrynanaPeelBlue = "Berrynana Peel Blue Variant";
    public const string BerrynanaPeelBrown = "Berrynana Peel Brown Variant";
    public const string BerrynanaPeelYellow = "Berrynana Peel Yellow";
    public const string MushroomLacePoison = "Mushroom Lace Poison";
    public const string MushroomClusterPoison = "Mushroom Cluster Poison";
    public const string MushroomNormiePoison = "Mushroom Normie Poison";
    public const string GuidebookPagePrefix = "GuidebookPage";
    public const string Balloon = "Balloon";
    public const string Rocketpack = "Rocketpack";
    public const string KingberryGreen = "Kingberry Green";
    public const string KingberryYellow = "Kingberry Yellow";
    public const string KingberryPurple = "Kingberry Purple";
}
