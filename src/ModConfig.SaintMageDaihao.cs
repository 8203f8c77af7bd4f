/*
 * Holds the BepInEx config entries for three player classes. The entry properties have private
 * setters, so only code inside each holder class can assign them. SaintConfig and DaihaoConfig
 * each have an Initialize that binds their entries through BindL against one shared ConfigFile,
 * using one section string per class plus a key, a default value and a description text for each
 * entry. MageConfig here only declares its entries. An entry read before it is assigned is still
 * null, so Initialize has to run before any `.Value` access.
 */
using UnityEngine;
using BepInEx.Configuration;

namespace RollOfTheScout
{
    public static partial class ModConfig
    {
        /// <summary>
        /// Settings for the 圣人 class. Every entry in it is created by Initialize below; none is
        /// assigned anywhere else in this class.
        /// </summary>
        public class SaintConfig
        {
            /// <summary>
            /// Enabled, MaxPlayers, MinPlayers and Weight are the same four assignment entries that
            /// DaihaoConfig also binds. Their descriptions say a MaxPlayers of 0 means no cap and
            /// that MinPlayers is filled first.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            /// <summary>
            /// An integer draw weight. With the defaults, 圣人 is bound at 10 against 3 for 待皓.
            /// </summary>
            public ConfigEntry<int> Weight { get; private set; }
            /// <summary>
            /// The Teach entries go together: an interval, a radius, and two per-target amounts
            /// that the descriptions say apply to other players only, not to the caster.
            /// </summary>
            public ConfigEntry<float> TeachIntervalSeconds { get; private set; }
            public ConfigEntry<float> TeachRadius { get; private set; }
            public ConfigEntry<float> TeachStamina { get; private set; }
            public ConfigEntry<float> TeachDrowsy { get; private set; }
            /// <summary>
            /// The Perfection entries mix a timed self stamina bonus with pickup behaviour: a
            /// disappear chance from 0 to 1 and a name blacklist that is exempt from it.
            /// </summary>
            public ConfigEntry<float> PerfectionIntervalSeconds { get; private set; }
            public ConfigEntry<float> PerfectionStamina { get; private set; }
            public ConfigEntry<float> PerfectionPickupDisappearChance { get; private set; }
            public ConfigEntry<string> PerfectionPickupBlacklist { get; private set; }
            public ConfigEntry<float> FastingHunger { get; private set; }
            public ConfigEntry<bool> FastingInvincible { get; private set; }
            public ConfigEntry<bool> TranscendentEnabled { get; private set; }
            public ConfigEntry<float> FallIntervalSeconds { get; private set; }
            public ConfigEntry<float> FallInjury { get; private set; }

