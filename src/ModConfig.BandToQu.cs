/*
 * Binds the tunable settings for two player roles into BepInEx ConfigEntry properties, and
 * declares the entry properties of a third. Each Initialize passes a section name, a key, a typed
 * default and a description to BindL, then stores the returned entry in a property with a private
 * setter. Only the owning class assigns these entries; other code reads their Value. The
 * properties are null until Initialize has run against a ConfigFile, so it must be called before
 * any effect reads them. Most float defaults are normalized game values, where 0.05 shows as 5
 * points, and for many of them 0 turns the effect off.
 */
using System;
using BepInEx.Configuration;
namespace RollOfTheScout;

/// <summary>
///     集中管理所有可配置参数。所有设置里出现的 0.04（4 点）/ 0.05（5 点）
///     等数值都是「游戏内部存储的归一化值」，*100 = 界面显示的百分数。
///     均提供 config.cfg 生成的默认值（见各 Bind*）；设为 0 即关闭对应效果。
/// </summary>
public static partial class ModConfig
{
    /// <summary>「乐队成员」职业配置。</summary>
    public partial class BandConfig
    {
        // ---- 基础 ----
        public void Initialize(ConfigFile config)
        {
            // The literal type of each default has to match the entry it is stored in: true goes
            // with a bool entry, 5 with an int entry, and later 30f with a float entry.
            Enabled = BindL(config, "乐队成员", "启用职业", true, "是否启用「乐队成员」职业。");
            MaxPlayers = BindL(config, "乐队成员", "最大人数", 5, "本局最多分配多少名乐队成员。0 = 不限制。默认 5。");
            MinPlayers = BindL(config, "乐队成员", "最小人数", 0, "本局至少分配多少名乐队成员（用于随机分配时优先补齐）。默认 0。");
            Weight = BindL(config, "乐队成员", "抽取权重", 5, "随机分配时「乐队成员」被抽中的权重。默认 5。");

            // ---- 乐器（按三种预制体权重替换拾取物品）----
            InstrumentNoChangeWeight = BindL(config, "乐队成员", "乐器-不变权重", 50, "【乐器】拾取物品时「保持不变」的权重（默认 50）。");
            // The four replacement weights default to 50 + 30 + 10 + 10 = 100. Under a
            // proportional draw each reads directly as a percentage: a pickup stays unchanged half
            // the time and becomes a Bugle 30% of the time.
            InstrumentBugleWeight = BindL(config, "乐队成员", "乐器-小号权重", 30, "【乐器】拾取物品时「变成小号 Bugle」的权重（默认 30）。");
            InstrumentScoutmasterWeight =
                BindL(config, "乐队成员", "乐器-号角权重", 10, "【乐器】拾取物品时「变成童军领队的号角 Bugle_Scoutmaster Variant」的权重（默认 10）。");
            InstrumentMagicWeight = BindL(config, "乐队成员", "乐器-友谊喇叭权重", 10, "【乐器】拾取物品时「变成友谊喇叭 Bugle_Magic」的权重（默认 10）。");
            // The blacklist includes all three instrument prefabs, so a pickup that is already an
            // instrument is not swapped for another. Names such as Bugle_Scoutmaster Variant
            // contain spaces, so only commas separate the entries.
            InstrumentBlacklist = BindL(config,
                "乐队成员",
                "乐器-黑名单",
                "Mushroom Glow,Bugle,Bugle_Scoutmaster Variant,Bugle_Magic,Flare,Amulet_Healing,Amulet_SuperJump,Amulet_Clone,Amulet_InfiniteStamina,ScoutsHonor,Strange Gem",
                "【乐器】拾取替换黑名单（英文逗号分隔的预制体名）：命中的物品永不被替换为乐器。\n默认排除诡异菇、三种乐器本体、信号棒与 5 件童军护符。");
            // If this interval is 0, the scan is off and the three per-instrument stamina amounts
            // that follow never apply.
            InstrumentIntervalSeconds = BindL(config, "乐队成员", "乐器-检测间隔", 30f, "【乐器】每隔多少秒扫描一次自身 3 个物品栏中身背的乐器（秒）。默认 30。设为 0 关闭。");
            BugleExtraStamina = BindL(config, "乐队成员", "乐器-小号额外体力", 0.025f, "【乐器】每检测到时身上有 1 个小号 Bugle 增加的额外体力（0.025 = 2.5 点）。默认 0.025。");
            // Example with the defaults: carrying one Bugle and one Bugle_Magic during a scan
            // gives 0.025 + 0.05 = 0.075 extra stamina, or 7.5 points.
            ScoutmasterExtraStamina = BindL(config,
                "乐队成员",
                "乐器-号角额外体力",
                0.05f,
                "【乐器】每检测到时身上有 1 个童军领队的号角 Bugle_Scoutmaster Variant 增加的额外体力（0.05 = 5 点）。默认 0.05。");
            MagicExtraStamina = BindL(config, "乐队成员", "乐器-友谊喇叭额外体力", 0.05f, "【乐器】每检测到时身上有 1 个友谊喇叭 Bugle_Magic 增加的额外体力（0.05 = 5 点）。默认 0.05。");

            // ---- 演奏（小号 / 号角 / 友谊喇叭单次吹响效果）----
            BlowRadius = BindL(config, "乐队成员", "演奏-单次半径", 15f, "【演奏】单次吹响时作用半径（米，不含自身）。默认 15。");
            BlowExtraStamina = BindL(config, "乐队成员", "演奏-单次额外体力", 0.025f, "【演奏】每次吹响为半径内其他玩家增加的额外体力（0.025 = 2.5 点）。默认 0.025。设为 0 关闭。");
            // This is a dedup window: with the default of 1 second, repeated blow events inside
            // one second are settled once, and 0 lets every event count.
            BlowCooldown = BindL(config, "乐队成员", "演奏-冷却", 1f, "【演奏】小号单次吹响效果的冷却 / 去重窗口（秒）。默认 1。设为 0 关闭去重。");
            HornSelfExtraStamina =
                BindL(config,
                    "乐队成员",
                    "演奏-号角自身额外体力",
                    0.025f,
                    "【演奏】吹响「童军领队的号角 Bugle_Scoutmaster Variant」时为自身增加的额外体力（0.025 = 2.5 点）。默认 0.025。设为 0 关闭。");
            // Drowsiness is applied once per full count of blows summed over all three
            // instruments. With the defaults, 8 blows add 2 × 0.05 = 0.10. A count of 0 disables
            // it whatever DrowsyPerBlows is set to.
            DrowsyEveryBlows = BindL(config, "乐队成员", "演奏-困倦每当吹响次数", 4, "【演奏】每累计吹响多少次（小号 / 号角 / 友谊喇叭合计）为自身施加一次困倦。默认 4。设为 0 关闭。");
            DrowsyPerBlows = BindL(config, "乐队成员", "演奏-困倦量", 0.05f, "【演奏】每累计吹响「演奏-困倦每当吹响次数」次为自身增加的困倦（0.05 = 5 点）。默认 0.05。");

            // ---- 乐队（与附近其他乐队成员的联动 + 增益演奏半径）----
            GroupIntervalSeconds = BindL(config, "乐队成员", "乐队-间隔", 30f, "【乐队】每隔多少秒按附近其他乐队成员数量结算一次（秒）。默认 30。设为 0 关闭。");
            GroupRadius = BindL(config, "乐队成员", "乐队-半径", 15f, "【乐队】扫描附近其他乐队成员的距离（米）。默认 15。");
            GroupExtraStamina = BindL(config, "乐队成员", "乐队-额外体力", 0.05f, "【乐队】每有 1 名附近的其他乐队成员增加的额外体力（0.05 = 5 点）。默认 0.05。");
            // The clear amount scales with the number of nearby members: four members clear 4 ×
            // 0.3 = 1.2, more than the whole normalized range of 1.0.
            GroupClearDrowsy = BindL(config, "乐队成员", "乐队-清除困倦", 0.3f, "【乐队】每有 1 名附近的其他乐队成员清除的困倦（0.30 = 30 点）。默认 0.30。");
            // With two other members nearby, the blow radius gains 2 × 5 = 10 m, from 15 to 25 m.
            // The 20 m cap on the bonus is reached at four members, so the default radius tops out
            // at 15 + 20 = 35 m.
            GroupRadiusBonus = BindL(config, "乐队成员", "乐队-半径加成", 5f, "【乐队】每有 1 名附近的其他乐队成员为【演奏】半径增加的米数。默认 5。");
            GroupRadiusBonusCap = BindL(config, "乐队成员", "乐队-半径加成上限", 20f, "【乐队】【演奏】半径加成的上限（米）。默认 20。");

            // ---- 乐队 → 传染概率转职 ----
            // 慢速触发：「连续满足 N 次」后才进入「概率判定」，未连续满足时不做任何判定；
            // 判定通过后立即把身边的玩家转职为乐队成员（无视 MaxPlayers 且不消耗转职次数）。
            TransferEnabled = BindL(config, "乐队成员", "转职-启用", true, "是否启用【乐队】的补充效果「长期在乐队成员身边身背乐器的玩家有概率转职为乐队成员」。");
            // The default transfer items are the same three prefabs that InstrumentBlacklist
            // excludes. The two settings are independent strings, so renaming an instrument means
            // editing both.
            TransferItems = BindL(config,
                "乐队成员",
                "转职-物品",
                "Bugle,Bugle_Scoutmaster Variant,Bugle_Magic",
                "【乐队】触发转职判定所需的「乐器」预制体名（英文逗号分隔）：\n玩家 3 个物品栏中至少有 1 格是其中任意一件，才算满足条件。\n默认小号 Bugle、童军领队的号角 Bugle_Scoutmaster Variant、友谊喇叭 Bugle_Magic。");
            // Transfer uses its own 5 m radius, tighter than the 15 m GroupRadius, so being in
            // band range does not by itself satisfy the transfer condition.
            TransferRadius = BindL(config, "乐队成员", "转职-半径", 5f,                         "【乐队】判定「附近存在乐队成员」的距离（米）。默认 5。");
            TransferIntervalSeconds = BindL(config, "乐队成员", "转职-检测间隔",   30f, "【乐队】补充效果的检测间隔（秒）。默认 30。设为 0 关闭本效果。");
            // With the defaults, a player must meet the condition on 2 consecutive 30 s checks,
            // about 60 s, before any roll happens. After that, each further qualifying check rolls
            // again.
            TransferStreakRequired = BindL(config,
                "乐队成员",
                "转职-连续次数",
                2,
                "【乐队】连续检测到多少次满足条件后才进入「概率转职判定」。\n默认 2（即需连续满足约 2 × 转职-检测间隔 秒），未连续满足时不做任何判定，以节省性能。");
            // At 0.10 per roll, the chance of converting within the first three rolls is 1 − 0.9³
            // ≈ 27%.
            TransferChance = BindL(config, "乐队成员", "转职-概率", 0.1f, "【乐队】满足条件后每「转职-检测间隔」秒判定一次、立即转职为乐队成员的概率（0.10 = 10%）。默认 0.10。\n该转职由被动效果触发，不消耗也不受「转职-次数」限制，并会绕过「最大人数」限制。");

            // ---- 体弱（初始诅咒，与领袖「宿命」等机制同套）----
            FrailInitCurse = BindL(config, "乐队成员", "体弱-初始诅咒", 0.2f, "【体弱】开局初始自带的诅咒值（0.20 = 20 点）。默认 0.20。设为 0 关闭。\n与领袖「宿命」等初始诅咒同套机制（绝对赋值 + 反复校正），中途加入者复活到位后幂等补齐。");
        }

