/*
 * Lets the master client send the other players in a room which class each player has, how class
 * codes map to names, and short status banners, and lets receivers turn those payloads back into
 * lists. Each broadcast method first checks ShouldBroadcast, then packs its entries into a
 * "key=value;key=value" string and hands it to Send. Send wraps the string as [ModId, kind, data]
 * and raises it as a reliable Photon event. ParseSnapshot and ParseClassNames undo that packing
 * and silently drop malformed entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;

namespace RollOfTheScout;

/// <summary>
/// 局内职业显示信息的复制机制。
///
/// 房主把 角色号→职业 记成快照，经本事件推给非房主。
///
/// 三种广播（种类字节）：
///   1 = ClassSnapshot  内容 "12=0;13=4;1=6"（角色号=职业值）
///   2 = Toast          内容 一句状态横幅文本
///   3 = ClassNames     内容 "0=窃贼;4=冰雪使;"（房主把本机职业名配置发出来）
///
/// 安全边界：①接收按 EventCode 过滤（与其它模块区分）；
/// ②仅 MasterClient（权威）广播，客户端只收不发。
/// </summary>
public static class ClassDisplayNet
{
    public const string ModId = "com.zenredor.RollOfTheScout";
    public const byte EventCode = 197;
    public const byte KindClassSnapshot = 1;
    public const byte KindToast = 2;
    public const byte KindClassNames = 3;
    public const float SnapshotIntervalSeconds = 2f;

    /// <summary>房主广播「角色号→职业」快照（仅 mod 自有事件，绝不碰原版流量）。</summary>
    public static void BroadcastClassSnapshot(IList<KeyValuePair<int, int>> actorClassPairs)
    {
        if (!ShouldBroadcast()) return;
        if (actorClassPairs == null || actorClassPairs.Count == 0) return;
        var b = new StringBuilder();
        for (int p = 0; p < actorClassPairs.Count; p++)
        {
            // The ';' goes only between entries, so there is no trailing separator: pairs
            // (12,0),(13,4) become "12=0;13=4".
            if (p > 0) b.Append(';');
            b.Append(actorClassPairs[p].Key).Append('=').Append(actorClassPairs[p].Value);
        }
        Send(KindClassSnapshot, b.ToString());
    }

    /// <summary>房主广播本机职业名配置（"值=名;"）——给非房主（无本地配置文件）。</summary>
    public static void BroadcastClassNames(IList<KeyValuePair<int, string>> codeToName)
    {
        if (!ShouldBroadcast()) return;
        if (codeToName == null || codeToName.Count == 0) return;
        var b = new StringBuilder();
        for (int p = 0; p < codeToName.Count; p++)
        {
            if (p > 0) b.Append(';');
            // Only the name is sanitized, because the integer key can never contain ';' or '='.
            b.Append(codeToName[p].Key).Append('=').Append(Sanitize(codeToName[p].Value));
        }
        Send(KindClassNames, b.ToString());
    }

    /// <summary>
    /// 职业名可能含 ';'/'='，不替换会破坏分隔格式。; → _、= → _。
    /// </summary>
    private static string Sanitize(string name)
    {
        // A null or empty name produces an entry such as "4=", which ParseClassNames drops because
        // nothing follows the '='.
        if (string.IsNullOrEmpty(name)) return string.Empty;
        return name.Replace(';', '_').Replace('=', '_');
    }

    /// <summary>房主广播一句状态横幅。</summary>
    public static void BroadcastToast(string text)
    {
        if (!ShouldBroadcast()) return;
        if (string.IsNullOrEmpty(text)) return;
        // Toast text is sent unsanitized because receivers never split it.
        Send(KindToast, text);
    }

    private static bool ShouldBroadcast()
    {
        // The config toggle is checked first, so turning sync off silences all three kinds, even
        // on the master client.
        if (!ModConfig.General.DisplaySync.Value) return false;
        if (!PhotonNetwork.InRoom) return false;
        return PhotonNetwork.IsMasterClient;
    }

    private static void Send(byte kind, string data)
    {
        try
        {
            var content = new object[] { ModId, kind, data };
            // With ReceiverGroup.Others the sender never gets its own event, so the master client
            // must apply its data locally.
            PhotonNetwork.RaiseEvent(EventCode, content, new RaiseEventOptions { Receivers = ReceiverGroup.Others }, SendOptions.SendReliable);
        }
        catch (Exception ex)
        {
            // Failures are only logged, so callers get no signal that a broadcast failed.
            Plugin.Log.LogWarning($"[RollOfTheScout] 职业显示网络广播失败（kind={kind}）：{ex.Message}");
        }
    }

    /// <summary>解析快照内容 "角色号=职业;..." → 列表（仅供接收端）。</summary>
    public static List<KeyValuePair<int, int>> ParseSnapshot(string data)
    {
        var list = new List<KeyValuePair<int, int>>();
        if (string.IsNullOrEmpty(data)) return list;
        foreach (var part in data.Split(';'))
        {
            if (string.IsNullOrEmpty(part)) continue;
            int eq = part.IndexOf('=');
            // eq < 0 means there is no '=', and eq == 0 means the key is empty; both parts are
            // skipped, as is any part where either side fails int parsing, such as "x=3".
            if (eq <= 0) continue;
            if (int.TryParse(part.Substring(0, eq), out int actor)
                && int.TryParse(part.Substring(eq + 1), out int cls))
                list.Add(new KeyValuePair<int, int>(actor, cls));
        }
        return list;
    }

    /// <summary>解析职业名快照 "值=名;..." → 列表。</summary>
    public static List<KeyValuePair<int, string>> ParseClassNames(string data)
    {
        var list = new List<KeyValuePair<int, string>>();
        if (string.IsNullOrEmpty(data)) return list;
        foreach (var part in data.Split(';'))
        {
            if (string.IsNullOrEmpty(part)) continue;
            int eq = part.IndexOf('=');
            if (eq <= 0) continue;
            // The name must be non-empty, so "0=Thief" yields (0,"Thief") while "0=" is dropped.
            if (int.TryParse(part.Substring(0, eq), out int code) && eq + 1 < part.Length)
                list.Add(new KeyValuePair<int, string>(code, part.Substring(eq + 1)));
        }
        return list;
    }
}