            /// <summary>
            /// Assigns every property of this class, in declaration order. Calling it again would
            /// rebind and replace each entry object.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                // Each call repeats the section string "圣人", so all entries for this class share
                // one section, and each key string names its own entry. Changing a key string
                // would turn it into a different entry.
                Enabled = BindL(config, "圣人", "启用职业", true, "是否启用圣人职业。");
                MaxPlayers = BindL(config, "圣人", "最大人数", 1, "圣人最多分配给几名玩家。设为 0 表示不限制。");
                MinPlayers = BindL(config, "圣人", "最小人数", 0, "圣人最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "圣人", "抽取权重", 10, "随机分配时圣人被抽中的权重。");
                // The float defaults carry the f suffix so that each default matches the
                // ConfigEntry<float> it is assigned to.
                TeachIntervalSeconds = BindL(config, "圣人", "教诲-触发间隔", 10f, "教诲：每隔多少秒对半径内的其他玩家施加一次加成（秒）。默认 10。");
                TeachRadius = BindL(config, "圣人", "教诲-半径", 10f, "教诲：作用半径（米）。默认 10。范围内的其他玩家会被加成（不含自己）。");
                TeachStamina = BindL(config, "圣人", "教诲-额外体力", 0.025f, "教诲：每次为半径内每名其他玩家增加的额外体力（0.025 = 2.5 点）。设为 0 关闭该项。");
                // The description gives a 0.025 minimum step for the status value. For example,
                // setting 0.01 would add nothing, while the default 0.1 is four steps.
                TeachDrowsy = BindL(config, "圣人", "教诲-困倦", 0.1f, "教诲：每次为半径内每名其他玩家附加的困倦（0.10 = 10 点）。设为 0 关闭该项。\n注意：状态以 0.025 为最小量子，低于该值的增量不会生效。");
                PerfectionIntervalSeconds = BindL(config, "圣人", "完美主义-触发间隔", 60f, "完美主义：每隔多少秒为圣人自己增加一次额外体力（秒）。默认 60。");
                PerfectionStamina = BindL(config, "圣人", "完美主义-额外体力", 1f, "完美主义：每次为圣人自己增加的额外体力（1 = 100 点）。设为 0 关闭该项。");
                PerfectionPickupDisappearChance = BindL(config, "圣人", "完美主义-拾取消失概率", 1f, "完美主义：圣人从世界里拾取物品时，该物品直接消失的概率（1 = 100%）。\n命中「完美主义-拾取黑名单」的物品不受影响（保持原样入包）。仅主机安装即生效，客机零安装。");
                // The default is one comma-separated string of prefab names. Names that contain
                // spaces are kept as written, and the description says an empty string means no
                // blacklist.
                PerfectionPickupBlacklist = BindL(config, "圣人", "完美主义-拾取黑名单",
                    "Mushroom Glow,Flare,Amulet_Healing,Amulet_SuperJump,Amulet_Clone,Amulet_InfiniteStamina,ScoutsHonor,Strange Gem",
                    "完美主义：拾取时「不受完美主义影响（不会消失）」的物品黑名单（预制体名，英文逗号分隔）。\n默认排除：诡异菇 Mushroom Glow、信号棒 Flare、童军的毅力 Amulet_Healing、童军的进取 Amulet_SuperJump、童军的盛情 Amulet_Clone、童军的野心 Amulet_InfiniteStamina、童军的荣耀 ScoutsHonor。\n名称中含空格的要保留原样。留空表示不设黑名单。");
                // A positive amount that the description says is subtracted from hunger on each
                // new level, so 1 clears hunger fully and 0 turns the effect off.
                FastingHunger = BindL(config, "圣人", "辟谷养生-饥饿", 1f, "辟谷养生：每次进入新关卡时为圣人清除的饥饿值（1 = 100 点，即清空饥饿）。\n该值为正数，表示要「减去」的饥饿量；设为 0 关闭该项。");
                // The description makes this flag depend on FastingHunger being above 0. With
                // hunger set to 0, the invincibility is not applied either.
                FastingInvincible = BindL(config, "圣人", "辟谷养生-无敌", true, "辟谷养生：每次进入新关卡时，除清除饥饿外，是否额外为圣人施加一次无敌效果（奶白金 FortifiedMilk）。\n默认 true。仅当「辟谷养生-饥饿」> 0 时才会结算。");
                // A single switch that, per its description, covers immunity to three effects from
                // other classes.
                TranscendentEnabled = BindL(config, "圣人", "超然物外-启用", true, "超然物外：圣人是否免疫下列由其他职业施加的负面效果。默认 true。\n免疫范围：① 潘多拉之子·潘多拉（在潘多拉作用范围内不会被施加潘多拉魔盒）；\n② 死灵法师·亡灵·光环（作为人类玩家时不会因光环获得损伤，骷髅形态的体力加成不受影响）；\n③ 舞王·全场欢呼（舞王跳舞时不会被强制跟跳）。");
                FallIntervalSeconds = BindL(config, "圣人", "跌落神坛-检测间隔", 1f, "跌落神坛：每隔多少秒检测一次圣人自身是否受到损伤（秒）。默认 1。");
                // The description warns that this feeds on itself. The added injury counts as new
                // injury in the next check, so with the defaults of 1 second and 1 (100 points) it
                // repeats every second once triggered.
                FallInjury = BindL(config, "圣人", "跌落神坛-损伤", 1f, "跌落神坛：检测到圣人自身在本次间隔内损伤值增加时，额外追加的损伤（1 = 100 点）。\n该效果极为致命，且会与自身追加的损伤互相作用；设为 0 关闭。");
            }
        }

