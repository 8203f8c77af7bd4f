/*
 * Binds one group of BepInEx config entries per role: logistician, doctor, assassin, Pandora,
 * necromancer, M and savage. Each nested class exposes ConfigEntry properties with private
 * setters. Each Initialize(ConfigFile) fills them by calling BindL with a section, a key, a
 * default value and a description. A property stays null until its class's Initialize has run, so
 * those calls must come before any reads. Fractional status amounts follow the scale the
 * descriptions give, where 1.0 is 100 points, and interval and radius entries are in seconds and
 * metres.
 */
using UnityEngine;
using BepInEx.Configuration;

namespace RollOfTheScout
{
    // ============================================================
    // 配置系统
    // ============================================================
    public static partial class ModConfig
    {
        // ---------------- 后勤配置（新增）----------------
        public partial class LogisticianConfig
        {
            /// <summary>
            /// Fills every logistician entry from the "后勤" section. The properties it assigns
            /// belong to this partial class but are not declared in this file. Each class passes
            /// its own section string, so key names that repeat across classes, such as "启用职业", are
            /// paired with a different section in every class.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "后勤", "启用职业", true,
                    "是否启用后勤职业。");
                // As every description of this key in this file states, a value of 0 means no
                // upper limit rather than zero players. Any code reading MaxPlayers has to treat 0
                // as a special case.
                MaxPlayers = BindL(config, "后勤", "最大人数", 1,
                    "后勤最多分配给几名玩家。设为 0 表示不限制。");
                // MinPlayers defaults to 0, which asks for no guaranteed slots. The description
                // says roles below their minimum are filled first, so raising it makes this role
                // take priority over the weighted draw.
                MinPlayers = BindL(config, "后勤", "最小人数", 0,
                    "后勤最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "后勤", "抽取权重", 10,
                    "随机分配时后勤被抽中的权重。");

                // —— 紧急空投 ——
                AirdropIntervalSeconds = BindL(config, "后勤", "空投-触发间隔", 90f,
                    "紧急空投：自动触发的间隔（秒），默认 90 = 1.5 分钟。");
                // With the 90-second interval bound just above and a count of 1, the defaults give
                // one item every 1.5 minutes, which is 3600 / 90 = 40 items per hour of play.
                AirdropCount = BindL(config, "后勤", "空投-每次数量", 1,
                    "紧急空投：每次发放的物品数量。");
                // The default pool is one comma-separated string of prefab names. Names with
                // spaces, such as "Energy Drink", must keep the space. An empty string means every
                // item not on the blacklist is eligible, rather than none.
                AirdropPool = BindL(config, "后勤", "空投-物品池",
                    "RopeSpool,ClimbingSpike,Lantern,Torch,Parasol,Flare,RescueHook,Glider,Parachute,RopeShooter,ChainShooter,PortableStovetopItem,Balloon,BalloonBunch,Antidote,AloeVera,Heat Pack,Sunscreen,Bandages,MedicinalRoot,FirstAidKit,ScoutCookies,Energy Drink,Sports Drink,Compass,Pirate Compass,Guidebook,Binoculars,Candle,Frisbee,Stone,ScoutCannonItem,BingBong",
                    "紧急空投：可掉落物品的预制体名列表（英文逗号分隔）。留空表示使用全部非禁用物品。\n名称中含空格的要保留原样（如 Energy Drink）。");
                // The description gives the blacklist precedence over the pool. A name listed in
                // both is therefore never dropped, so removing an item only needs an entry here.
                AirdropBlacklist = BindL(config, "后勤", "空投-物品黑名单",
                    "Cheat Compass,Cheat Compass 1,Passport,RescueHook_Infinite,Amulet_Healing,Amulet_SuperJump,Amulet_Clone,Amulet_InfiniteStamina,ScoutsHonor",
                    "紧急空投：物品黑名单（英文逗号分隔），优先级高于物品池。\n默认排除 5 件童军护符：童军的毅力/进取/盛情/野心/荣耀。");

