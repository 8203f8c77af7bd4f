/*
 * Binds every tunable for the mage role: role assignment, the periodic scroll grant, how opening a
 * scroll triggers and chains effects, the radius, duration and amount of each random effect, and
 * the weight of each effect. Initialize assigns each entry from ModConfig.BindL under one shared
 * section name, so no entry holds a value until it has run. Amounts use the scale where 1.0 is 100
 * points. Radii and distances are in metres and times in seconds. The effect weights come last,
 * and the entries whose descriptions say dark magic pool only form a separate draw.
 */
using BepInEx.Configuration;

namespace RollOfTheScout
{
    public static partial class ModConfig
    {
        /// <summary>
        /// 法师职业专属配置：绑定全部可调参数。
        /// </summary>
        public partial class MageConfig
        {
            /// <summary>初始化法师配置。</summary>
            public void Initialize(ConfigFile config)
            {
                // None of the bindings below are conditional on this value, so effect tuning stays
                // in the file when the role is switched off.
                Enabled = ModConfig.BindL(config, "法师", "启用职业", true,
                    "是否启用法师职业。");

                MaxPlayers = ModConfig.BindL(config, "法师", "最大人数", 1,
                    "法师最多分配给几名玩家。设为 0 表示不限制。");

                // MinPlayers is a floor that random assignment fills first. Keep it at or below a
                // nonzero MaxPlayers so the floor and the cap can both be met.
                MinPlayers = ModConfig.BindL(config, "法师", "最小人数", 0,
                    "法师最少分配给几名玩家。人数不足时会优先补齐该职业。");

                Weight = ModConfig.BindL(config, "法师", "抽取权重", 10,
                    "随机分配时法师被抽中的权重。");
                // At the 180-second default, each mage receives 20 scrolls per hour (3600 ÷ 180).
                // A value of 0 or less turns granting off rather than granting without pause.
                ScrollIntervalSeconds = ModConfig.BindL(config, "法师", "卷轴-发放间隔", 180f,
                    "魔法卷轴：每隔多少秒为每名法师发放 1 个卷轴（秒）。默认 180（3 分钟）。\n" +
                    "发放优先放入 3 个物品栏空位；三栏全满时在该法师脚下生成（落地后可拾取）。\n" +
                    "设为 0 或负数关闭发放。");
                ScrollItem = ModConfig.BindL(config, "法师", "卷轴-物品", "GuidebookPageScroll Variant",
                    "魔法卷轴：卷轴对应的物品预制体名。\n" +
                    "默认 GuidebookPageScroll Variant（使用后会变成一张教程纸页的卷轴）。");
                // Only human form has a delay bound here. No separate delay entry exists for
                // skeleton form.
                HumanDelaySeconds = ModConfig.BindL(config, "法师", "卷轴-延迟", 3f,
                    "魔法卷轴：人类形态下，打开卷轴后延迟多少秒才触发随机效果（秒）。默认 3。");
                // The two forms pay different self costs each time a scroll is opened: human form
                // adds petrify and skeleton form adds curse. At 0.05 each, ten openings in one
                // form add 50 points.
                HumanPetrify = ModConfig.BindL(config, "法师", "卷轴-人类石化", 0.05f,
                    "魔法卷轴：人类形态每次打开卷轴时，为法师自身增加的石化值（0.05 = 5 点）。设为 0 关闭。");
                SkeletonCurse = ModConfig.BindL(config, "法师", "卷轴-骷髅诅咒", 0.05f,
                    "黑魔法：骷髅形态每次打开卷轴时，为法师自身增加的诅咒（0.05 = 5 点）。设为 0 关闭。");

                // -------- 黑魔法连锁 --------
                ChainChance = ModConfig.BindL(config, "法师", "卷轴-连锁概率", 0.30f,
                    "黑魔法：触发 1 个效果后，再次触发下一个效果的概率（0~1）。默认 0.30（30%）。\n" +
                    "每次连锁触发后都重新按此概率判定是否继续；设为 0 则一次只触发 1 个效果。");
                // ChainChance is rolled again after every effect. At 0.30, a second effect follows
                // 30% of the time and a third 9% (0.30 × 0.30), for about 1.43 effects per scroll
                // on average (1 ÷ 0.70). This interval spaces those follow-ups, so with the
                // 1-second default a three-effect chain ends about 2 seconds after the first
                // effect.
                ChainIntervalSeconds = ModConfig.BindL(config, "法师", "卷轴-连锁间隔", 1f,
                    "黑魔法：连锁触发时，下一个效果相对上一个效果的延迟（秒）。默认 1。\n" +
                    "用于避免一次性触发过多效果、降低瞬时性能损耗。设为 0 则几乎立即（约下一帧）连续结算。");

                // ======================================================
                // 魔法卷轴随机效果
                // ======================================================

                // -------- 【强化】--------
                BuffRadius = ModConfig.BindL(config, "法师", "强化-半径", 15f,
                    "【强化】作用半径（米），含自己。默认 15。");

                // -------- 【激化】--------
                StaminaRadius = ModConfig.BindL(config, "法师", "激化-半径", 15f,
                    "【激化】作用半径（米），含自己。默认 15。");

                // -------- 【固化】--------
                InvincibleRadius = ModConfig.BindL(config, "法师", "固化-半径", 15f,
                    "【固化】作用半径（米），含自己。默认 15。");

                // -------- 【点化】--------
                EnlightenRadius = ModConfig.BindL(config, "法师", "点化-半径", 10f,
                    "【点化】作用半径（米）。默认 10。不含自己。");
                // Enlighten gives 0.5 (50 points) of extra stamina to each player within 10 m,
                // excluding the mage. That is the largest single stamina amount bound in this
                // method.
                EnlightenStamina = ModConfig.BindL(config, "法师", "点化-额外体力", 0.5f,
                    "【点化】每次为半径内每名玩家增加的额外体力（0.5 = 50 点）。设为 0 关闭该项。");

                // -------- 【净化】/【治愈】 --------
                CleanseRadius = ModConfig.BindL(config, "法师", "净化-半径", 10f,
                    "【净化】作用半径（米），含自己。默认 10。");
                // The total removed per status is duration × rate: 5 s × 0.025 = 0.125, so each
                // curable status drops by 12.5 points.
                CleanseDuration = ModConfig.BindL(config, "法师", "净化-时长", 5f,
                    "【净化】持续时间（秒）。默认 5。期间每秒对负面状态 -「净化-每秒」。");
                CleansePerSecond = ModConfig.BindL(config, "法师", "净化-每秒", 0.025f,
                    "【净化】每秒为半径内每名玩家清除的负面状态量（0.025 = 2.5 点）。\n" +
                    "作用于可治愈的负面状态（损伤/饥饿/寒冷/中毒/困倦/过热/孢子/蛛网/捕蝇草）。设为 0 关闭。");
                HealRadius = ModConfig.BindL(config, "法师", "治愈-半径", 15f,
                    "【治愈】作用半径（米），含自己。默认 15。");
                // Heal only touches injury but runs twice as long as cleanse: 10 s × 0.025 = 0.25,
                // so each player in range loses 25 points of injury.
                HealDuration = ModConfig.BindL(config, "法师", "治愈-时长", 10f,
                    "【治愈】持续时间（秒）。默认 10。期间每秒对损伤 -「治愈-每秒」。");
                HealPerSecond = ModConfig.BindL(config, "法师", "治愈-每秒", 0.025f,
                    "【治愈】每秒为半径内每名玩家清除的损伤量（0.025 = 2.5 点）。设为 0 关闭。");

                // -------- 【反重】 --------
                AntiGravRadius = ModConfig.BindL(config, "法师", "反重-半径", 20f,
                    "【反重】作用半径（米），含自己。默认 20。");
                // Duration divided by interval sets roughly how many fields each player in range
                // gets. The defaults of 10 ÷ 5 give about two.
                AntiGravDuration = ModConfig.BindL(config, "法师", "反重-时长", 10f,
                    "【反重】持续时间（秒）。默认 10。期间每「反重-间隔」秒在脚下生成 1 个反重力场。");
                AntiGravInterval = ModConfig.BindL(config, "法师", "反重-间隔", 5f,
                    "【反重】每隔多少秒在半径内每名玩家脚下生成 1 个反重力场（秒）。默认 5。");
                // Per the description, this name is only a fallback. The prefab's registered name
                // found in the scene is tried first.
                AntiGravPrefab = ModConfig.BindL(config, "法师", "反重-预制体", "AntiSphere",
                    "【反重】每次生成的反重力场预制体名。\n" +
                    "默认 AntiSphere（与反重力炮开炮生成的反重力场同一个预制体）。留空则本效果失效。\n" +
                    "实现：该预制体在游戏内的注册名会先在场景中查找并解析，找不到时才退回本配置名。");

                // -------- 【传送】 --------
                TeleportRadius = ModConfig.BindL(config, "法师", "传送-半径", 10f,
                    "【传送】被传送的玩家选取半径（米），含自己。默认 10。");
                // Two distances are involved. TeleportRadius picks who is moved (players within 10
                // m of the mage, including the mage), and this minimum picks the destination: a
                // random player at least 50 m away.
                TeleportMinDistance = ModConfig.BindL(config, "法师", "传送-最小距离", 50f,
                    "【传送】目标玩家与法师的最小距离（米）。默认 50。\n" +
                    "即把半径内玩家传送到「离法师 50 米以外」的随机一名玩家处。");

                // -------- 【苏生】【还魂】 --------
                ReviveDistance = ModConfig.BindL(config, "法师", "复活-距离", 1.5f,
                    "【苏生】/【还魂】复活玩家时，复活点相对法师的偏移距离（米）。默认 1.5（即「自己身边」）。");

                // -------- 【血祭】【献祭】 --------
                BloodRadius = ModConfig.BindL(config, "法师", "血祭-半径", 15f,
                    "【血祭】作用半径（米）。默认 15。");
                // Each human in range trades health for stamina: +0.10 injury (10 points) and,
                // from the next entry, +0.20 extra stamina (20 points).
                BloodInjury = ModConfig.BindL(config, "法师", "血祭-人类损伤", 0.10f,
                    "【血祭】为半径内每名人类玩家增加的损伤（0.10 = 10 点）。设为 0 关闭。");
                BloodStamina = ModConfig.BindL(config, "法师", "血祭-人类体力", 0.20f,
                    "【血祭】为半径内每名人类玩家增加的额外体力（0.20 = 20 点）。设为 0 关闭。");
                // The mage's own gains scale with the number of players hit. With 3 targets, the
                // mage gets 3 × 0.025 = 0.075 curse (7.5 points) and 3 × 0.25 = 0.75 extra stamina
                // (75 points).
                BloodSelfCursePerTarget = ModConfig.BindL(config, "法师", "血祭-自身每人诅咒", 0.025f,
                    "【血祭】每有 1 名玩家受影响，为法师自身增加的诅咒（0.025 = 2.5 点）。设为 0 关闭。");
                BloodSelfStaminaPerTarget = ModConfig.BindL(config, "法师", "血祭-自身每人体力", 0.25f,
                    "【血祭】每有 1 名玩家受影响，为法师自身增加的额外体力（0.25 = 25 点）。设为 0 关闭。");

                // Unlike most radius effects, this effect does not include the caster, so the
                // mage is not counted as a target.
                SacrificeRadius = ModConfig.BindL(config, "法师", "献祭-半径", 15f,
                    "【献祭】作用半径（米）。默认 15。");
                // This is an item prefab name, not an effect id. The host spawns the item and
                // passes it to one random target through the vanilla feeding path.
                SacrificeItem = ModConfig.BindL(config, "法师", "献祭-物品", "Cursed Skull",
                    "【献祭】对半径内随机 1 名玩家「使用」的物品预制体名。\n" +
                    "默认 Cursed Skull（诅咒头骨）。实现：主机生成该物品并通过原版喂食通道交给目标玩家使用。\n" +
                    "留空则本效果只给自己上增益、不对目标生效。");
                SacrificeSelfCurse = ModConfig.BindL(config, "法师", "献祭-自身诅咒", 0.05f,
                    "【献祭】为法师自身增加的诅咒（0.05 = 5 点）。设为 0 关闭。");

                // -------- 【易位】 --------
                SwapMinDistance = ModConfig.BindL(config, "法师", "易位-最小距离", 50f,
                    "【易位】互换位置的目标玩家与法师的最小距离（米）。默认 50。\n" +
                    "若没有符合条件的玩家，则改为获得 1 个曲迁菇。");

                // -------- 【天灾】 --------
                DisasterLifetime = ModConfig.BindL(config, "法师", "天灾-存在时长", 5f,
                    "【天灾】龙卷风存在时长（秒），到时由主机销毁。默认 5。");

                // -------- 【虫灾】 --------
                PlagueRadius = ModConfig.BindL(config, "法师", "虫灾-半径", 15f,
                    "【虫灾】作用半径（米），含自己。默认 15。");
                // This height is measured above each player in the 15 m radius, so every target
                // gets its own beetle overhead rather than all beetles sharing one spawn point.
                PlagueHeight = ModConfig.BindL(config, "法师", "虫灾-生成高度", 2.5f,
                    "【虫灾】甲虫在每名玩家「头顶上方」生成的高度（米）。默认 2.5。");

                // -------- 【尸变】 --------
                CorpseRadius = ModConfig.BindL(config, "法师", "尸变-半径", 15f,
                    "【尸变】作用半径（米），不含自己。默认 15。");
                // Spores go to one random human in range, excluding the mage. At 1.0 (100 points),
                // this is the largest single status amount bound for the role.
                CorpseSpores = ModConfig.BindL(config, "法师", "尸变-孢子", 1f,
                    "【尸变】为半径内随机 1 名人类玩家增加的孢子（1 = 100 点）。设为 0 关闭。");
                CorpseSelfCurse = ModConfig.BindL(config, "法师", "尸变-自身诅咒", 0.025f,
                    "【尸变】为法师自身增加的诅咒（0.025 = 2.5 点）。设为 0 关闭。");
                // This distance is used only as a fallback. When the radius holds no eligible
                // human, a zombie appears this many metres from the mage instead of spores being
                // applied.
                CorpseZombieDistance = ModConfig.BindL(config, "法师", "尸变-僵尸距离", 3f,
                    "【尸变】半径内没有符合条件的人类玩家时，改为在法师「半径多少米外」生成 1 只僵尸。默认 3。");

                // -------- 【还魂】 --------
                RevenantDistance = ModConfig.BindL(config, "法师", "还魂-领队距离", 10f,
                    "【还魂】无死亡玩家可复活时，在法师「面前多少米处」生成 1 名童军领队（米）。默认 10。");
                // Revenant has a similar fallback. With no dead player to revive, a scoutmaster
                // spawns 10 m in front of the mage, chases it for these 15 seconds, then leaves.
                RevenantChaseTime = ModConfig.BindL(config, "法师", "还魂-追击时间", 15f,
                    "【还魂】童军领队强制追击法师的时长（秒）。默认 15，超时后领队停止追击并自行离去（同原版喇叭机制）。");

                // -------- 【反噬】 --------
                BacklashRadius = ModConfig.BindL(config, "法师", "反噬-半径", 15f,
                    "【反噬】作用半径（米），含自己。默认 15。");
                // Backlash hits everyone in range, the mage included. Each player gets 0.10 curse
                // here and 0.10 petrify from the next entry, 10 points of each.
                BacklashCurse = ModConfig.BindL(config, "法师", "反噬-诅咒", 0.10f,
                    "【反噬】为半径内每名玩家增加的诅咒（0.10 = 10 点）。设为 0 关闭。");
                BacklashPetrify = ModConfig.BindL(config, "法师", "反噬-石化", 0.10f,
                    "【反噬】为半径内每名玩家增加的石化（0.10 = 10 点）。设为 0 关闭。");

                // -------- 各效果权重（黑魔法权重单独成池）--------
                WeightBuff = ModConfig.BindL(config, "法师", "权重-强化", 10,
                    "【强化】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                // Every effect weight defaults to 10, so effects in the same pool start equally
                // likely. Raising one to 20 makes it twice as likely as each weight-10 peer, and 0
                // removes it.
                WeightStamina = ModConfig.BindL(config, "法师", "权重-激化", 10,
                    "【激化】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                WeightInvincible = ModConfig.BindL(config, "法师", "权重-固化", 10,
                    "【固化】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                WeightEnlighten = ModConfig.BindL(config, "法师", "权重-点化", 10,
                    "【点化】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                WeightCleanse = ModConfig.BindL(config, "法师", "权重-净化", 10,
                    "【净化】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                WeightHeal = ModConfig.BindL(config, "法师", "权重-治愈", 10,
                    "【治愈】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                WeightAntiGrav = ModConfig.BindL(config, "法师", "权重-反重", 10,
                    "【反重】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                WeightTeleport = ModConfig.BindL(config, "法师", "权重-传送", 10,
                    "【传送】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                WeightRevive = ModConfig.BindL(config, "法师", "权重-苏生", 10,
                    "【苏生】被随机抽中的权重。设为 0 则该效果不会被抽中。");
                // The descriptions from here to backlash mark eight effects as dark magic pool
                // only. At 10 each, they add 80 to that pool's weight total.
                WeightBlood = ModConfig.BindL(config, "法师", "权重-血祭", 10,
                    "【血祭】被随机抽中的权重（仅黑魔法池）。设为 0 则该效果不会被抽中。");
                WeightSacrifice = ModConfig.BindL(config, "法师", "权重-献祭", 10,
                    "【献祭】被随机抽中的权重（仅黑魔法池）。设为 0 则该效果不会被抽中。");
                WeightSwap = ModConfig.BindL(config, "法师", "权重-易位", 10,
                    "【易位】被随机抽中的权重（仅黑魔法池）。设为 0 则该效果不会被抽中。");
                WeightDisaster = ModConfig.BindL(config, "法师", "权重-天灾", 10,
                    "【天灾】被随机抽中的权重（仅黑魔法池）。设为 0 则该效果不会被抽中。");
                WeightPlague = ModConfig.BindL(config, "法师", "权重-虫灾", 10,
                    "【虫灾】被随机抽中的权重（仅黑魔法池）。设为 0 则该效果不会被抽中。");
                WeightCorpse = ModConfig.BindL(config, "法师", "权重-尸变", 10,
                    "【尸变】被随机抽中的权重（仅黑魔法池）。设为 0 则该效果不会被抽中。");
                WeightRevenant = ModConfig.BindL(config, "法师", "权重-还魂", 10,
                    "【还魂】被随机抽中的权重（仅黑魔法池）。设为 0 则该效果不会被抽中。");
                // Backlash is the last weight bound. A new effect needs its own weight entry added
                // in this block to be drawn.
                WeightBacklash = ModConfig.BindL(config, "法师", "权重-反噬", 10,
                    "【反噬】被随机抽中的权重（仅黑魔法池）。设为 0 则该效果不会被抽中。");
            }
        }
    }
}