        // ---- 乐器（拾取时按权重替换为三种乐器预制体之一）----
        public ConfigEntry<int> InstrumentBugleWeight { get; private set; } // 「变成小号 Bugle」权重
        /// <summary>
        /// Each setter is private, so these entries are assigned only inside Initialize and read
        /// elsewhere through Value.
        /// </summary>
        public ConfigEntry<int> InstrumentScoutmasterWeight { get; private set; } // 「变成童军领队的号角 Bugle_Scoutmaster Variant」权重
        public ConfigEntry<int> InstrumentMagicWeight { get; private set; } // 「变成友谊喇叭 Bugle_Magic」权重
        public ConfigEntry<string> InstrumentBlacklist { get; private set; } // 替换黑名单（预制体名，逗号分隔）
        public ConfigEntry<float> InstrumentIntervalSeconds { get; private set; } // 检测周期（秒，0 = 关闭）
        public ConfigEntry<float> BugleExtraStamina { get; private set; } // 1 个小号  per 检测额外体力（0.025 = 2.5 点）
        public ConfigEntry<float> ScoutmasterExtraStamina { get; private set; } // 1 个号角 per 检测额外体力（0.05 = 5 点）
        public ConfigEntry<float> MagicExtraStamina { get; private set; } // 1 个友谊喇叭 per 检测额外体力（0.05 = 5 点）