                // —— 备战充分：开局物品（背包 / 喷气背包）——
                InitialBackpacks = BindL(config, "后勤", "备战充分-初始背包数", 1,
                    "备战充分：开局初始直接发放的背包类物品数量。\n每件物品在「背包」与「喷气背包」之间按下方两个权重二选一。");
                // InitialBackpacks, bound above, sets how many items are handed out, and each item
                // picks between backpack and jetpack by these two weights. With the defaults of 5
                // and 5, each has 5 / (5 + 5) = 50%; 9 and 1 would give 90% backpacks.
                BackpackWeight = BindL(config, "后勤", "备战充分-背包权重", 5,
                    "备战充分：发放的物品为「背包 Backpack」的权重。");
                JetpackWeight = BindL(config, "后勤", "备战充分-喷气背包权重", 5,
                    "备战充分：发放的物品为「喷气背包 Jetpack」的权重。\n与「备战充分-背包权重」默认各 5，即各 50% 概率。");

                // —— 积损 ——
                InitCurseAmount = BindL(config, "后勤", "积损-初始诅咒", 0.1f,
                    "积损：开局初始诅咒（0.10 = 10 点）。");
                // Initial curse and petrify are floats on the 0–1 scale, so 0.7 here stands for 70
                // points. RevivePetrifyFixed below expresses the same kind of amount as an int
                // from 0 to 100.
                InitPetrifyAmount = BindL(config, "后勤", "积损-初始石化", 0.7f,
                    "积损：开局初始石化（0.70 = 70 点）。");

