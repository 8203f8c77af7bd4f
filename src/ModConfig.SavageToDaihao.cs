/*
 * Declares the BepInEx configuration entries for five roles, each as a nested class under the
 * static ModConfig. A class's Initialize takes a ConfigFile and fills its properties through
 * BindL, passing the role's section name, a key, a default value and a description. The type of
 * each default (bool, int, float or string) sets the entry's generic type. Setters are private, so
 * each property stays null until Initialize has run on that instance, and reading .Value earlier
 * throws. SavageConfig and DaihaoConfig are partial; no code in this file assigns the DaihaoConfig
 * entries.
 */
using System;
using BepInEx;
using BepInEx.Configuration;
using ExitGames.Client.Photon;
using HarmonyLib;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using TMPro;
using Random = UnityEngine.Random;

// ====================================================================
// 配置系统
// ====================================================================
namespace RollOfTheScout
{
    public static partial class ModConfig
    {
        // ================================================================
        // 野人（Savage）
        // ================================================================
        public partial class SavageConfig
        {
            /// <summary>
            /// Binds every Savage entry under the single section "野人". Keys are matched by section
            /// and key, so if one call's section string changes, that entry moves to a new section
            /// and loses the value users saved under the old one.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "野人", "启用职业", true, 
                    "是否启用野人职业。");

                // A maximum of 0 is described as "no limit", so code that reads this must treat 0
                // as unbounded rather than as a cap of zero.
                MaxPlayers = BindL(config, "野人", "最大人数", 1, 
                    "野人最多分配给几名玩家。设为 0 表示不限制。");

                // Minimum defaults to 0, so by default this role is never filled ahead of others.
                MinPlayers = BindL(config, "野人", "最小人数", 0, 
                    "野人最少分配给几名玩家。人数不足时会优先补齐该职业。");

                Weight = BindL(config, "野人", "抽取权重", 10, 
                    "随机分配时野人被抽中的权重。");

                // Interval in seconds between cleanses, defaulting to 5. The two amounts below are
                // applied on this cadence.
                CleanseIntervalSeconds = BindL(config, "野人", "自然韧性-触发间隔", 5.0f,
                    "自然韧性：每隔多少秒为野人清除一次中毒与孢子（秒）。默认 5。");

                // Amounts use a scale where 1.0 is 100 points, so 0.025 is 2.5 points. The
                // description calls that the smallest effective step, and 0 turns the poison part
                // off.
                CleansePoison = BindL(config, "野人", "自然韧性-中毒量", 0.025f,
                    "自然韧性：每次清除的中毒值（0.025 = 2.5 点，为引擎最小有效步长）。设为 0 关闭。");

                CleanseSpores = BindL(config, "野人", "自然韧性-孢子量", 0.025f,
                    "自然韧性：每次清除的孢子值（0.025 = 2.5 点）。设为 0 关闭。");



                // Default 0.05 adds 5 points of injury per qualifying meal. The description ties
                // the trigger to the PackagedFood tag or CookedAmount ≥ 1.
                EatDamage = BindL(config, "野人", "野性未泯-损伤", 0.05f,
                    "野性未泯：野人食用「包装食物」或「烤过的食物」时增加的损伤（0.05 = 5 点）。\n判定依据游戏物品标签：包装食物 = PackagedFood；烤过的食物 = CookedAmount ≥ 1。\n自然食物（浆果、蘑菇、生的食材等）在不烤熟时不触发；设为 0 关闭该效果。\n（诡异菇、能量饮料、奶白金、大棒棒糖除外）");

                // When false, the description limits cooked triggers to items tagged
                // GourmandRequirement, so cooked berries and mushrooms stop costing health.
                CookedNaturalFoodTriggers = BindL(config, "野人", "野性未泯-烤熟自然食物触发", true,
                    "野性未泯：自然食物（浆果、蘑菇等）被烤熟后是否也触发扣血。\n开启（默认）：只要物品被烤过（CookedAmount ≥ 1）就触发，符合「烤过的食物」的原意。\n关闭：仅原版「美食家」类食物（带 GourmandRequirement 标签）烤熟后才触发，自然食物烤熟不触发（旧行为）。");