        // ---- 演奏（小号 / 号角 / 友谊喇叭单次吹响效果）----
        public ConfigEntry<float> BlowRadius { get; private set; } // 单次吹响作用半径（米，不含自身）
        public ConfigEntry<float> BlowExtraStamina { get; private set; } // 每次吹响为半径内其他玩家增加的额外体力（0 = 关闭）
        public ConfigEntry<float> BlowCooldown { get; private set; } // 小号单次效果的冷却 / 去重窗口（秒）
        public ConfigEntry<float> HornSelfExtraStamina { get; private set; } // 吹响号角时为自身增加的额外体力（0 = 关闭）
        /// <summary>
        /// This is an int count, not a duration. It pairs with DrowsyPerBlows, which holds the
        /// amount applied per completed count.
        /// </summary>
        public ConfigEntry<int> DrowsyEveryBlows { get; private set; } // 每累计吹响多少次自身施加一次困倦（小号 / 号角 / 友谊喇叭合计；0 = 关闭）
        public ConfigEntry<float> DrowsyPerBlows { get; private set; } // 每累计一轮困倦量（0.05 = 5 点）

        // ---- 乐队（与附近其他乐队成员的联动 + 增益演奏半径）----
        public ConfigEntry<float> GroupIntervalSeconds { get; private set; } // 结算周期（秒，0 = 关闭）
        public ConfigEntry<float> GroupRadius { get; private set; } // 扫描附近其他乐队成员的距离（米）
        public ConfigEntry<float> GroupExtraStamina { get; private set; } // per 附近其他乐队成员增加的额外体力
        public ConfigEntry<float> GroupClearDrowsy { get; private set; } // per 附近其他乐队成员清除的困倦
        public ConfigEntry<float> GroupRadiusBonus { get; private set; } // per 附近其他乐队成员为【演奏】增加的半径（米）
        /// <summary>
        /// The cap limits only the added bonus, not the total radius, so the effective blow radius
        /// is BlowRadius plus at most this value.
        /// </summary>
        public ConfigEntry<float> GroupRadiusBonusCap { get; private set; } // 【演奏】半径加成的上限（米）

