/*
 * Hooks for the MilesSoul class and its gems, all acting only on the master client. When a
 * MilesSoul picks up an item that is not in the special list, the item is destroyed; special
 * items, and every item added to a MilesSoul's inventory, are reported to HostClassManager. Gem
 * use is tracked in two steps. Prefixes call Snapshot to record the holder's petrify state before
 * the game's method runs, then postfixes report the use with a usage kind: self use, or feeding a
 * downed or normal target. Feeding also reports its start with giver, receiver and duration, and a
 * successful clone reports the clone amulet.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using Peak;
using Photon.Pun;
using UnityEngine;

namespace RollOfTheScout.Patches;

public static class MilesPickupPatch
{
    /// <summary>
    /// Raw config text that was last parsed into _special. Each call compares it with the current
    /// setting.
    /// </summary>
    private static string _specialRaw;

    private static bool IsSpecial(string name)
    {
        string raw = ModConfig.MilesSoul.SpecialItems.Value;
        // Strings compare by value, so the cached set is reused while the text is unchanged. Any
        // edit to the setting clears the set and refills it from WeightedPicker.ParseList on the
        // next pickup.
        if (raw != _specialRaw)
        {
            _specialRaw = raw;
            _special.Clear();
            foreach (string n in WeightedPicker.ParseList(raw)) _special.Add(n);
        }
        return _special.Contains(name);
    }

    /// <summary>
    /// A static initializer, so the set exists before IsSpecial first touches it, even though it is
    /// declared below.
    /// </summary>
    private static readonly HashSet<string> _special = new HashSet<string>();

    public static bool Prefix(Item __instance, PhotonView characterView)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return true;
            if (__instance == null || characterView == null) return true;
            HostClassManager mgr = HostClassManager.Instance;
            if (mgr == null) return true;
            if (!ModConfig.MilesSoul.SealEnabled.Value) return true;
            Character ch = characterView.GetComponent<Character>();
            if (ch == null) return true;
            if (mgr.GetClassOf(ch) != ClassType.MilesSoul) return true;

            // The name comes from the ItemDatabase prototype's GameObject, the same name that
            // config entries and gem-name checks are matched against.
            string name = null;
            if (ItemDatabase.TryGetItem(__instance.itemID, out Item proto) && proto != null)
                name = proto.gameObject.name;

            // A special item is reported and then picked up normally by returning true. An unknown
            // ID leaves name null and falls through to the destroy branch, which logs the numeric
            // ID instead.
            if (name != null && IsSpecial(name))
            {
                mgr.OnMilesGemPicked(ch, name);
                return true;
            }

            Plugin.Log.LogInfo($"[RollOfTheScout] 封印之力：{ch.characterName} 拾取的 {name ?? __instance.itemID.ToString()} 直接消失了。");
            PhotonNetwork.Destroy(__instance.gameObject);
            // Returning false makes Harmony skip RequestPickup, so the sealed item is gone rather
            // than picked up.
            return false;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 封印之力·处理拾取时异常：{ex.Message}");
            return true;
        }
    }
}

public static class MilesClonePatch
{
    /// <summary>
    /// Resolved once by reflection. If the field is not found it stays null, and Postfix exits
    /// without reporting.
    /// </summary>
    private static readonly FieldInfo ItemField = AccessTools.Field(typeof(ItemActionBase), "item");

    public static void Postfix(Action_CloneSelectedItem __instance, bool success)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null || !success) return;
            if (HostClassManager.Instance == null) return;

            Item item = ItemField != null ? ItemField.GetValue(__instance) as Item : null;
            if (item == null) return;
            // The clone is credited to whoever is holding the amulet item when the result RPC
            // runs.
            Character ch = item.holderCharacter;
            if (ch == null) return;

            // -1 and Unknown are passed because a clone success carries no petrify reading (the
            // manager then takes its stored snapshot) or usage kind. The true flag marks the use as
            // already succeeded.
            HostClassManager.Instance.OnMilesGemUsed(ch, ItemNames.AmuletClone, true, -1, HostClassManager.MilesGemUsage.Unknown);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 盛情·处理克隆成功事件时异常：{ex.Message}");
        }
    }
}

public static class MilesGemUsePatch
{
    private static readonly FieldInfo ItemField = AccessTools.Field(typeof(ItemActionBase), "item");

    /// <summary>
    /// Unlike Snapshot and MilesGemActivePatch, this postfix does no gem-name check. Every toggled
    /// item is passed on, even one whose holder is null.
    /// </summary>
    public static void ToggleGemPostfix(AmuletBase __instance)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null || HostClassManager.Instance == null) return;
            Item item = __instance.item;
            if (item == null) return;
            HostClassManager.Instance.NotifyMilesGemUsed(item, item.holderCharacter, HostClassManager.MilesGemUsage.SelfUse);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 宝石使用(ToggleGem)·异常：{ex.Message}");
        }
    }

    /// <summary>
    /// Both RunAction postfixes share FromAction, which reads the action's item through ItemField.
    /// </summary>
    public static void HealingGemPostfix(Action_HealingGem __instance) => FromAction(__instance);

    public static void SuperJumpAmuletPostfix(Action_SuperJumpAmulet __instance) => FromAction(__instance);

    /// <summary>
    /// Prefix half of the ToggleGem pair. It records petrify before the game's method runs, so the
    /// manager already holds the pre-use reading when the postfix reports the use.
    /// </summary>
    public static void ToggleGemPrefix(AmuletBase __instance)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null || HostClassManager.Instance == null) return;
            Snapshot(__instance.item);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 宝石使用(ToggleGem)·前缀异常：{ex.Message}");
        }
    }

    public static void HealingGemPrefix(Action_HealingGem __instance) => FromActionPrefix(__instance);

    public static void SuperJumpAmuletPrefix(Action_SuperJumpAmulet __instance) => FromActionPrefix(__instance);

    private static void FromActionPrefix(ItemActionBase action)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (action == null || HostClassManager.Instance == null) return;
            Snapshot(ItemField != null ? ItemField.GetValue(action) as Item : null);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 宝石使用(RunAction)·前缀异常：{ex.Message}");
        }
    }

    /// <summary>
    /// Used by the use prefixes and by MilesFeedGemPatch. It has no try block and reads
    /// HostClassManager.Instance without a null check, so callers must wrap it and check Instance
    /// first. It records a snapshot only for held items whose prototype name passes IsMilesGemName.
    /// </summary>
    internal static void Snapshot(Item item)
    {
        if (item == null) return;
        Character ch = item.holderCharacter;
        if (ch == null) return;
        if (!ItemDatabase.TryGetItem(item.itemID, out Item proto) || proto == null) return;
        if (!HostClassManager.IsMilesGemName(proto.gameObject.name)) return;
        HostClassManager.Instance.SnapshotMilesPreUsePetrify(ch);
    }

    private static void FromAction(ItemActionBase action)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (action == null || HostClassManager.Instance == null) return;
            Item item = ItemField != null ? ItemField.GetValue(action) as Item : null;
            if (item == null) return;
            HostClassManager.Instance.NotifyMilesGemUsed(item, item.holderCharacter, HostClassManager.MilesGemUsage.SelfUse);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 宝石使用(RunAction)·异常：{ex.Message}");
        }
    }
}

public static class MilesFeedGemPatch
{
    /// <summary>
    /// Interaction's bestCharacter field, read by reflection to find whom the local interaction
    /// currently targets.
    /// </summary>
    private static readonly FieldInfo BestCharacterField = AccessTools.Field(typeof(Interaction), "bestCharacter");

    private static Character GetFeedTarget()
    {
        if (Interaction.instance == null || BestCharacterField == null) return null;
        // The explicit ci != null after the pattern uses Unity's overloaded equality, so a
        // destroyed interactible yields null instead of a stale character.
        return BestCharacterField.GetValue(Interaction.instance) is CharacterInteractible ci && ci != null ? ci.character : null;
    }

    /// <summary>
    /// Harmony carries __state from this prefix to Postfix in the same class. It stays Unknown
    /// unless the item can be used on a friend and a target exists just before FinishCastSecondary
    /// runs.
    /// </summary>
    public static void Prefix(Item __instance, out HostClassManager.MilesGemUsage __state)
    {
        __state = HostClassManager.MilesGemUsage.Unknown;
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null || HostClassManager.Instance == null) return;
            if (!__instance.canUseOnFriend) return;
            Character target = GetFeedTarget();
            if (target == null) return;
            // The target's downed state is read here, before the original runs, and chooses
            // FeedDowned or FeedNormal.
            __state = HostClassManager.IsDowned(target) ? HostClassManager.MilesGemUsage.FeedDowned : HostClassManager.MilesGemUsage.FeedNormal;
            MilesGemUsePatch.Snapshot(__instance);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 喂食宝石·前缀异常：{ex.Message}");
        }
    }

    public static void Postfix(Item __instance, HostClassManager.MilesGemUsage __state)
    {
        try
        {
            // Unknown means the prefix found no friend target, so nothing is reported for this
            // cast here.
            if (__state == HostClassManager.MilesGemUsage.Unknown) return;
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null || HostClassManager.Instance == null) return;
            Character giver = __instance.holderCharacter;
            if (giver == null) return;
            if (!ItemDatabase.TryGetItem(__instance.itemID, out Item proto) || proto == null) return;
            // The gem-name check is repeated because the prefix sets a state for any friend-usable
            // item, not only gems.
            if (!HostClassManager.IsMilesGemName(proto.gameObject.name)) return;
            HostClassManager.Instance.NotifyMilesGemUsed(__instance, giver, __state);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 喂食宝石·异常：{ex.Message}");
        }
    }
}

public static class MilesFeedStartPatch
{
    /// <summary>
    /// Linear scan that matches PhotonView IDs against Character.AllCharacters. It returns null
    /// when the list is null or no character matches.
    /// </summary>
    private static Character FindCharacterByViewId(int viewId)
    {
        List<Character> all = Character.AllCharacters;
        if (all == null) return null;
        for (int i = 0; i < all.Count; i++)
        {
            Character ch = all[i];
            if (ch != null && ch.photonView != null && ch.photonView.ViewID == viewId) return ch;
        }
        return null;
    }

    /// <summary>
    /// Harmony binds arguments by parameter name, so recieverID must keep the original method's
    /// spelling.
    /// </summary>
    public static void Postfix(Item __instance, int giverID, int recieverID, float totalUsingTime)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null || HostClassManager.Instance == null) return;
            if (!ItemDatabase.TryGetItem(__instance.itemID, out Item proto) || proto == null) return;
            if (!HostClassManager.IsMilesGemName(proto.gameObject.name)) return;
            Character giver = FindCharacterByViewId(giverID);
            Character receiver = FindCharacterByViewId(recieverID);
            if (giver == null || receiver == null) return;
            // Called only when the item is a gem and both IDs resolve; totalUsingTime is passed
            // through unchanged.
            HostClassManager.Instance.OnMilesFeedStarted(giver, receiver, proto.gameObject.name, totalUsingTime);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 喂食开始·异常：{ex.Message}");
        }
    }
}

public static class MilesGemActivePatch
{
    public static void Postfix(AmuletBase __instance, bool active)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null || HostClassManager.Instance == null) return;
            // Only activation counts as a use. A call with active false is ignored.
            if (!active) return;
            Item item = __instance.item;
            if (item == null) return;
            if (!ItemDatabase.TryGetItem(item.itemID, out Item proto) || proto == null) return;
            if (!HostClassManager.IsMilesGemName(proto.gameObject.name)) return;
            Character ch = item.holderCharacter;
            if (ch == null) return;
            HostClassManager.Instance.NotifyMilesGemUsed(item, ch, HostClassManager.MilesGemUsage.SelfUse);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 宝石激活广播·异常：{ex.Message}");
        }
    }
}

public static class MilesAddItemPickupPatch
{
    /// <summary>
    /// Runs before Player.AddItem for every item a MilesSoul receives and passes the prototype name
    /// on. Unlike MilesPickupPatch, it never blocks the add and does not consult the special list.
    /// </summary>
    public static void Prefix(Player __instance, ushort itemID)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null || HostClassManager.Instance == null) return;
            if (!ModConfig.MilesSoul.SealEnabled.Value) return;
            Character ch = __instance.character;
            if (ch == null) return;
            if (HostClassManager.Instance.GetClassOf(ch) != ClassType.MilesSoul) return;
            if (!ItemDatabase.TryGetItem(itemID, out Item proto) || proto == null) return;
            HostClassManager.Instance.OnMilesGemPicked(ch, proto.gameObject.name);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 封印之力·处理入包首拾时异常：{ex.Message}");
        }
    }
}