                // Stored as one comma-separated string of prefab names rather than a list, so the
                // reader has to split it. The description treats an empty string as no blacklist.
                EatBlacklist = BindL(config, "野人", "野性未泯-黑名单", "Mushroom Glow,Energy Drink,FortifiedMilk,Lollipop",
                    "野性未泯：食用这些物品时**不触发**扣血（预制体名，英文逗号分隔）。\n默认：诡异菇 Mushroom Glow、能量饮料 Energy Drink、奶白金 FortifiedMilk、大棒棒糖 Lollipop。\n留空表示不设黑名单（此时仅「自然食物」等标签判定生效）。");

                // Default 60 seconds, so with a count of 1 the Savage receives one banana per
                // minute.
                BananaIntervalSeconds = BindL(config, "野人", "不拿拿-触发间隔", 60.0f,
                    "不拿拿：每隔多少秒为野人发放一次粉香蕉（秒）。默认 60。");

                // The description says a wrong or empty prefab name hands out nothing.
                BananaItem = BindL(config, "野人", "不拿拿-物品", "Berrynana Pink",
                    "不拿拿：发放的物品预制体名。默认 Berrynana Pink = 粉香蕉。填错或留空则不发。");

                // A count of 0 turns the handout off. The description says items go to empty
                // inventory slots first, or spawn at the player's feet when the inventory is full.
                BananaCount = BindL(config, "野人", "不拿拿-数量", 1,
                    "不拿拿：每次发放的数量。优先放入物品栏空位；物品栏已满时在脚下生成。设为 0 关闭。");

                // Any picked-up item named in the source list below is described as being replaced
                // by this prefab.
                PickupTargetItem = BindL(config, "野人", "知识污染-目标物品", "FireWood",
                    "知识污染：命中的来源物品会被直接替换成该物品（填预制体名）。默认 FireWood = 木棍。");

                // A comma-separated prefab list, with five names by default. Adding a name here
                // makes that item subject to replacement too.
                PickupSourceItems = BindL(config, "野人", "知识污染-来源物品", "ClimbingSpike,RopeShooter,ChainShooter,RescueHook,AntiZooka",
                    "知识污染：会被替换成「目标物品」的来源物品预制体名，英文逗号分隔。\n默认：岩钉 ClimbingSpike、绳索炮 RopeShooter、锁链发射器 ChainShooter、救援抓钩 RescueHook、反重力炮 AntiZooka。");
            }

            /// <summary>
            /// Declared here rather than in another part of the partial class; filled by Initialize
            /// above.
            /// </summary>
            public ConfigEntry<string> BananaItem { get; private set; }

            public ConfigEntry<int> BananaCount { get; private set; }

            public ConfigEntry<string> PickupTargetItem { get; private set; }