        // ---- 乐队 → 传染概率转职 ----
        // 慢速触发：「连续检测到 N 次满足条件」后才进入「概率判定」；
        // 满足条件判定通过后立即把身边的玩家转职为乐队成员（无视 MaxPlayers 限制）。
        public ConfigEntry<bool> TransferEnabled { get; private set; } // 是否启用补充效果
        public ConfigEntry<string> TransferItems { get; private set; }   // 触发转职的乐器预制体名（逗号分隔）
        public ConfigEntry<float> TransferRadius { get; private set; }   // 判定「附近存在乐队成员」的距离（米）
        public ConfigEntry<float> TransferIntervalSeconds { get; private set; } // 检测周期（秒，0 = 关闭本效果）
        /// <summary>
        /// Per the description, a value of 1 would roll on the first qualifying check, with no wait
        /// for a streak.
        /// </summary>
        public ConfigEntry<int> TransferStreakRequired { get; private set; } // 连续满足多少次后进入概率判定
        public ConfigEntry<float> TransferChance { get; private set; }   // 满足条件后的转职概率（0.10 = 10%）

        // ---- 体弱（初始诅咒，与领袖「宿命」等机制同套）----
        public ConfigEntry<float> FrailInitCurse { get; private set; } // 开局初始诅咒（0.20 = 20 点；0 = 关闭）
    }