        public partial class MageConfig
        {
            /// <summary>
            /// Entries that can only be assigned from inside MageConfig. The float group pairs
            /// radii, durations, intervals and per-second or per-target amounts for each named
            /// effect.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            public ConfigEntry<float> ScrollIntervalSeconds { get; private set; }
            /// <summary>
            /// ScrollItem, AntiGravPrefab and SacrificeItem are string entries, matching how prefab
            /// names are held in the other two classes.
            /// </summary>
            public ConfigEntry<string> ScrollItem { get; private set; }
            public ConfigEntry<float> HumanDelaySeconds { get; private set; }
            public ConfigEntry<float> HumanPetrify { get; private set; }
            public ConfigEntry<float> SkeletonCurse { get; private set; }
            /// <summary>
            /// ChainChance sits beside ChainIntervalSeconds, pairing a float probability with a
            /// timing value.
            /// </summary>
            public ConfigEntry<float> ChainChance { get; private set; }
            public ConfigEntry<float> ChainIntervalSeconds { get; private set; }
            public ConfigEntry<float> BuffRadius { get; private set; }
            public ConfigEntry<float> StaminaRadius { get; private set; }
            public ConfigEntry<float> InvincibleRadius { get; private set; }
            public ConfigEntry<float> EnlightenRadius { get; private set; }
            public ConfigEntry<float> EnlightenStamina { get; private set; }
            public ConfigEntry<float> CleanseRadius { get; private set; }
            public ConfigEntry<float> CleanseDuration { get; private set; }
            public ConfigEntry<float> CleansePerSecond { get; private set; }
            public ConfigEntry<float> HealRadius { get; private set; }
            public ConfigEntry<float> HealDuration { get; private set; }
            public ConfigEntry<float> HealPerSecond { get; private set; }
            public ConfigEntry<float> AntiGravRadius { get; private set; }
            public ConfigEntry<float> AntiGravDuration { get; private set; }
            public ConfigEntry<float> AntiGravInterval { get; private set; }
            public ConfigEntry<string> AntiGravPrefab { get; private set; }
            public ConfigEntry<float> TeleportRadius { get; private set; }
            public ConfigEntry<float> TeleportMinDistance { get; private set; }
            public ConfigEntry<float> ReviveDistance { get; private set; }
            public ConfigEntry<float> BloodRadius { get; private set; }
            public ConfigEntry<float> BloodInjury { get; private set; }
            public ConfigEntry<float> BloodStamina { get; private set; }
            public ConfigEntry<float> BloodSelfCursePerTarget { get; private set; }
            public ConfigEntry<float> BloodSelfStaminaPerTarget { get; private set; }
            public ConfigEntry<float> SacrificeRadius { get; private set; }
            public ConfigEntry<string> SacrificeItem { get; private set; }
            public ConfigEntry<float> SacrificeSelfCurse { get; private set; }
            public ConfigEntry<float> SwapMinDistance { get; private set; }
            public ConfigEntry<float> DisasterLifetime { get; private set; }
            public ConfigEntry<float> PlagueRadius { get; private set; }
            public ConfigEntry<float> PlagueHeight { get; private set; }
            public ConfigEntry<float> CorpseRadius { get; private set; }
            public ConfigEntry<float> CorpseSpores { get; private set; }
            public ConfigEntry<float> CorpseSelfCurse { get; private set; }
            public ConfigEntry<float> CorpseZombieDistance { get; private set; }
            public ConfigEntry<float> RevenantDistance { get; private set; }
            public ConfigEntry<float> RevenantChaseTime { get; private set; }
            public ConfigEntry<float> BacklashRadius { get; private set; }
            public ConfigEntry<float> BacklashCurse { get; private set; }
            public ConfigEntry<float> BacklashPetrify { get; private set; }
            /// <summary>
            /// One integer weight per effect, named to match each effect group declared above. They
            /// are a separate set from the class-level Weight.
            /// </summary>
            public ConfigEntry<int> WeightBuff { get; private set; }
            public ConfigEntry<int> WeightStamina { get; private set; }
            public ConfigEntry<int> WeightInvincible { get; private set; }
            public ConfigEntry<int> WeightEnlighten { get; private set; }
            public ConfigEntry<int> WeightCleanse { get; private set; }
            public ConfigEntry<int> WeightHeal { get; private set; }
            public ConfigEntry<int> WeightAntiGrav { get; private set; }
            public ConfigEntry<int> WeightTeleport { get; private set; }
            public ConfigEntry<int> WeightRevive { get; private set; }
            public ConfigEntry<int> WeightBlood { get; private set; }
            public ConfigEntry<int> WeightSacrifice { get; private set; }
            public ConfigEntry<int> WeightSwap { get; private set; }
            public ConfigEntry<int> WeightDisaster { get; private set; }
            public ConfigEntry<int> WeightPlague { get; private set; }
            public ConfigEntry<int> WeightCorpse { get; private set; }
            public ConfigEntry<int> WeightRevenant { get; private set; }
            public ConfigEntry<int> WeightBacklash { get; private set; }
        }