            public ConfigEntry<string> PickupSourceItems { get; private set; }
        }

        // ================================================================
        // 童军（Scout）
        // 开局行李 + 集体纯惩罚 / 有收益
        // ================================================================
        public class ScoutConfig
        {
            /// <summary>
            /// Binds the Scout entries under the section "童军". Grouped in three blocks: role
            /// basics, the starting luggage, and the three-tier proximity effect.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "童军", "启用职业", true,
                    "是否启用童军职业。默认 true。\n童军【行李】开局自带「滑稽背包（内含 2 个随机物品）」，单人时【集体】为纯惩罚、附近有其他玩家或童军/领袖时才转为收益。");

                // Default 4, higher than the 1 the other roles use. The description notes that the
                // second and third tiers need other players nearby.
                MaxPlayers = BindL(config, "童军", "最大人数", 4,
                    "童军最多分配给几名玩家。设为 0 表示不限制。默认 4。\n注意：第 2/3 档增益需要半径内有其他玩家、或其他童军/领袖。");

                MinPlayers = BindL(config, "童军", "最小人数", 0,
                    "童军最少分配给几名玩家。人数不足时会优先补齐该职业。默认 0（不强制）。");

                Weight = BindL(config, "童军", "抽取权重", 5,
                    "随机分配时童军被抽中的权重。");

                // ---- 行李 ----
                LuggageEnabled = BindL(config, "童军", "行李-启用", true,
                    "【行李】是否启用。默认 true。");

                // The description says an unknown or empty name falls back to the standard
                // Backpack.
                LuggageBackpack = BindL(config, "童军", "行李-背包", "Fannypack",
                    "【行李】开局为童军直接装备的背包预制体名。默认 Fannypack = 滑稽背包。\n填错或留空则退化为默认的 Backpack。");

                // The number of distinct items drawn from the pool, default 2. A value of 0 gives
                // an empty backpack.
                LuggageItemCount = BindL(config, "童军", "行李-物品数", 2,
                    "【行李】背包内放入的随机物品个数（**不重复**）。默认 2。设 0 则只给空背包。");

                // The pool is a single comma-separated string. Its description counts 33 entries
                // and notes that two of the names are unconfirmed and will be reported in the log
                // if not found.
                LuggageItemPool = BindL(config, "童军", "行李-物品池",
                    "ScoutCookies,Lollipop,Airplane Food,Glizzy,Marshmallow,TrailMix,Granola Bar,Winterberry Yellow,Apple Berry Red,Berrynana Yellow,NestEgg_Raven,Energy Drink,Sports Drink,RopeSpool,FortifiedMilk,Bandages,FirstAidKit,Balloon,BalloonBunch,Glider,Parachute,Parasol,Flare,Lantern,Pirate Compass,Binoculars,Basketball,Compass,Frisbee,Torch,Stone,Passport,BingBong",
                    "【行李】背包内随机物品的候选池（预制体名，英文逗号分隔，共 33 项）。\n" +
                    "对应：童军饼干 ScoutCookies / 大棒棒糖 Lollipop / 飞机餐 Airplane Food / 热狗肠 Glizzy / 棉花糖 Marshmallow / 混合坚果 TrailMix / 燕麦棒 Granola Bar / 黄雪莓 Winterberry Yellow / 红脆莓 Apple Berry Red / 黄莓蕉 Berrynana Yellow / 小小蛋 NestEgg_Raven / 能量饮料 Energy Drink / 运动饮料 Sports Drink / 绳索 RopeSpool / 奶白金 FortifiedMilk / 绷带 Bandages / 急救箱 FirstAidKit / 气球 Balloon / 一束气球 BalloonBunch / 滑翔伞 Glider / 自动降落伞 Parachute / 太阳伞 Parasol / 照明棒 Flare / 提灯 Lantern / 海盗罗盘 Pirate Compass / 望远镜 Binoculars / 篮球 Basketball / 罗盘 Compass / 飞盘 Frisbee / 火炬 Torch / 石头 Stone / 护照 Passport / 宾邦 BingBong。\n" +
                    "⚠ 「滑翔伞 / 照明棒」两项的预制体名未能从现有反编译资料确证，暂用 Glider / Flare；\n若实测发不出来（日志会提示该名字未找到物品），请把这两项换成真实预制体名。");

                // ---- 集体 ----
                GroupRadius = BindL(config, "童军", "集体-半径", 15.0f,
                    "【集体】判定「附近有其他玩家 / 童军或领袖」的半径（米）。默认 15。");

                // 独自档（无任何其他玩家）
                SoloIntervalSeconds = BindL(config, "童军", "集体-独自间隔", 20.0f,
                    "【集体·独自】半径内**没有其他玩家**时，每隔多少秒为童军叠加一次损伤与饥饿（秒）。默认 20。");

                // Solo tier: with the defaults, injury and hunger each rise by 0.025 every 20
                // seconds, which is 7.5 points per minute each.
                SoloInjury = BindL(config, "童军", "集体-独自损伤", 0.025f,
                    "【集体·独自】每次叠加的损伤（0.025 = 2.5 点）。设为 0 关闭该项。");

                SoloHunger = BindL(config, "童军", "集体-独自饥饿", 0.025f,
                    "【集体·独自】每次叠加的饥饿（0.025 = 2.5 点）。设为 0 关闭该项。");

                // 附近有其他玩家（但没有童军/领袖）
                PeerInjuryIntervalSeconds = BindL(config, "童军", "集体-同伴损伤间隔", 20.0f,
                    "【集体·同伴】半径内有其他玩家（但**没有**童军或领袖）时，每隔多少秒减少一次损伤（秒）。默认 20。");

                // Peer tier (other players nearby, no Scout or leader): injury drops by 0.025
                // every 20 seconds, so 7.5 points per minute.
                PeerInjuryReduce = BindL(config, "童军", "集体-同伴减损伤", 0.025f,
                    "【集体·同伴】每次减少的损伤（0.025 = 2.5 点）。设为 0 关闭该项。");

                PeerHungerIntervalSeconds = BindL(config, "童军", "集体-同伴饥饿间隔", 50.0f,
                    "【集体·同伴】每隔多少秒减少一次饥饿（秒）。默认 50。");

                // Peer hunger runs on its own 50-second interval, so with the default 0.025 that
                // is 3 points per minute.
                PeerHungerReduce = BindL(config, "童军", "集体-同伴减饥饿", 0.025f,
                    "【集体·同伴】每次减少的饥饿（0.025 = 2.5 点）。设为 0 关闭该项。");

                // 附近有童军/领袖
                AllyInjuryIntervalSeconds = BindL(config, "童军", "集体-童军损伤间隔", 15.0f,
                    "【集体·童军/领袖】半径内有其他童军或领袖时，每隔多少秒减少一次损伤（秒）。默认 15。");

                // Ally tier (another Scout or leader within GroupRadius): a shorter 15-second
                // interval gives 0.025 × 4 = 0.1, or 10 points of injury removed per minute.
                AllyInjuryReduce = BindL(config, "童军", "集体-童军减损伤", 0.025f,
                    "【集体·童军/领袖】每次减少的损伤（0.025 = 2.5 点）。设为 0 关闭该项。");

                AllyHungerIntervalSeconds = BindL(config, "童军", "集体-童军饥饿间隔", 30.0f,
                    "【集体·童军/领袖】每隔多少秒减少一次饥饿（秒）。默认 30。");

                // Ally hunger: 0.025 every 30 seconds is 5 points per minute. Each tier's injury
                // and hunger timers are configured independently.
                AllyHungerReduce = BindL(config, "童军", "集体-童军减饥饿", 0.025f,
                    "【集体·童军/领袖】每次减少的饥饿（0.025 = 2.5 点）。设为 0 关闭该项。");
            }

            /// <summary>
            /// The four role-selection entries shared in shape by every role class: enable flag,
            /// max (0 = unlimited), min, and draw weight.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }

            // ---- 行李 ----
            public ConfigEntry<bool> LuggageEnabled { get; private set; }

            public ConfigEntry<string> LuggageBackpack { get; private set; }

            public ConfigEntry<int> LuggageItemCount { get; private set; }

            public ConfigEntry<string> LuggageItemPool { get; private set; }

            // ---- 集体 ----
            public ConfigEntry<float> GroupRadius { get; private set; }

            /// <summary>
            /// Read as seconds; the solo injury and hunger amounts share this one interval.
            /// </summary>
            public ConfigEntry<float> SoloIntervalSeconds { get; private set; }

            public ConfigEntry<float> SoloInjury { get; private set; }

            public ConfigEntry<float> SoloHunger { get; private set; }

            public ConfigEntry<float> PeerInjuryIntervalSeconds { get; private set; }

            public ConfigEntry<float> PeerInjuryReduce { get; private set; }

            public ConfigEntry<float> PeerHungerIntervalSeconds { get; private set; }

            public ConfigEntry<float> PeerHungerReduce { get; private set; }

            public ConfigEntry<float> AllyInjuryIntervalSeconds { get; private set; }

            public ConfigEntry<float> AllyInjuryReduce { get; private set; }

            public ConfigEntry<float> AllyHungerIntervalSeconds { get; private set; }

            public ConfigEntry<float> AllyHungerReduce { get; private set; }
        }

        // ================================================================
        // 旗手（StandardBearer）
        // ================================================================
        public class StandardBearerConfig
        {
            /// <summary>
            /// Binds the StandardBearer entries under the section "旗手". Most entries tune what
            /// happens when a flag is planted.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "旗手", "启用职业", true,
                    "是否启用旗手职业。");

                MaxPlayers = BindL(config, "旗手", "最大人数", 1,
                    "旗手最多分配给几名玩家。设为 0 表示不限制。");

                MinPlayers = BindL(config, "旗手", "最小人数", 0,
                    "旗手最少分配给几名玩家。人数不足时会优先补齐该职业。");

                Weight = BindL(config, "旗手", "抽取权重", 10,
                    "随机分配时旗手被抽中的权重。");

                // Flags granted per new level, default 1. A value of 0 turns this off.
                FlagCount = BindL(config, "旗手", "执旗-每层旗标数", 1,
                    "执旗：每次进入新关卡获得的检查点旗标 Flag_Plantable_Checkpoint 数量。\n优先放入该玩家 3 个物品栏的空位；物品栏已满时在该玩家脚下生成，落地后可拾取。设为 0 关闭。");

                // Delay in seconds between planting and the random effects, default 3.
                EffectDelaySeconds = BindL(config, "旗手", "执旗-触发延迟", 3.0f,
                    "执旗：插旗后延迟多少秒才施加效果（秒）。默认 3。");

                // The description says min and max are forced into the 1..3 range when 0, so a 0
                // here does not disable the effects.
                EffectCountMin = BindL(config, "旗手", "执旗-效果数量下限", 1,
                    "执旗：每次插旗，每名存活玩家至少获得的随机效果数量（1~3）。默认 1。");

                EffectCountMax = BindL(config, "旗手", "执旗-效果数量上限", 3,
                    "执旗：每次插旗，每名存活玩家至多获得的随机效果数量（1~3）。默认 3。\n三种效果（无限体力 / 加速 / 无敌）可同时叠加。下限或上限为 0 时会被强制夹到 1~3 区间。");

                // Relative weights for the three random effects. Setting one to 0 removes that
                // effect from the draw, and defaults of 1, 1, 1 weigh them evenly.
                StaminaWeight = BindL(config, "旗手", "执旗-无限体力权重", 1,
                    "执旗：随机效果「无限体力（大棒棒糖 Lollipop）」的权重。设为 0 表示该效果不参与抽取。\n注意：大棒棒糖的无限体力结束后会通过原版 Affliction_AdjustDrowsyOverTime「持续」叠加困倦（实测约 32.5 点），该困倦在客户端会因「持续叠加不断刷新 LastAddedStatus」而无法自然消退，\n故由主机在本效果结束后代为清除（见「执旗-无限体力-清除困倦」）。");

                SprintWeight = BindL(config, "旗手", "执旗-加速权重", 1,
                    "执旗：随机效果「加速（能量饮料）」的权重。设为 0 表示该效果不参与抽取。");

                InvincibleWeight = BindL(config, "旗手", "执旗-无敌权重", 1,
                    "执旗：随机效果「无敌（奶白金）」的权重。设为 0 表示该效果不参与抽取。");

                // 0.25 clears 25 points of drowsiness after the energy-drink sprint ends. A value
                // of 0 disables the clearing.
                SprintDrowsyClearAmount = BindL(config, "旗手", "执旗-加速-清除困倦", 0.25f,
                    "执旗：能量饮料的加速效果结束、玩家被附加困倦后，主机下发抵消的困倦量（0.25 = 25 点）。\n与先驱「高代谢-加速后清除困倦」同理：加速时长由能量饮料自身决定（约 10 秒），主机无法改写。\n设为 0 关闭清除。");

                // Default 0.35 (35 points) is set above the observed 32.5 points so the lingering
                // drowsiness is fully removed. The description times the clear to the
                // DrowsyOverTime affliction disappearing.
                StaminaDrowsyClearAmount = BindL(config, "旗手", "执旗-无限体力-清除困倦", 0.35f,
                    "执旗：大棒棒糖的无限体力结束、且其后续「持续叠加困倦」的 affliction 也结束后，主机下发抵消的困倦量（0.35 = 35 点，覆盖实测的约 32.5 点）。\n原理：该「持续叠加」在客户端每帧调整困倦并刷新 LastAddedStatus(Drowsy)，使困倦永远不满足自然消退条件（表现为「困倦值保持不变」）；且它是在无限体力结束之后才开始叠加的，故必须在它结束后再清除。\n主机通过观察该 affliction（DrowsyOverTime）由「有」变「无」来确定清除时机。设为 0 关闭清除。");

                // Radius in metres for the immediate cleanse on planting. A value of 0 turns it
                // off; curse and petrification are described as excluded.
                CleanseRadius = BindL(config, "旗手", "执旗-净化半径", 15.0f,
                    "执旗：插旗时「立即」清除半径内所有玩家负面状态的半径（米）。默认 15。\n清除的负面状态为「损伤 / 饥饿 / 寒冷 / 中毒 / 困倦 / 过热 / 孢子 / 蛛网 / 捕蝇草」，\n**不包括诅咒与石化**。设为 0 关闭净化。\n（螃蟹 / 负重 / 荆棘 / 箭 与原版一致地不可清除，属游戏原版「不可治愈」判定。）");

                CleanseIncludeSelf = BindL(config, "旗手", "执旗-净化含自身", true,
                    "执旗：净化是否也作用于插旗者自己。默认 true（含自身）。");

                // 0.20 adds 20 points of petrification to the bearer only. Since the cleanse
                // excludes petrification, this cost survives the same cleanse.
                CleanseSelfPetrify = BindL(config, "旗手", "执旗-插旗石化", 0.20f,
                    "执旗：插旗净化时，为旗手「自身」额外施加的石化值（0.20 = 20 点）。默认 0.20。\n该石化是净化效果的代价，不会被同一轮净化清除（净化本就排除诅咒与石化）。设为 0 关闭。");
            }

            /// <summary>
            /// Property order here is independent of binding order in Initialize; only the section
            /// and key passed to BindL identify an entry.
            /// </summary>
            public ConfigEntry<int> FlagCount { get; private set; }

            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }

            // 执旗 —— 插旗
            public ConfigEntry<float> EffectDelaySeconds { get; private set; }

            // 随机效果数量区间
            public ConfigEntry<int> EffectCountMin { get; private set; }

            /// <summary>
            /// Paired with EffectCountMin; the description gives both a 1..3 range.
            /// </summary>
            public ConfigEntry<int> EffectCountMax { get; private set; }

            // 三种效果的权重（加速 / 无敌 / 无限体力）
            public ConfigEntry<int> StaminaWeight { get; private set; }

            public ConfigEntry<int> SprintWeight { get; private set; }

            public ConfigEntry<int> InvincibleWeight { get; private set; }

            // ---- 加速后清除困倦 ----
            public ConfigEntry<float> SprintDrowsyClearAmount { get; private set; }

            // ---- 无限体力后清除困倦（由主机清除）----
            public ConfigEntry<float> StaminaDrowsyClearAmount { get; private set; }

            // ---- 净化（插旗立即清除周边负面状态 + 自身石化）----
            public ConfigEntry<float> CleanseRadius { get; private set; }

            /// <summary>
            /// When true (the default), the cleanse also covers the player who planted the flag.
            /// </summary>
            public ConfigEntry<bool> CleanseIncludeSelf { get; private set; }

            public ConfigEntry<float> CleanseSelfPetrify { get; private set; }
        }

        // ================================================================
        // 舞王（Dancer）
        // ================================================================
        public class DancerConfig
        {
            /// <summary>
            /// Binds the Dancer entries under the section "舞王", covering the proximity stamina
            /// bonus, the forced group dance and the periodic backflip.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "舞王", "启用职业", true,
                    "是否启用舞王职业。");

                MaxPlayers = BindL(config, "舞王", "最大人数", 1,
                    "舞王最多分配给几名玩家。设为 0 表示不限制。");

                MinPlayers = BindL(config, "舞王", "最小人数", 0,
                    "舞王最少分配给几名玩家。人数不足时会优先补齐该职业。");

                Weight = BindL(config, "舞王", "抽取权重", 10,
                    "随机分配时舞王被抽中的权重。");

                YouthRadius = BindL(config, "舞王", "舞动青春-半径", 15.0f,
                    "舞动青春：判定「玩家在舞王多近范围内跳舞」的半径（米）。默认 15。");

                // 0.025 is 2.5 stamina points, given both to the Dancer and to each player dancing
                // within YouthRadius. A value of 0 disables the bonus.
                YouthStamina = BindL(config, "舞王", "舞动青春-额外体力", 0.025f,
                    "舞动青春：半径内有 1 名玩家跳舞时，为舞王与该跳舞玩家各增加的额外体力（0.025 = 2.5 点）。\n设为 0 关闭该效果。");

                // A per-player cooldown of 1 second, so repeated dance detections from one player
                // inside that window count once.
                YouthCooldownSeconds = BindL(config, "舞王", "舞动青春-检测冷却", 1.0f,
                    "舞动青春：检测到一次跳舞后，该玩家在多少秒内的再次跳舞不再触发本次加成（秒）。默认 1。");

                CheerRadius = BindL(config, "舞王", "全场欢呼-半径", 15.0f,
                    "全场欢呼：舞王自己跳舞时，强制其该半径（米）内的所有其他存活玩家一起跳舞。默认 15。");

                // Default 120 seconds. The description treats 0 or a negative value as off, and
                // says the backflip is not a dance, so it triggers neither dance effect.
                FrenzyIntervalSeconds = BindL(config, "舞王", "狂热舞者-间隔", 120.0f,
                    "狂热舞者：每隔多少秒强制舞王自己后空翻一次（秒）。默认 120。\n后空翻为原版表情 A_Scout_Emote_BackFlip，翻完后会倒地约 1 秒；\n该动作不是「跳舞」，不会触发「舞动青春」与「全场欢呼」。设为 0 或负数关闭。");

                // A comma-separated list whose first name is used when forcing a dance. The
                // description says any emote name containing "dance" in any case is also treated
                // as dancing.
                DanceEmoteNames = BindL(config, "舞王", "跳舞动作名", "A_Scout_Emote_Dance1,A_Scout_Emote_Dance",
                    "跳舞动作的动画名（可英文逗号分隔填多个）；主机「强制跳舞」时使用列表的第一项。\n默认 A_Scout_Emote_Dance1（实测有效）；此外只要表情名里含 dance（不区分大小写）也会被当作跳舞，\n因此多数情况下无需修改。若强制跳舞看不到动作：在游戏里手动做一次跳舞表情，然后到日志里搜索「舞王·观测到表情」找到实际动画名，再填到此处（放第一位）。");
            }

            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }

            // ---- 舞动青春 ----
            public ConfigEntry<float> YouthRadius { get; private set; }

            public ConfigEntry<float> YouthStamina { get; private set; }

            public ConfigEntry<float> YouthCooldownSeconds { get; private set; }

            // ---- 全场欢呼 ----
            public ConfigEntry<float> CheerRadius { get; private set; }

            // ---- 狂热舞者 ----
            public ConfigEntry<float> FrenzyIntervalSeconds { get; private set; }

            /// <summary>
            /// Because the first entry drives forced dancing, reordering this list changes which
            /// animation other players are made to play.
            /// </summary>
            public ConfigEntry<string> DanceEmoteNames { get; private set; }
        }

        // ================================================================
        // 大好（Daihao）
        // ================================================================
        public partial class DaihaoConfig
        {
            /// <summary>
            /// Setters are private, so only code inside DaihaoConfig, including its other partial
            /// declarations, can assign these.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }

            // ---------------- 形象 ----------------
            public ConfigEntry<bool> AvatarEnabled { get; private set; }

            /// <summary>
            /// An integer selector for the skin; the eyes, mouth, accessory, outfit, hat, sash and
            /// medal entries below are integers in the same way.
            /// </summary>
            public ConfigEntry<int> AvatarSkin { get; private set; }

            public ConfigEntry<int> AvatarEyes { get; private set; }

            public ConfigEntry<int> AvatarMouth { get; private set; }

            public ConfigEntry<int> AvatarAccessory { get; private set; }

            public ConfigEntry<int> AvatarOutfit { get; private set; }

            public ConfigEntry<int> AvatarHat { get; private set; }

            public ConfigEntry<int> AvatarSash { get; private set; }

            public ConfigEntry<int> AvatarMedal { get; private set; }

            /// <summary>
            /// A float duration in seconds, unlike the integer avatar selectors above.
            /// </summary>
            public ConfigEntry<float> AvatarMonitorSeconds { get; private set; }

            // ---------------- 疯狂表演 ----------------
            public ConfigEntry<float> VoiceIntervalSeconds { get; private set; }

            /// <summary>
            /// Declared as a float amount next to VoiceIntervalSeconds.
            /// </summary>
            public ConfigEntry<float> VoiceStamina { get; private set; }

            public ConfigEntry<float> SlipIntervalSeconds { get; private set; }

            // ---------------- 物品产出 ----------------
            public ConfigEntry<string> ProductionItem { get; private set; }

            /// <summary>
            /// Egg and stamina production each have their own interval entry, so the two timers can
            /// be tuned separately.
            /// </summary>
            public ConfigEntry<float> ProductionEggIntervalSeconds { get; private set; }

            public ConfigEntry<float> ProductionStaminaIntervalSeconds { get; private set; }

            public ConfigEntry<float> ProductionStamina { get; private set; }

            // ---------------- 魔性转身 ----------------
            public ConfigEntry<bool> MemeEnabled { get; private set; }

            /// <summary>
            /// A string entry, declared alongside the MemeEnabled toggle.
            /// </summary>
            public ConfigEntry<string> MemeItem { get; private set; }

            // ---------------- 身残志坚 ----------------
            public ConfigEntry<float> AllSameRadius { get; private set; }

            public ConfigEntry<float> AllSameIntervalSeconds { get; private set; }

            /// <summary>
            /// The radius, interval and injury-reduction amount are three independent float
            /// entries.
            /// </summary>
            public ConfigEntry<float> AllSameInjuryReduce { get; private set; }
        }
    }
}