    // ==================== 「领队·迈尔斯残魂」职业配置 ====================
    public class MilesSoulConfig
    {
        /// <summary>
        /// Binds the soul role's settings group by group. The getters below stay null until this
        /// runs.
        /// </summary>
        public void Initialize(ConfigFile config)
        {
            // ---- 基础 ----
            Enabled = BindL(config, "残魂", "启用职业", true, "是否启用「领队·迈尔斯残魂」职业。");
            // The default is 1, unlike the band role's 5, so at most one soul is assigned per run
            // unless this is raised; 0 removes the limit.
            MaxPlayers = BindL(config, "残魂", "最大人数", 1, "本局最多分配多少名迈尔斯残魂。0 = 不限制。默认 1。");
            MinPlayers = BindL(config, "残魂", "最小人数", 0, "本局至少分配多少名迈尔斯残魂（用于随机分配时优先补齐）。默认 0。");
            Weight = BindL(config, "残魂", "抽取权重", 5, "随机分配时「迈尔斯残魂」被抽中的权重。默认 5。");

            // ---- 受诅残魂（初始诅咒 + 诅咒保护 + 潘多拉免疫）----
            InitCurse = BindL(config, "残魂", "受诅残魂-初始诅咒", 0.15f, "【受诅残魂】开局初始自带的诅咒值（0.15 = 15 点）。默认 0.15。设为 0 关闭。\n与领袖「宿命」等初始诅咒同套机制（绝对赋值 + 反复校正），中途加入者复活到位后幂等补齐。");
            CurseProtectEnabled = BindL(config, "残魂", "受诅残魂-保护启用", true, "【受诅残魂】是否启用诅咒保护：除「自身职业效果」与「法师·魔法卷轴·净化」以外，\n任何方式降低自身诅咒都会被强制恢复到「最新记录值」。默认 true。");
            // This interval sets how quickly an outside drop in curse is restored to the recorded
            // value. A larger value leaves the lowered curse in place for longer between checks.
            CurseCheckInterval = BindL(config, "残魂", "受诅残魂-检测间隔", 1f,                             "【受诅残魂】每隔多少秒检测一次自身诅咒是否被外部降低（秒）。默认 1。");
            PandoraImmune = BindL(config, "残魂", "受诅残魂-免疫潘多拉", true, "【受诅残魂】是否免疫潘多拉之子的【潘多拉】效果（不被施加潘多拉魔盒）。默认 true。\n与圣人【超然物外】共用潘多拉入口守卫。");
            BeachOnly = BindL(config, "残魂", "受诅残魂-仅海滩可成为", true, "【受诅残魂】是否限制「只有第一关海滩（Shore 生物群系）才能成为本职业」：\n点燃海滩篝火进入第二关（雨林 / 森蕈等）之后，**新的中途加入玩家**与**在场玩家转职**都无法再成为残魂\n（已经分配到的残魂不受影响，只是不再新增）。默认 true。");

            // ---- 众魂阻挠（每关诅咒 + 触发童军领队）----
            CursePerLevel = BindL(config, "残魂", "众魂阻挠-每层诅咒", 0.05f, "【众魂阻挠】每次进入新关卡时自身增加的诅咒（0.05 = 5 点）。默认 0.05。\n进入「顶峰（Peak 生物群系）」与「天底（Void 生物群系）」时不再增加。");
            // The four gem kinds share one counter. With 13, the 13th and 26th uses each spawn one
            // scoutmaster, and 0 disables spawning.
            GemUsesPerScoutmaster = BindL(config, "残魂", "众魂阻挠-触发次数", 13, "【众魂阻挠】每累计使用多少次童军宝石道具（毅力 / 进取 / 盛情 / 野心合计），\n在自身半径外生成 1 名童军领队。默认 13。设为 0 关闭。");
            ScoutmasterSpawnDistance = BindL(config, "残魂", "众魂阻挠-生成距离", 30f, "【众魂阻挠】童军领队的生成距离：在自身「该距离之外」随机方向生成（米）。默认 30。");
            ScoutmasterChaseTime = BindL(config, "残魂", "众魂阻挠-追击时间", 30f, "【众魂阻挠】童军领队生成后强制追击的时间（秒），超时后恢复原版 AI。默认 30。");

            // ---- 封印之力（只能捡特殊物品）----
            SealEnabled = BindL(config, "残魂", "封印之力-启用", true, "【封印之力】总开关。开启后除「特殊物品」外的任何物品被拾取都会直接消失。默认 true。");
            // This whitelist repeats most of InstrumentBlacklist, adds Backpack and Fannypack, and
            // leaves out every instrument. While SealEnabled is on, an instrument picked up by a
            // soul is therefore not kept.
            SpecialItems = BindL(config, "残魂", "封印之力-特殊物品",
                "Mushroom Glow,Flare,Amulet_Healing,Amulet_SuperJump,Amulet_Clone,Amulet_InfiniteStamina,ScoutsHonor,Strange Gem,Backpack,Fannypack",
                "【封印之力】特殊物品白名单（英文逗号分隔的预制体名）：这些物品仍可正常拾取。\n默认 = 诡异菇、信号棒、童军的毅力 / 进取 / 盛情 / 野心 / 荣耀、奇怪水晶、背包、滑稽背包。");
            // Unlike the normalized values elsewhere, this threshold is in displayed points: 2.5
            // points equals 0.025 on the normalized scale.
            RemoteGemPetrifyThreshold = BindL(config, "残魂", "封印之力-客机判定阈值", 2.5f,
                "【封印之力】客机玩家「使用童军宝石道具」的判定阈值（点）。\n原因：童军宝石的直接使用是使用者客户端的**本地动作**、不广播 RPC，主机无法直接感知。\n因此对客机改用启发式：玩家**手执童军宝石道具**（`CharacterData.currentItem`）时，\n其石化值**一次性增加 ≥ 本阈值**即视为「使用了一次该宝石」。默认 2.5：\n熔炉 / 雾沼特殊石头每接触一次恰好 +2.5（不触发），而宝石每次使用的石化增量大于 2.5（触发）。\n设为 0 或负数关闭该客机判定通道（此时客机使用宝石将不被感知）。");
            // Polling every 0.5 s means a petrification jump while a gem is held is noticed within
            // half a second. RemoteGemUseCooldown then blocks repeats for the same player and gem
            // pair.
            RemoteGemCheckInterval = BindL(config, "残魂", "封印之力-客机判定间隔", 0.5f,
                "【封印之力】客机「手执宝石 + 石化增加」启发式判定的轮询间隔（秒）。默认 0.5。");
            RemoteGemUseCooldown = BindL(config, "残魂", "封印之力-客机判定冷却", 1f,
                "【封印之力】客机启发式判定命中后的冷却（秒）：同一玩家的**同一件**宝石在此冷却内不重复结算，\n避免「石化持续增加」型宝石被反复触发。冷却按「玩家 + 宝石」分别计时，换用另一件宝石不受影响。默认 1。");

            // ---- 童军宝石（同时绕过潘多拉免疫）----
            HealingPetrify = BindL(config, "残魂", "毅力-石化", 0.10f, "【童军的毅力 Amulet_Healing】每次使用后立即降低的石化（0.10 = 10 点）。默认 0.10。");
            HealingHunger  = BindL(config, "残魂", "毅力-饥饿", 0.10f, "【童军的毅力】每次使用后立即降低的饥饿（0.10 = 10 点）。默认 0.10。");
            HealingFirstCurse = BindL(config, "残魂", "毅力-首拾诅咒", 0.05f, "【童军的毅力】本局第一次拾取时降低的诅咒（0.05 = 5 点）。默认 0.05。");
            SuperJumpPetrify = BindL(config, "残魂", "进取-石化", 0.05f, "【童军的进取 Amulet_SuperJump】每次使用后立即降低的石化（0.05 = 5 点）。默认 0.05。");
            SuperJumpHunger  = BindL(config, "残魂", "进取-饥饿", 0.05f, "【童军的进取】每次使用后立即降低的饥饿（0.05 = 5 点）。默认 0.05。");
            SuperJumpExtraStamina = BindL(config, "残魂", "进取-额外体力", 0.05f, "【童军的进取】每次使用后立即增加的额外体力（0.05 = 5 点）。默认 0.05。设为 0 关闭。");
            SuperJumpFirstCurse = BindL(config, "残魂", "进取-首拾诅咒", 0.05f, "【童军的进取】本局第一次拾取时降低的诅咒（0.05 = 5 点）。默认 0.05。");
            ClonePetrify = BindL(config, "残魂", "盛情-石化", 0.20f, "【童军的盛情 Amulet_Clone】每次「使用且成功复制了物品」后立即降低的石化（0.20 = 20 点）。默认 0.20。");
            CloneHunger  = BindL(config, "残魂", "盛情-饥饿", 0.10f, "【童军的盛情】每次「使用且成功复制了物品」后立即降低的饥饿（0.10 = 10 点）。默认 0.10。");
            CloneExtraStamina = BindL(config, "残魂", "盛情-额外体力", 0.20f, "【童军的盛情】每次「使用且成功复制了物品」后立即增加的额外体力（0.20 = 20 点）。默认 0.20。设为 0 关闭。");
            CloneFirstCurse = BindL(config, "残魂", "盛情-首拾诅咒", 0.05f, "【童军的盛情】本局第一次拾取时降低的诅咒（0.05 = 5 点）。默认 0.05。");
            AmbitionPetrify = BindL(config, "残魂", "野心-石化", 0.25f, "【童军的野心 Amulet_InfiniteStamina】每次使用后立即降低的石化（0.25 = 25 点）。默认 0.25。");
            AmbitionHunger  = BindL(config, "残魂", "野心-饥饿", 0.10f, "【童军的野心】每次使用后立即降低的饥饿（0.10 = 10 点）。默认 0.10。");
            AmbitionExtraStamina = BindL(config, "残魂", "野心-额外体力", 0.25f, "【童军的野心】每次使用后立即增加的额外体力（0.25 = 25 点）。默认 0.25。");
            AmbitionFirstCurse = BindL(config, "残魂", "野心-首拾诅咒", 0.05f, "【童军的野心】本局第一次拾取时降低的诅咒（0.05 = 5 点）。默认 0.05。");
            // Example with the defaults: picking up each of the four gems once lowers curse by 4 ×
            // 0.05 = 0.20. PowerCurse then adds 0.05 more, for 0.25 in total, which exceeds the
            // 0.15 InitCurse.
            PowerCurse = BindL(config, "残魂", "童军力量-诅咒", 0.05f, "【童军的力量】四种童军宝石道具都拾取过后，额外降低的诅咒（0.05 = 5 点），\n并清除「诅咒以外」的所有负面状态（包括石化）。默认 0.05。");

            // ---- 零号守则（守护别人的联动：毅力助人 / 昏迷保护 / 死亡损伤 / 附近玩家）----
            // 注意 ① 只有【毅力】一种物品；② 三种情形：自用=封印之力，给【未昏迷】其他人=无效果，给【昏迷】玩家=本项。
            RuleZeroHealAssist = BindL(config, "残魂", "零号守则-毅力助人", true,
                "【零号守则】**把童军的毅力喂给「昏迷（倒地未死亡）」的其他玩家**时：\n" +
                "本次使用给自身追加的石化**等量清除**（净变化为 0），且该次使用不计入【众魂阻挠】的次数累计。\n" +
                "注意区分三种情形（只有毅力分情形）：自用 = 封印之力（−10 石化 / −10 饥饿）；\n" +
                "喂给未昏迷的其他玩家 = 无任何职业效果（原版涨多少石化就是多少，仍计入次数）；喂给昏迷玩家 = 本项。默认 true。");
            // This stamina is added on top of the petrification offset. With the defaults, feeding
            // a downed player cancels that use's added petrification and grants 0.3, or 30 points,
            // of stamina.
            RuleZeroHealAssistExtraStamina = BindL(config, "残魂", "零号守则-额外体力", 0.3f, "【零号守则】把毅力喂给「昏迷（倒地未死亡）」玩家时，除了等量清除本次追加的石化，\n还为自己增加的额外体力（0.30 = 30 点）。默认 0.30。设为 0 关闭。");
            RuleZeroInvincibleItem = BindL(config, "残魂", "零号守则-无敌物品", "FortifiedMilk", "【零号守则】有人进入昏迷时为自己施加的无敌效果物品（默认奶白金 FortifiedMilk）。\n留空则不施加无敌效果（仅传送）。");
            // With a 10 s cooldown, two players going down within 10 s of each other trigger only
            // one round of invincibility and teleport.
            RuleZeroTeleportCooldown = BindL(config, "残魂", "零号守则-传送冷却", 10f, "【零号守则】「昏迷 → 无敌 + 传送到昏迷者处」的触发冷却（秒）。默认 10。设为 0 关闭冷却。");
            // Injury stacks once per death, so three deaths add 3 × 0.1 = 0.3.
            RuleZeroDeathInjury = BindL(config, "残魂", "零号守则-死亡损伤", 0.1f, "【零号守则】每有 1 名玩家死亡时，自身增加的损伤（0.10 = 10 点）。默认 0.10。");
            // When this interval is 0, the nearby check is off, and RuleZeroNearbyRadius and
            // RuleZeroNearbyStamina have no effect.
            RuleZeroNearbyInterval = BindL(config, "残魂", "零号守则-附近玩家-间隔", 30f, "【零号守则】每隔多少秒检测一次自身周围「半径」内的人数（秒）。默认 30。设为 0 关闭。");
            RuleZeroNearbyRadius = BindL(config, "残魂", "零号守则-附近玩家-半径", 30f, "【零号守则】上述检测的半径（米）。默认 30。");
            RuleZeroNearbyStamina = BindL(config, "残魂", "零号守则-附近玩家-额外体力", 0.05f, "【零号守则】检测半径内**每有一名玩家**（**不包括自己**）为自身增加的额外体力（0.05 = 5 点）。默认 0.05。\n例：半径内有 4 人 → 一次 +0.20（20 点）。");

            // ---- 封印解放（仅天底）----
            SealReleaseEnabled = BindL(config, "残魂", "封印解放-启用", true,
                "【封印解放】是否启用：在天底解放童军领队的灵魂后，清除在场所有玩家的全部负面状态\n（含诅咒与石化）并增加额外体力。默认 true。");
            // A value of 1 is the full normalized scale, 100 points, and it is given to every
            // player present.
            SealReleaseExtraStamina = BindL(config, "残魂", "封印解放-额外体力", 1f, "【封印解放】解放时给予在场每名玩家的额外体力（1 = 100 点）。默认 1。");
        }

