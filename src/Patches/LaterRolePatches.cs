/*
 * Harmony hooks for several classes, mostly on the master client. Pickup prefixes for Qu and
 * Astronaut can destroy the picked item and skip the pickup. Consume prefixes pass each eaten item
 * to HostClassManager, a postfix edits overhead name tags, and a Programmer prefix rewrites
 * incoming extra stamina. Each hook reads HostClassManager.Instance and ModConfig. Any exception
 * is logged and leaves the game's own method to run as usual.
 */
using System;
using HarmonyLib;
using Peak;
using Photon.Pun;
using UnityEngine;

namespace RollOfTheScout.Patches;

public static class QuDecomposerPickupPatch
{
    /// 返回 false 会阻止原方法执行。分解者命中时，直接销毁物品并通知管理器。
    public static bool Prefix(Item __instance, PhotonView characterView)
    {
        try
        {
            // Only the master client decides pickups, so on other clients the game's normal
            // request goes ahead untouched.
            if (!PhotonNetwork.IsMasterClient) return true;
            if (__instance == null || characterView == null) return true;

            HostClassManager mgr = HostClassManager.Instance;
            if (mgr == null) return true;
            if (!ModConfig.General.Enabled.Value || !ModConfig.Qu.Enabled.Value) return true;
            if (!ModConfig.Qu.DecomposerEnabled.Value) return true;

            // HasQuInRoom is checked before the GetComponent lookup, so rooms without a Qu skip
            // the per-pickup work.
            if (!mgr.HasQuInRoom) return true;

            Character ch = characterView.GetComponent<Character>();
            if (ch == null) return true;
            if (mgr.GetClassOf(ch) != ClassType.Qu) return true;

            // The name returned through out is used only in the log line below.
            if (!mgr.IsDecomposerItem(__instance.itemID, out string name)) return true;

            Plugin.Log.LogInfo($"[RollOfTheScout] 分解者：{ch.characterName} 拾取的 {name} 被直接分解了。");
            // The networked object is destroyed before OnQuDecomposed runs. Returning false then
            // makes Harmony skip the original RequestPickup, so the item never reaches an
            // inventory.
            PhotonNetwork.Destroy(__instance.gameObject);
            mgr.OnQuDecomposed(ch);
            return false;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 分解者·处理拾取时异常：{ex.Message}");
            // Returning true on error lets the normal pickup proceed rather than losing the item.
            return true;
        }
    }
}

public static class DisplayNamePatch
{
    /// <summary>
    /// This postfix has no master-client check, so it runs on every client after the game updates
    /// the name tag at this index; the manager then adjusts that label.
    /// </summary>
    public static void Postfix(UIPlayerNames __instance, int index)
    {
        HostClassManager mgr = HostClassManager.Instance;
        if (mgr == null) return;
        try
        {
            mgr.OnOverheadNameTick(__instance, index);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 头顶职业前缀·异常：{ex.Message}");
        }
    }
}

public static class AstronautPickupPatch
{
    public static bool Prefix(Item __instance, PhotonView characterView)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return true;
            if (__instance == null || characterView == null) return true;

            HostClassManager mgr = HostClassManager.Instance;
            if (mgr == null) return true;
            if (!ModConfig.General.Enabled.Value || !ModConfig.Astronaut.Enabled.Value) return true;

            Character ch = characterView.GetComponent<Character>();
            if (ch == null) return true;
            if (mgr.GetClassOf(ch) != ClassType.Astronaut) return true;

            // OnAstronautPickup returning true means the manager has handled the item, so it is
            // destroyed and the pickup skipped. False leaves the normal pickup in place.
            if (!mgr.OnAstronautPickup(__instance, ch)) return true;

            PhotonNetwork.Destroy(__instance.gameObject);
            return false;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 太空人·处理拾取时异常：{ex.Message}");
            return true;
        }
    }
}

public static class AstronautEatPatch
{
    /// <summary>
    /// Runs before Consume, so the item still exists when the manager sees it. The consumer arrives
    /// as a PhotonView ID and must resolve to a Character that has a player.
    /// </summary>
    public static void Prefix(Item __instance, int consumerID)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null) return;
            if (HostClassManager.Instance == null) return;

            PhotonView view = PhotonNetwork.GetPhotonView(consumerID);
            if (view == null) return;
            Character ch = view.GetComponent<Character>();
            if (ch == null || ch.player == null) return;

            HostClassManager.Instance.OnAstronautItemConsumed(__instance, ch);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 太空食品安全·处理食用事件时异常：{ex.Message}");
        }
    }
}

public static class LangwangEatPatch
{
    /// <summary>
    /// Resolves the consumer the same way as the Astronaut hook, but forwards to
    /// OnLangwangItemConsumed.
    /// </summary>
    public static void Prefix(Item __instance, int consumerID)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient) return;
            if (__instance == null) return;
            if (HostClassManager.Instance == null) return;

            PhotonView view = PhotonNetwork.GetPhotonView(consumerID);
            if (view == null) return;
            Character ch = view.GetComponent<Character>();
            if (ch == null || ch.player == null) return;

            HostClassManager.Instance.OnLangwangItemConsumed(__instance, ch);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 榔王·处理食用事件时异常：{ex.Message}");
        }
    }
}

public static class ProgrammerOverflowPatch
{
    /// 程序员专属"溢出"：额外体力加上本次增量超过自定义上限时，
    /// 总量按上限取余回卷，增量改为回卷后的值与当前额外体力之差。
    public static void Prefix(Character __instance, ref float add)
    {
        try
        {
            // Zero and negative amounts pass through unchanged, so only gains can wrap.
            if (__instance == null || add <= 0f) return;
            if (!ModConfig.Programmer.OverflowEnabled.Value) return;

            HostClassManager mgr = HostClassManager.Instance;
            if (mgr == null) return;
            if (mgr.GetClassOf(__instance) != ClassType.Programmer) return;

            // The setting is divided by 100, so a value of 100 gives a limit of 1. The limit <= 0
            // exit keeps Mathf.Repeat from running with a zero length.
            float limit = ModConfig.Programmer.OverflowLimit.Value / 100f;
            if (limit <= 0f) return;

            float extraNow = __instance.data != null ? __instance.data.extraStamina : 0f;
            float total = extraNow + add;
            if (total <= limit) return;

            // Example: OverflowLimit 50 gives a limit of 0.5. With extraNow 0.3 and add 0.4, total
            // is 0.7, Mathf.Repeat returns 0.2, and add becomes -0.1, so extra stamina ends at
            // 0.2. Because add is a ref parameter, the game's method receives the rewritten value,
            // which can be negative.
            add = Mathf.Repeat(total, limit) - extraNow;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError($"[RollOfTheScout] 程序员·溢出处理额外体力时异常：{ex.Message}");
        }
    }
}