        public partial class DaihaoConfig
        {
            /// <summary>
            /// Uses the same binding pattern as the 圣人 class, under the section "待皓". It assigns
            /// the four shared assignment entries first and then one group per effect.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "待皓", "启用职业", true, "是否启用待皓职业。");
                MaxPlayers = BindL(config, "待皓", "最大人数", 20, "待皓最多分配给几名玩家。设为 0 表示不限制。");
                MinPlayers = BindL(config, "待皓", "最小人数", 0, "待皓最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "待皓", "抽取权重", 3, "随机分配时待皓被抽中的权重。");
                AvatarEnabled = BindL(config, "待皓", "化身-启用", true, "化身：本局内是否把待皓玩家的装扮替换为下方指定的款式。false=完全不改装扮。\n仅当玩家职业为待皓时套用；玩家不再是待皓（如转职离开）时立即还原其原本装扮。");
                // The avatar indices are integers, and -1 keeps the player's own item. Sash and
                // Medal default to -1, so by default they stay unchanged.
                AvatarSkin = BindL(config, "待皓", "化身-皮肤", 0, "化身：皮肤颜色编号。默认 0（待皓套装）。-1 = 保持该玩家原本的皮肤。");
                AvatarEyes = BindL(config, "待皓", "化身-眼睛", 3, "化身：眼睛编号。默认 3（待皓套装）。-1 = 保持该玩家原本的眼睛。");
                AvatarMouth = BindL(config, "待皓", "化身-嘴巴", 6, "化身：嘴巴编号。默认 6（待皓套装）。-1 = 保持该玩家原本的嘴巴。");
                AvatarAccessory = BindL(config, "待皓", "化身-饰品", 8, "化身：饰品编号。默认 8（待皓套装）。-1 = 保持该玩家原本的饰品。");
                AvatarOutfit = BindL(config, "待皓", "化身-服装", 25, "化身：服装编号。默认 25（待皓套装）。-1 = 保持该玩家原本的服装。");
                AvatarHat = BindL(config, "待皓", "化身-帽子", 25, "化身：帽子编号。默认 25（待皓套装）。-1 = 保持该玩家原本的帽子。");
                AvatarSash = BindL(config, "待皓", "化身-腰带", -1, "化身：腰带编号。默认 -1 = 保持该玩家原本的腰带。");
                AvatarMedal = BindL(config, "待皓", "化身-奖章", -1, "化身：奖章编号。默认 -1 = 保持该玩家原本的奖章。");
                // The description explains that the player's own client can resend its real look
                // after this one is applied. The monitor therefore re-checks once per second for
                // 15 seconds, and a value of 0 or below applies the look only once.
                AvatarMonitorSeconds = BindL(config, "待皓", "化身-监控时长", 15f, "化身：套用后继续「每秒比对、被覆盖则重发」的自愈监控时长（秒）。默认 15。\n目标玩家自己的客户端会在角色实例化后异步读取 Steam 装扮并再广播一份真实装扮，\n若晚于本效果到达会把化身覆盖回去（表现为「开局不生效、转职出去再转回才生效」）。\n故在玩家被分配为待皓后的一段时间内每秒检测一次并自愈重发；窗口结束后不再检测。\n设为 0 或负数 = 关闭自愈（只套用一次）。");
                // For the interval entries of this class, the descriptions state that 0 or a
                // negative value disables the effect, not just 0.
                VoiceIntervalSeconds = BindL(config, "待皓", "喂喂喂-检测间隔", 60f, "喂喂喂，听得见吗：每隔多少秒检测一次待皓玩家的语音状态（秒）。默认 60。\n检测依据游戏内「真实出声」判定（带噪音门限，仅开麦不出声不算），\n仅在该整点瞬间确实处于讲话状态时才加额外体力。设为 0 或负数关闭。");
                VoiceStamina = BindL(config, "待皓", "喂喂喂-额外体力", 0.1f, "喂喂喂，听得见吗：检测到正在讲话时，为该待皓玩家增加的额外体力（0.1 = 10 点）。\n设为 0 关闭该效果。");
                // The description says the forced emote always ends in a fall of about one second,
                // every 150 seconds by default.
                SlipIntervalSeconds = BindL(config, "待皓", "脚滑-触发间隔", 150f, "脚滑：每隔多少秒强制待皓玩家后空翻一次（秒）。默认 150。\n后空翻为原版表情 A_Scout_Emote_BackFlip，翻完后必定摔倒（倒地约 1 秒）。\n设为 0 或负数关闭。");
                ProductionItem = BindL(config, "待皓", "生产-物品", "NestEgg", "生产：定期发放的物品预制体名。默认 NestEgg（好大蛋，砸开后产出煎蛋 Egg）。");
                // Per its description, the item goes into one of three inventory slots, or is
                // spawned at the player's feet when all three are full.
                ProductionEggIntervalSeconds = BindL(config, "待皓", "生产-发放间隔", 120f, "生产：每隔多少秒为每名待皓玩家发放 1 个「生产-物品」（秒）。默认 120。\n发放优先放入 3 个物品栏空位；三栏全满时在该玩家脚下生成（落地后可拾取）。\n设为 0 或负数关闭发放。");
                ProductionStaminaIntervalSeconds = BindL(config, "待皓", "生产-体力间隔", 60f, "生产：当待皓玩家的 3 个物品栏中任意一格存在「生产-物品」时，每隔多少秒为其增加一次额外体力（秒）。默认 60。设为 0 或负数关闭。");
                ProductionStamina = BindL(config, "待皓", "生产-额外体力", 0.05f, "生产：每次检测到物品栏中有「生产-物品」时增加的额外体力（0.05 = 5 点）。设为 0 关闭。");
                // Its description says this switch bypasses MaxPlayers. Otherwise, with 待皓 already
                // at its cap of 20, the conversion could never happen.
                MemeEnabled = BindL(config, "待皓", "模因污染-启用", true, "模因污染：本局存在待皓职业玩家时，其他玩家食用「模因污染-触发物品」会直接转职成待皓。\n默认 true。若要转职，该玩家当前不能已经是待皓。\n注意：该转职会绕过「最大人数」限制（否则待皓已达上限时本效果永远无法触发）。");
                // Accepts several comma-separated prefab names. The default Egg is the cooked item
                // that comes from NestEgg, not NestEgg itself.
                MemeItem = BindL(config, "待皓", "模因污染-触发物品", "Egg", "模因污染：触发转职的物品预制体名（英文逗号分隔，可填多个）。\n默认 Egg（煎蛋，由好大蛋 NestEgg 砸开后产出）。\n注意：好大蛋 NestEgg 本身是可砸开的蛋，不经过食用通道，因此触发物只能是它砸出的煎蛋 Egg。");
                AllSameRadius = BindL(config, "待皓", "我们全都是-半径", 50f, "我们全都是：统计半径（米）。默认 50。");
                AllSameIntervalSeconds = BindL(config, "待皓", "我们全都是-触发间隔", 30f, "我们全都是：每隔多少秒结算一次（秒）。默认 30。设为 0 或负数关闭该效果。");
                // Healing scales with the count of other 待皓 players within AllSameRadius. For
                // example, 3 of them give 3 × 0.025 = 0.075 (7.5 points) every 30 seconds.
                AllSameInjuryReduce = BindL(config, "待皓", "我们全都是-减损伤", 0.025f, "我们全都是：半径内除自己外每有 1 名其他待皓，本次结算削减（治疗）的损伤（0.025 = 2.5 点）。\n默认 0.025，即每 30 秒按「其他待皓数量 × 2.5 点」治疗自己。设为 0 关闭该效果。");
            }
        }
    }
}