        // ---- 基础 ----
        public ConfigEntry<bool> Enabled { get; private set; } // 是否启用本职业
        /// <summary>
        /// These four basic entries are bound first in Initialize, and the role checks read them
        /// before any effect setting.
        /// </summary>
        public ConfigEntry<int> MaxPlayers { get; private set; } // 本例最大人数（0 = 不限制）
        public ConfigEntry<int> MinPlayers { get; private set; } // 本例最小人数
        public ConfigEntry<int> Weight { get; private set; } // 抽取权重

        // ---- 受诅残魂 ----
        public ConfigEntry<float> InitCurse { get; private set; } // 开局初始诅咒（0.15 = 15 点；0 = 关闭）
        public ConfigEntry<bool> CurseProtectEnabled { get; private set; } // 启用诅咒保护
        public ConfigEntry<float> CurseCheckInterval { get; private set; } // 诅咒检测周期（秒）
        public ConfigEntry<bool> PandoraImmune { get; private set; } // 免疫潘多拉之子的【潘多拉】效果
        public ConfigEntry<bool> BeachOnly { get; private set; } // 仅第一关海滩可成为（中途加入/转职也受限）

        // ---- 众魂阻挠 ----
        public ConfigEntry<float> CursePerLevel { get; private set; } // 每进一关的诅咒增量（0.05 = 5 点）
        public ConfigEntry<int> GemUsesPerScoutmaster { get; private set; } // 每 N 次童军宝石道具生成 1 名童军领队
        public ConfigEntry<float> ScoutmasterSpawnDistance { get; private set; } // 童军领队生成距离（米，在自身该距离之外）
        public ConfigEntry<float> ScoutmasterChaseTime { get; private set; } // 童军领队追击操控时间（秒）