                // —— 设计：陪你 ——
                RevivePetrifyFixed = BindL(config, "后勤", "复活继承-石化值", 70,
                    "后勤不再继承死亡瞬间的石化值，而是在每次复活后把石化「设置」为该固定值（0~100）。\n" +
                    "例：死亡时石化 100 → 复活后石化 = 70（而不是 25 + 70 = 95 导致立刻再次石化死亡）。");
            }
        }


        // ---------------- 医生配置（新增）----------------
        public class DoctorConfig
        {
            /// <summary>
            /// Like every ConfigEntry property in this file, the private setter leaves Initialize,
            /// or other code inside the class, as the only place it is assigned. Outside code can
            /// only read the entry.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            public ConfigEntry<int> BackpackItemCount { get; private set; }
            public ConfigEntry<int> BandagesWeight { get; private set; }
            public ConfigEntry<int> MedicinalRootWeight { get; private set; }
            public ConfigEntry<int> FirstAidKitWeight { get; private set; }
            public ConfigEntry<int> CureAllWeight { get; private set; }
            public ConfigEntry<int> HealingPuffShroomWeight { get; private set; }
            public ConfigEntry<float> PoisonReduceInterval { get; private set; }
            public ConfigEntry<float> PoisonReduceRadius { get; private set; }
            public ConfigEntry<float> PoisonReduceAlly { get; private set; }
            public ConfigEntry<float> PoisonReduceSelfMultiplier { get; private set; }
            public ConfigEntry<float> NursingInterval { get; private set; }
            public ConfigEntry<float> NursingRadius { get; private set; }
            public ConfigEntry<float> NursingAlly { get; private set; }
            public ConfigEntry<float> NursingSelfMultiplier { get; private set; }
            public ConfigEntry<float> EmpathyDamage { get; private set; }
            public ConfigEntry<float> EmpathyCooldown { get; private set; }
            /// <summary>
            /// Binds the doctor's entries under the "医生" section: role limits, the per-level item
            /// pool, and three area or trigger effects, each with its own interval, radius and
            /// amount.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "医生", "启用职业", true,
                    "是否启用医生职业。");
                MaxPlayers = BindL(config, "医生", "最大人数", 1,
                    "医生最多分配给几名玩家。设为 0 表示不限制。");
                MinPlayers = BindL(config, "医生", "最小人数", 0,
                    "医生最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "医生", "抽取权重", 10,
                    "随机分配时医生被抽中的权重。");

                // 背包物品池（独立随机）
                BackpackItemCount = BindL(config, "医生", "背包物品数", 4,
                    "随身医疗箱：每次进入新关卡时直接装备到该玩家身上的背包内装入几件物品（背包容量 4）。\n" +
                    "物品在下方物品池中按权重「独立随机」抽取，允许重复。");
                // The five default pool weights add up to 8 + 6 + 5 + 1 + 5 = 25. One draw
                // therefore gives bandages 8/25 = 32%, medicinal root 24%, first-aid kit and
                // healing puffshroom 20% each, and cure-all 1/25 = 4%.
                BandagesWeight = BindL(config, "医生", "物品权重-绷带", 8,
                    "物品池权重：绷带 Bandages。");
                MedicinalRootWeight = BindL(config, "医生", "物品权重-药用根茎", 6,
                    "物品池权重：药用根茎 MedicinalRoot。");
                FirstAidKitWeight = BindL(config, "医生", "物品权重-医疗箱", 5,
                    "物品池权重：医疗箱 FirstAidKit。");
                CureAllWeight = BindL(config, "医生", "物品权重-万灵药", 1,
                    "物品池权重：万灵药 Cure-All。");
                HealingPuffShroomWeight = BindL(config, "医生", "物品权重-灵药菇", 5,
                    "物品池权重：灵药菇 HealingPuffShroom。");

                // 毒理学（原「毒性熟悉」：含孢子）
                PoisonReduceInterval = BindL(config, "医生", "毒理学-触发间隔", 3f,
                    "毒理学（原「毒性熟悉」）：触发间隔（秒）。");
                PoisonReduceRadius = BindL(config, "医生", "毒理学-作用半径", 5f,
                    "毒理学（原「毒性熟悉」）：作用半径（米）。");
                PoisonReduceAlly = BindL(config, "医生", "毒理学-队友削减量", 0.025f,
                    "毒理学（原「毒性熟悉」）：对队友削减的中毒/孢子（0.025 = 2.5 点）。");
                // The doctor's own reduction is the ally amount times this multiplier. The default
                // 1.0 gives 0.025, 2 gives 0.05, and 0 removes nothing from the doctor.
                PoisonReduceSelfMultiplier = BindL(config, "医生", "毒理学-自身倍率", 1.0f,
                    "毒理学（原「毒性熟悉」）：对自身削减的倍率（1 = 与队友相同）。");

                // 护理学（每隔 N 秒对半径内「全部玩家」（含医生自身）治疗损伤）
                NursingInterval = BindL(config, "医生", "护理学-触发间隔", 8f,
                    "护理学：每隔多少秒对半径内所有玩家治疗一次损伤（秒），默认 8。");
                NursingRadius = BindL(config, "医生", "护理学-作用半径", 5f,
                    "护理学：作用半径（米），默认 5。");
                NursingAlly = BindL(config, "医生", "护理学-队友削减量", 0.025f,
                    "护理学：对半径内队友削减（治疗）的损伤（0.025 = 2.5 点）。");
                NursingSelfMultiplier = BindL(config, "医生", "护理学-自身倍率", 1.0f,
                    "护理学：对医生自身削减（治疗）的倍率（1 = 与队友相同）。");

                // 共情（队友死亡时，医生受到损伤）
                EmpathyDamage = BindL(config, "医生", "共情-自身损伤", 0.1f,
                    "共情：队友真正死亡时自身受到的损伤（0.10 = 10 点）。\n" +
                    "注意：仅「死亡」触发，队友昏迷倒地待救不触发。");
                // Once empathy damage has landed, the cooldown blocks further hits for 5 seconds.
                // If three teammates die together, the doctor takes only 10 points instead of 30.
                // Setting it to 0 turns the cooldown off.
                EmpathyCooldown = BindL(config, "医生", "共情-冷却", 5f,
                    "共情：医生受到一次共情损伤后的冷却时间（秒）。\n" +
                    "冷却期间即使再有队友死亡，该医生也不会再次受到共情损伤，\n" +
                    "用于避免「一次死亡多人 → 医生被反复扣损伤而暴毙」。设为 0 关闭冷却。");
            }
        }

        /// <summary>
        /// Binds the assassin role's entries under the "刺客" section. These are its limits, its
        /// starting weapons, and the chance that picked-up items are swapped for a dagger or
        /// blowgun.
        /// </summary>
        public class AssassinConfig
        {
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            public ConfigEntry<int> InitDaggerCount { get; private set; }
            public ConfigEntry<int> InitBlowgunCount { get; private set; }
            public ConfigEntry<float> PickupDaggerChance { get; private set; }
            public ConfigEntry<int> PickupDaggerWeight { get; private set; }
            public ConfigEntry<int> PickupBlowgunWeight { get; private set; }
            public ConfigEntry<string> PickupBlacklist { get; private set; }
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "刺客", "启用职业", true,
                    "是否启用刺客职业。默认 true。");
                MaxPlayers = BindL(config, "刺客", "最大人数", 1,
                    "刺客最多分配给几名玩家。设为 0 表示不限制。");
                MinPlayers = BindL(config, "刺客", "最小人数", 0,
                    "刺客最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "刺客", "抽取权重", 5,
                    "随机分配时刺客被抽中的权重。默认 5。");

                // 刺杀（初始物品）
                InitDaggerCount = BindL(config, "刺客", "刺杀-初始匕首数", 1,
                    "刺杀：开局直接放入该玩家 3 个物品栏的仪式匕首 RitualDagger 数量（默认 1）。");
                InitBlowgunCount = BindL(config, "刺客", "刺杀-初始吹箭筒数", 1,
                    "刺杀：开局直接放入该玩家 3 个物品栏的吹箭筒 HealingDart Variant 数量（默认 1）。");

                // 拾取替换物品
                PickupDaggerChance = BindL(config, "刺客", "刺杀-拾取变匕首概率", 0.1f,
                    "刺杀：刺客从世界里拾取任何物品时，该物品被替换为「仪式匕首 / 吹箭筒」的概率（0.10 = 10%）。\n" +
                    "命中后在本两项权重（刺杀-变匕首权重 / 刺杀-变吹箭筒权重）之间随机取一个作为替换目标。\n" +
                    "设为 0 关闭（拾取物品保持原样）。仅主机安装即生效，客机零安装。");
                PickupDaggerWeight = BindL(config, "刺客", "刺杀-变匕首权重", 1,
                    "刺杀：拾取替换命中概率后，变成仪式匕首 RitualDagger 的权重。默认 1。");
                // If both weights are 0, the description says no replacement happens even after
                // the chance succeeds. That makes this a second way to turn the effect off.
                PickupBlowgunWeight = BindL(config, "刺客", "刺杀-变吹箭筒权重", 1,
                    "刺杀：拾取替换命中概率后，变成吹箭筒 HealingDart Variant 的权重。默认 1。\n" +
                    "两项权重之和为 0 时不替换（保持原物品）。");
                // Unlike Pandora, the assassin has no switch for the blacklist, and only an empty
                // string removes it. RitualDagger and "HealingDart Variant" are listed so the
                // role's own weapons are not replaced again.
                PickupBlacklist = BindL(config, "刺客", "刺杀-拾取变匕首黑名单",
                    "HealingDart Variant,Flare,Amulet_Healing,Amulet_SuperJump,Amulet_Clone,Amulet_InfiniteStamina,ScoutsHonor,Mushroom Glow,RitualDagger,Strange Gem",
                    "刺杀：拾取时永不变成仪式匕首 / 吹箭筒的物品黑名单（预制体名，英文逗号分隔）。\n" +
                    "默认排除：吹箭筒 HealingDart Variant、信号棒 Flare、童军的毅力 Amulet_Healing、童军的进取 Amulet_SuperJump、童军的盛情 Amulet_Clone、童军的野心 Amulet_InfiniteStamina、童军的荣耀 ScoutsHonor、诡异菇 Mushroom Glow、仪式匕首 RitualDagger（避免新增职业自带的仪式匕首被再次替换）。\n" +
                    "名称中含空格的要保留原样（如 HealingDart Variant）。留空表示不设黑名单。");
            }
        }
        // ---------------- “潘多拉之子”配置（新增）----------------
        public class PandoraConfig
        {
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            public ConfigEntry<float> BoxIntervalSeconds { get; private set; }
            public ConfigEntry<float> BoxRadius { get; private set; }
            public ConfigEntry<float> PickupBoxChance { get; private set; }
            public ConfigEntry<bool> PickupBlacklistEnabled { get; private set; }
            public ConfigEntry<string> PickupBlacklist { get; private set; }
            public ConfigEntry<float> CurseIntervalSeconds { get; private set; }
            public ConfigEntry<float> CurseAmount { get; private set; }
            public ConfigEntry<bool> BoxIncludeSelf { get; private set; }
            /// <summary>
            /// Binds the Pandora role's entries under the "潘多拉" section. These cover the timed box
            /// effect on nearby players, the pickup transform-or-vanish rule with its blacklist,
            /// and a periodic self-curse.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "潘多拉", "启用职业", true,
                    "是否启用潘多拉之子职业。");
                MaxPlayers = BindL(config, "潘多拉", "最大人数", 1,
                    "潘多拉之子最多分配给几名玩家。设为 0 表示不限制。");
                MinPlayers = BindL(config, "潘多拉", "最小人数", 0,
                    "潘多拉之子最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "潘多拉", "抽取权重", 5,
                    "随机分配时潘多拉之子被抽中的权重。");

                // 潘多拉（每隔 N 秒为半径内玩家施加潘多拉魔盒）
                BoxIntervalSeconds = BindL(config, "潘多拉", "潘多拉-触发间隔", 5f,
                    "潘多拉：每隔多少秒对半径内的其他玩家施加一次潘多拉魔盒（秒），默认 5。\n" +
                    "实现方式与先驱「高代谢」的加速一致：生成一个潘多拉魔盒并让目标玩家「使用」它。");
                BoxRadius = BindL(config, "潘多拉", "潘多拉-作用半径", 5f,
                    "潘多拉：作用半径（米），默认 5。范围内的其他玩家会被施加潘多拉魔盒（不含自己）。");

                // 拾取物品时，N% 概率变成潘多拉魔盒，其余概率直接消失
                PickupBoxChance = BindL(config, "潘多拉", "潘多拉-拾取变魔盒概率", 0.5f,
                    "潘多拉：该职业从世界里拾取任何物品时，该物品变成潘多拉魔盒的概率（0.5 = 50%）。\n" +
                    "剩余概率（1 − 该值）下，该物品会直接消失 —— 即「消失概率 = 1 − 该值」，两者互补。\n" +
                    "例如 0.5 = 50% 变魔盒 / 50% 消失；0 = 100% 消失；1 = 100% 变魔盒。\n" +
                    "命中「潘多拉-拾取黑名单」的物品不受影响。仅主机安装即生效，客机零安装。");
                // 黑名单启用开关
                PickupBlacklistEnabled = BindL(config, "潘多拉", "潘多拉-拾取黑名单启用", true,
                    "潘多拉：是否启用「拾取黑名单」。\n开启（默认）时，黑名单内的物品被潘多拉之子拾取不会发生变化与消失；\n关闭时黑名单不生效，所有拾取到的物品都会参与「变魔盒 / 消失」判定。");
                // PandorasBox is on the default list, so picking up a box never turns it into
                // another box or makes it vanish.
                PickupBlacklist = BindL(config, "潘多拉", "潘多拉-拾取黑名单",
                    "PandorasBox,Flare,Amulet_Healing,Amulet_SuperJump,Amulet_Clone,Amulet_InfiniteStamina,ScoutsHonor,Mushroom Glow,Strange Gem",
                    "潘多拉：拾取时「不受潘多拉效果影响」的物品黑名单（预制体名，英文逗号分隔）。\n" +
                    "默认排除：潘多拉魔盒 PandorasBox、信号棒 Flare、童军的毅力 Amulet_Healing、童军的进取 Amulet_SuperJump、童军的盛情 Amulet_Clone、童军的野心 Amulet_InfiniteStamina、童军的荣耀 ScoutsHonor、诡异菇 Mushroom Glow。\n" +
                    "名称中含空格的要保留原样。留空表示不设黑名单。仅在「潘多拉-拾取黑名单启用」为 true 时生效。");
                BoxIncludeSelf = BindL(config, "潘多拉", "潘多拉-魔盒含自身", false,
                    "潘多拉：上方「每 N 秒施加潘多拉魔盒」是否把潘多拉之子本人也算进作用范围。\nfalse（默认）= 只对半径内的其他玩家施加（不含自己）；true = 也包括自己。");

                // 诅咒（每隔 N 秒为自己叠加一定量诅咒）
                CurseIntervalSeconds = BindL(config, "潘多拉", "潘多拉-诅咒间隔", 30f,
                    "潘多拉：每隔多少秒为潘多拉之子自身叠加一次诅咒（秒），默认 30。");
                // The description sets 0.025 as the smallest status step, so 0.05 is two steps. A
                // value such as 0.01 would have no effect. The default adds 5 points every 30
                // seconds, which is 10 points a minute.
                CurseAmount = BindL(config, "潘多拉", "潘多拉-诅咒量", 0.05f,
                    "潘多拉：每次为自己叠加的诅咒量（0.05 = 5 点）。设为 0 关闭。\n" +
                    "注意：状态以 0.025 为最小量子，低于该值的增量不会生效。");
            }
        }

        // ---------------- “死灵法师”配置（新增）----------------
        public class NecromancerConfig
        {
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            public ConfigEntry<float> InitCurseAmount { get; private set; }
            public ConfigEntry<int> BookCount { get; private set; }
            public ConfigEntry<bool> BoxToBook { get; private set; }
            public ConfigEntry<float> DeathCurseReduce { get; private set; }
            public ConfigEntry<float> DeathExtraStamina { get; private set; }
            public ConfigEntry<float> ReviveHumanCurse { get; private set; }
            public ConfigEntry<float> ReviveSkeletonCurse { get; private set; }
            public ConfigEntry<float> SkeletonStaminaIntervalSeconds { get; private set; }
            public ConfigEntry<float> SkeletonStaminaPer { get; private set; }
            public ConfigEntry<float> SkeletonCurseIntervalSeconds { get; private set; }
            public ConfigEntry<float> SkeletonCursePer { get; private set; }
            public ConfigEntry<float> AuraIntervalSeconds { get; private set; }
            public ConfigEntry<float> AuraRadius { get; private set; }
            public ConfigEntry<float> AuraHumanPoison { get; private set; }
            public ConfigEntry<float> AuraSkeletonStamina { get; private set; }
            public ConfigEntry<float> AuraSkeletonInvincibleIntervalSeconds { get; private set; }
            /// <summary>
            /// Binds the necromancer's entries under the "死灵法师" section. These are starting curse,
            /// per-level books, curse and stamina changes on deaths and revives, timers scaled by
            /// the number of skeletons, and a two-timer aura.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "死灵法师", "启用职业", true,
                    "是否启用死灵法师职业。");
                MaxPlayers = BindL(config, "死灵法师", "最大人数", 1,
                    "死灵法师最多分配给几名玩家。设为 0 表示不限制。");
                MinPlayers = BindL(config, "死灵法师", "最小人数", 0,
                    "死灵法师最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "死灵法师", "抽取权重", 10,
                    "随机分配时死灵法师被抽中的权重。");

                // 骸骨（开局诅咒 + 每层一本骸骨之书 + 魔盒可变骸骨之书）
                InitCurseAmount = BindL(config, "死灵法师", "骸骨-初始诅咒", 0.5f,
                    "骸骨：开局初始诅咒（0.50 = 50 点）。");
                // A count of 0 turns the book reward off. The description says books that don't
                // fit in the three item slots are spawned at the player's feet.
                BookCount = BindL(config, "死灵法师", "骸骨-每层骸骨之书数", 1,
                    "骸骨：每次进入新关卡获得的骸骨之书 BookOfBones 数量。\n" +
                    "优先放入该玩家 3 个物品栏的空位；物品栏已满时在该玩家脚下生成，落地后可拾取。设为 0 关闭。");
                // This entry changes what Pandora's boxes become when the necromancer picks them
                // up. It concerns the same box item the Pandora role produces.
                BoxToBook = BindL(config, "死灵法师", "骸骨-魔盒变骸骨之书", true,
                    "骸骨：死灵法师拾取的潘多拉魔盒 PandorasBox 是否直接变为骸骨之书 BookOfBones。\n默认 true（开启）。");

                // 亡灵（玩家死亡 / 复活时调整自身诅咒与体力）
                DeathCurseReduce = BindL(config, "死灵法师", "亡灵-每死亡减诅咒", 0.05f,
                    "亡灵：每有 1 名玩家死亡，死灵法师减少的诅咒（0.05 = 5 点）。");
                DeathExtraStamina = BindL(config, "死灵法师", "亡灵-每死亡加体力", 0.2f,
                    "亡灵：每有 1 名玩家死亡，死灵法师增加的额外体力（0.20 = 20 点）。");

                ReviveHumanCurse = BindL(config, "死灵法师", "亡灵-复活为人类加诅咒", 0.05f,
                    "亡灵：每有 1 名玩家复活为人类，死灵法师增加的诅咒（0.05 = 5 点）。设为 0 关闭。");
                // The default of -0.1 lowers curse by 10 points for each skeleton revive. A human
                // revive raises it by 0.05, so one of each gives a net change of -0.05.
                ReviveSkeletonCurse = BindL(config, "死灵法师", "亡灵-复活为骷髅减诅咒", -0.1f,
                    "亡灵：每有 1 名玩家复活为骷髅，死灵法师减少的诅咒（-0.10 = 减 10 点）。设为 0 关闭。");

                SkeletonStaminaIntervalSeconds = BindL(config, "死灵法师", "亡灵-骷髅体力间隔", 60f,
                    "亡灵：场上每有骷髅玩家时，每隔多少秒为死灵法师增加一次额外体力（秒）。默认 60。");
                // The amount grows linearly with the number of skeletons. With three skeletons on
                // the field, each 60-second tick adds 3 × 0.15 = 0.45, or 45 points, of extra
                // stamina.
                SkeletonStaminaPer = BindL(config, "死灵法师", "亡灵-每骷髅加体力", 0.15f,
                    "亡灵：每名骷髅玩家每次为死灵法师增加的额外体力（0.15 = 15 点）。按场上骷髅数线性叠加。");

                SkeletonCurseIntervalSeconds = BindL(config, "死灵法师", "亡灵-骷髅减诅咒间隔", 180f,
                    "亡灵：场上每有骷髅玩家时，每隔多少秒为死灵法师减少一次诅咒（秒）。默认 180（3 分钟）。");
                // Two skeletons give 2 × -0.025 = -0.05 every 180 seconds. A single skeleton's
                // -0.025 sits exactly on the 0.025 step the description names, so any smaller
                // magnitude would do nothing.
                SkeletonCursePer = BindL(config, "死灵法师", "亡灵-每骷髅减诅咒", -0.025f,
                    "亡灵：每名骷髅玩家每次为死灵法师减少的诅咒（-0.025 = 减 2.5 点）。按场上骷髅数线性叠加。\n" +
                    "注意：状态以 0.025 为最小量子，低于该值的增量不会生效。");

                // 光环（死灵法师对半径内玩家施加效果）
                AuraIntervalSeconds = BindL(config, "死灵法师", "亡灵-光环间隔", 5f,
                    "亡灵：死灵法师对半径内玩家施加光环效果的间隔（秒）。默认 5。设为 0 关闭。");
                AuraRadius = BindL(config, "死灵法师", "亡灵-光环半径", 15f,
                    "亡灵：光环的作用半径（米），以死灵法师自身为中心（不含自身）。默认 15。");
                AuraHumanPoison = BindL(config, "死灵法师", "亡灵-光环人类中毒", 0.025f,
                    "亡灵：光环每次为半径内人类玩家增加的中毒（0.025 = 2.5 点）。设为 0 关闭。");
                AuraSkeletonStamina = BindL(config, "死灵法师", "亡灵-光环骷髅体力", 0.025f,
                    "亡灵：光环每次为半径内骷髅玩家增加的额外体力（0.025 = 2.5 点）。设为 0 关闭。");
                // This timer runs separately from the aura interval but uses the aura radius.
                // Values of 0 and below turn it off, and it applies only to skeleton players other
                // than the necromancer.
                AuraSkeletonInvincibleIntervalSeconds = BindL(config, "死灵法师",
                    "亡灵-光环无敌间隔", 10f,
                    "亡灵：每隔多少秒，为光环半径内的骷髅玩家（不含死灵法师自身）施加一次无敌效果（奶白金）。\n" +
                    "默认 10。设为 0 或负数关闭。与「亡灵-光环间隔」各自独立计时，\n" +
                    "受「亡灵-光环半径」限制；人类玩家不受该项影响。");
            }
        }

        // ---------------- M 配置（新增）----------------
        public class MConfig
        {
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            public ConfigEntry<float> SufferMultiplier { get; private set; }
            public ConfigEntry<float> CleanIntervalSeconds { get; private set; }
            public ConfigEntry<float> CleanDeduct { get; private set; }
            public ConfigEntry<bool> ToleranceEnabled { get; private set; }
            public ConfigEntry<float> ToleranceIntervalSeconds { get; private set; }
            public ConfigEntry<float> ToleranceReduce { get; private set; }
            /// <summary>
            /// Binds the M role's entries under the "M" section. These are stamina gained from
            /// negative statuses, a periodic loss of stamina when no such status is present, and
            /// periodic tolerance reductions.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "M", "启用职业", true,
                    "是否启用 M 职业。");
                MaxPlayers = BindL(config, "M", "最大人数", 1,
                    "M 最多分配给几名玩家。设为 0 表示不限制。");
                MinPlayers = BindL(config, "M", "最小人数", 0,
                    "M 最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "M", "抽取权重", 10,
                    "随机分配时 M 被抽中的权重。");

                // 享受（受伤获得体力）
                SufferMultiplier = BindL(config, "M", "享受-倍率", 1f,
                    "享受：M 每受到 1 点下列负面状态时获得的额外体力倍率（默认 1 = 等量）。\n" +
                    "覆盖的负面状态：损伤、中毒、孢子、荆棘、烧伤、冻伤、蛛网、箭、捕蝇草。\n" +
                    "例如 1 = 受到 5 点损伤则获得 5 点额外体力；2 = 获得 10 点；设为 0 关闭该效果。");

                // 享受（周期检测，无任何状态则扣除额外体力）
                CleanIntervalSeconds = BindL(config, "M", "享受-检测间隔", 60f,
                    "享受：每隔多少秒检测一次自身状态（秒）。默认 60。\n" +
                    "若检测时**自身没有任何**下列特定负面状态，则扣除【享受-无状态扣除】的额外体力。\n" +
                    "特定负面状态：损伤、中毒、孢子、荆棘、烧伤、冻伤、蛛网、箭、捕蝇草。设为 0 关闭该效果。");
                // The deduction applies only when the 60-second check finds none of the listed
                // statuses. The description says extra stamina is clamped at 0, so 10 points taken
                // from 4 leaves 0 rather than -6.
                CleanDeduct = BindL(config, "M", "享受-无状态扣除", 0.1f,
                    "享受：上面那次检测「无任何特定负面状态」时扣除的额外体力（0.10 = 10 点）。默认 10 点。\n" +
                    "额外体力下限为 0，不会扣成负数。设为 0 关闭该效果。");

                // 耐受（周期削减常见负面状态）
                ToleranceEnabled = BindL(config, "M", "耐受-启用", true,
                    "耐受：是否启用【耐受】效果。默认 true。");
                ToleranceIntervalSeconds = BindL(config, "M", "耐受-间隔", 10f,
                    "耐受：每隔多少秒削减一次下列特定负面状态（秒）。默认 10。");
                // Tolerance covers six statuses, fewer than the nine listed for enjoyment; web,
                // arrows and flytrap are left out. The description says thorns are reduced only
                // when M is the host.
                ToleranceReduce = BindL(config, "M", "耐受-削减量", 0.05f,
                    "耐受：每次削减的特定负面状态量（0.05 = 5 点）。默认 5 点。设为 0 关闭。\n" +
                    "覆盖：损伤、中毒、孢子、荆棘、烧伤、冻伤。\n" +
                    "注：荆棘属原版「状态数组通道」硬性排除项，仅当 M 就是主机本人时才会真正被削减。");
            }
        }

        // ---------------- 野蛮人（新增）----------------
        public partial class SavageConfig
        {
            /// <summary>
            /// The savage entries are declared with the same private-setter pattern. This file
            /// shows no binding code for them.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            public ConfigEntry<float> CleanseIntervalSeconds { get; private set; }
            public ConfigEntry<float> CleansePoison { get; private set; }
            public ConfigEntry<float> CleanseSpores { get; private set; }
            public ConfigEntry<float> EatDamage { get; private set; }
            public ConfigEntry<bool> CookedNaturalFoodTriggers { get; private set; }
            public ConfigEntry<string> EatBlacklist { get; private set; }
            /// <summary>
            /// Like the other interval entries in this file, BananaIntervalSeconds is a float meant
            /// to hold seconds.
            /// </summary>
            public ConfigEntry<float> BananaIntervalSeconds { get; private set; }
        }
    }
}