        // ---- 封印之力 ----
        public ConfigEntry<bool> SealEnabled { get; private set; } // 启用物品限制
        public ConfigEntry<string> SpecialItems { get; private set; } // 特殊物品白名单（预制体名，逗号分隔）
        /// <summary>
        /// Stored in points, not normalized units. A value of 0 or below closes the client path, so
        /// gem use on clients then goes unnoticed.
        /// </summary>
        public ConfigEntry<float> RemoteGemPetrifyThreshold { get; private set; } // 客机「使用宝石」判定：石化增量阈值（点，0 = 关闭该通道）
        public ConfigEntry<float> RemoteGemCheckInterval { get; private set; }    // 客机「使用宝石」判定：轮询间隔（秒）
        public ConfigEntry<float> RemoteGemUseCooldown { get; private set; }      // 客机「使用宝石」判定：每件宝石每次使用的冷却（秒）

        // ---- 童军宝石（同时绕过潘多拉免疫）----
        public ConfigEntry<float> HealingPetrify { get; private set; } // 毅力 每次 石化（0.10 = 10 点）
        public ConfigEntry<float> HealingHunger { get; private set; } // 毅力 每次 饥饿
        public ConfigEntry<float> HealingFirstCurse { get; private set; } // 毅力 首拾 诅咒
        public ConfigEntry<float> SuperJumpPetrify { get; private set; } // 进取 每次 石化（0.05 = 5 点）
        public ConfigEntry<float> SuperJumpHunger { get; private set; } // 进取 每次 饥饿
        public ConfigEntry<float> SuperJumpExtraStamina { get; private set; } // 进取 每次 额外体力（0 = 关闭）
        public ConfigEntry<float> SuperJumpFirstCurse { get; private set; } // 进取 首拾 诅咒
        public ConfigEntry<float> ClonePetrify { get; private set; } // 盛情 每次成功复制 石化（0.20 = 20 点）
        public ConfigEntry<float> CloneHunger { get; private set; } // 盛情 每次成功复制 饥饿
        public ConfigEntry<float> CloneExtraStamina { get; private set; } // 盛情 每次成功复制 额外体力（0 = 关闭）
        public ConfigEntry<float> CloneFirstCurse { get; private set; } // 盛情 首拾 诅咒
        public ConfigEntry<float> AmbitionPetrify { get; private set; } // 野心 每次 石化（0.25 = 25 点）
        public ConfigEntry<float> AmbitionHunger { get; private set; } // 野心 每次 饥饿
        public ConfigEntry<float> AmbitionExtraStamina { get; private set; } // 野心 每次 额外体力
        public ConfigEntry<float> AmbitionFirstCurse { get; private set; } // 野心 首拾 诅咒
        public ConfigEntry<float> PowerCurse { get; private set; } // 童军力量 降低诅咒 + 清除其他负面状态

        // ---- 零号守则 ----
        public ConfigEntry<bool> RuleZeroHealAssist { get; private set; }              // 毅力给昏迷玩家：石化等量清除 + 不计入计数
        public ConfigEntry<float> RuleZeroHealAssistExtraStamina { get; private set; } // 除清石化外的额外体力（0.30 = 30 点）
        public ConfigEntry<string> RuleZeroInvincibleItem { get; private set; }       // 昏迷时施加的无敌物品（留空 = 不施加）
        public ConfigEntry<float> RuleZeroTeleportCooldown { get; private set; }      // 昏迷传送的冷却（秒）
        public ConfigEntry<float> RuleZeroDeathInjury { get; private set; }          // 每有 1 人死亡自身增加的损伤（0.10 = 10 点）
        public ConfigEntry<float> RuleZeroNearbyInterval { get; private set; }       // 附近玩家检测周期（秒）
        public ConfigEntry<float> RuleZeroNearbyRadius { get; private set; }         // 附近玩家检测半径（米）
        public ConfigEntry<float> RuleZeroNearbyStamina { get; private set; }        // per 附近玩家增加的额外体力（0.05 = 5 点）

        // ---- 封印解放 ----
        public ConfigEntry<bool> SealReleaseEnabled { get; private set; } // 启用封印解放
        public ConfigEntry<float> SealReleaseExtraStamina { get; private set; } // 解放时给予在场每人的额外体力（1 = 100 点）
    }

    // ============================================================
    // 区
    // ============================================================
    public partial class QuConfig
    {
        // ---- 开关 ----
        public ConfigEntry<bool> Enabled { get; private set; }
        /// <summary>
        /// These entries have private setters, so they stay null until code inside QuConfig assigns
        /// them. Reading Value before that throws a NullReferenceException.
        /// </summary>
        public ConfigEntry<int> MaxPlayers { get; private set; }
        public ConfigEntry<int> MinPlayers { get; private set; }
        public ConfigEntry<int> Weight { get; private set; }

        // ---- 攀爬 ----
        public ConfigEntry<bool> ClimbEnabled { get; private set; }
        /// <summary>
        /// ClimbInterval is a float entry paired with the ClimbEnabled switch, so callers read its
        /// Value as a float.
        /// </summary>
        public ConfigEntry<float> ClimbInterval { get; private set; }
        public ConfigEntry<bool> ClimbIgnoreAids { get; private set; }

        // ---- 死亡生成虫儿 ----
        public ConfigEntry<bool> DeathWormEnabled { get; private set; }

        // ---- 分解 ----
        public ConfigEntry<bool> DecomposerEnabled { get; private set; }
        public ConfigEntry<float> DecomposerHunger { get; private set; }
        public ConfigEntry<string> DecomposerItems { get; private set; }

        // ---- 区块链 ----
        public ConfigEntry<bool> BlockchainEnabled { get; private set; }
        /// <summary>
        /// This group mixes bool switches with float amounts, a float radius and a float threshold.
        /// Each caller must read Value with the type declared here.
        /// </summary>
        public ConfigEntry<float> BlockchainInterval { get; private set; }
        public ConfigEntry<float> BlockchainSelfSporeClear { get; private set; }
        public ConfigEntry<float> BlockchainAllySpore { get; private set; }
        public ConfigEntry<float> BlockchainRadius { get; private set; }
        public ConfigEntry<float> BlockchainFeedSpore { get; private set; }
        public ConfigEntry<bool> BlockchainConvertEnabled { get; private set; }
        public ConfigEntry<float> BlockchainConvertThreshold { get; private set; }
        public ConfigEntry<bool> BlockchainRewardWorm { get; private set; }

        // ---- 好多区 ----
        public ConfigEntry<bool> ManyQuEnabled { get; private set; }
        /// <summary>
        /// ManyQuTriggerCount is the only int entry in its group; the interval, hunger, stamina and
        /// radius entries are floats.
        /// </summary>
        public ConfigEntry<int> ManyQuTriggerCount { get; private set; }
        public ConfigEntry<float> ManyQuInterval { get; private set; }
        public ConfigEntry<float> ManyQuHunger { get; private set; }
        public ConfigEntry<float> ManyQuStamina { get; private set; }
        public ConfigEntry<float> ManyQuQuRadius { get; private set; }
    }
}
