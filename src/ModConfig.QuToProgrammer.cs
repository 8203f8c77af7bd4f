/*
 * Registers the BepInEx settings for the 区, 太空人 and 榔王 roles, and declares the settings for
 * ProgrammerConfig. Each nested config class holds ConfigEntry properties with private setters.
 * Its Initialize method fills them by calling BindL with the ConfigFile, a section name equal to
 * the role name, a Chinese key, a default value and a Chinese description. Because these are
 * reference-typed auto-properties, each one stays null until its owner's Initialize has run, so
 * Initialize must be called with the ConfigFile before anything reads .Value. The descriptions set
 * the units: float amounts are fractions where 1 means 100 points, intervals are in seconds and
 * radii in meters.
 */
using BepInEx.Configuration;

namespace RollOfTheScout
{
    public static partial class ModConfig
    {
        /// <summary>
        /// 「区」职业配置。
        /// 段名统一为中文「区」，条目键名统一为中文。
        /// </summary>
        public partial class QuConfig
        {
            /// <summary>
            /// Radius in meters used only for the speed and infinite-stamina thresholds, which
            /// count living 区 including the player. It is a different radius from ManyQuQuRadius
            /// (30 m by default), which feeds the stack count. Its binding's description says this.
            /// </summary>
            public ConfigEntry<float> ManyQuThresholdRadius { get; private set; }
            /// <summary>
            /// Caps the 好多区 stack count. Stacks are worms in the inventory plus 区 within
            /// ManyQuQuRadius, not counting the player, and a value of 0 or less means no cap.
            /// Example: 2 worms and 3 nearby 区 give 5 stacks, capped to 4. At the 0.025 defaults
            /// that is 0.1 hunger removed and 0.1 extra stamina per tick.
            /// </summary>
            public ConfigEntry<int> ManyQuMaxStacks { get; private set; }
            /// <summary>
            /// Worm count at which the player gets one extra speed effect. With the default of 3,
            /// holding 3 or more worms qualifies.
            /// </summary>
            public ConfigEntry<int> ManyQuSpeedWormCount { get; private set; }
            /// <summary>
            /// Number of living 区 within ManyQuThresholdRadius, counting the player, that grants
            /// one speed effect. The default is 3, so the player plus two others qualify.
            /// </summary>
            public ConfigEntry<int> ManyQuSpeedQuCount { get; private set; }
            /// <summary>
            /// Same head count as the speed threshold, but reaching it grants infinite stamina. The
            /// default of 4 matches the default MaxPlayers of 4, so every 区 must be within range.
            /// </summary>
            public ConfigEntry<int> ManyQuInfiniteQuCount { get; private set; }
            // 区毒不食子
            public ConfigEntry<bool> ToxinEnabled { get; private set; }
            /// <summary>
            /// Curse added to a 区 for each worm it eats, cooked or not. With the 0.1 default, each
            /// worm adds 10 points of curse.
            /// </summary>
            public ConfigEntry<float> ToxinCurse { get; private set; }

            /// <summary>注入 BepInEx ConfigFile 并绑定「区」段条目（中文键名）。</summary>
            public void Initialize(ConfigFile config)
            {
                // The default literals use the same type as the target entries, such as 0.5f and
                // 7f for float settings and plain integers for int settings. Keep that in step
                // when editing a default.
                Enabled = BindL(config, "区", "启用职业", true,
                    "是否启用「区」职业。");
                // A value of 0 removes the cap. The default of 4 leaves room for the 3 and 4
                // head-count thresholds of 好多区 and for the extra 区 that 区块链 conversions create.
                MaxPlayers = BindL(config, "区", "最大人数", 4,
                    "本局最多分配多少名区。0 = 不限制。默认 4。\n" +
                    "【好多区】按「自身半径内（见『好多区-阈值半径』）区的存活人数（**含自己**）」（≥3 / ≥4）结算加成，\n" +
                    "且【区块链】会把孢子过量的玩家强制转职成区，需要邻近能凑出多名区，故默认给到 4。");
                // Minimum count that random assignment fills first. The default of 0 means the
                // role is never forced.
                MinPlayers = BindL(config, "区", "最小人数", 0,
                    "本局至少分配多少名区（用于随机分配时优先补齐）。默认 0。");
                // Relative weight in the random role draw. 区 uses 10 here, while the 榔王
                // description calls 区 a spreading role in the 5 tier.
                Weight = BindL(config, "区", "抽取权重", 10,
                    "随机分配时「区」被抽中的权重。默认 10。");

                // Turns the slippery-climb effect on or off. Its description explains why climbing
                // is not slowed: climbMod is set on the climber's own client every frame and is
                // not synced, so the host cannot change it. Instead, the climber is periodically
                // forced to let go.
                ClimbEnabled = BindL(config, "区", "攀爬-启用", true,
                    "【！？区区？！】是否启用「攀爬时固定有雨林下雨湿滑」效果。默认 true。\n" +
                    "原版「攀爬速度」与「攀爬体力消耗倍率」都在**攀爬者自己的客户端**上结算（`data.climbMod` 不网络同步、\n" +
                    "每帧被属主按本机射线覆盖），主机**无法改写** → 「速度减慢」**已放弃实现**。\n" +
                    "现改为「周期性强制脱手」（见下两项），由「必须重新抓墙、把同一段高度再爬一次」等效实现「体力消耗增加」。");
                // Seconds of continuous climbing before a forced release. A value of 0 or less
                // turns it off. The timer counts only while isClimbing is true and resets when it
                // turns false, so the next release needs a fresh 0.5 s of climbing at the default.
                ClimbInterval = BindL(config, "区", "攀爬-间隔", 0.5f,
                    "【！？区区？！】攀爬期间，每隔多少秒强制中断一次攀爬（秒）。默认 0.5。设为 0 或负数关闭。\n" +
                    "中断后角色会脱手（掉落 / 需重新抓墙恢复攀爬），从而**等效额外消耗体力**。\n" +
                    "计时只在「正在攀爬」时累计：一旦被中断（`isClimbing` 变假）即清零，故不会在脱手后空转，\n" +
                    "而是等玩家重新抓墙并再爬满该间隔后才会再次触发。");
                // When true, only natural rock walls cause the forced release. Ropes and chains
                // (isRopeClimbing), vines (isVineClimbing) and ClimbHandle pitons or picks are
                // exempt. When false, every kind of climbing can trigger it.
                ClimbIgnoreAids = BindL(config, "区", "攀爬-忽略攀爬物", true,
                    "【！？区区？！】攀爬时若**借助已放置/已挂载的攀爬物**（藤蔓 / 绳索 / 反重绳索 / 锁链 / 岩钉），是否**不触发**强制脱手。默认 true。\n" +
                    "true = 只有**自然岩壁**（原版 `isClimbing`）才会「湿滑」脱手；\n" +
                    "      借助上述攀爬物（绳索 / 反重绳索 / 锁链 → `isRopeClimbing`；藤蔓 → `isVineClimbing`；\n" +
                    "      岩钉锤入后变成的攀爬钉 / 镐 → 悬挂在 `ClimbHandle`）时**不脱手**。\n" +
                    "false = 任何攀爬（自然岩壁 / 绳索 / 藤蔓）都会脱手。");
                // Controls whether a cooked worm spawns at the body when a 区 truly dies.
                DeathWormEnabled = BindL(config, "区", "死亡生成虫儿-启用", true,
                    "【！？区区？！】区真正死亡时，是否在尸体处生成一只**烤熟的**早起虫儿。默认 true。");

                // Turns 分解者 on or off. When on, picking up an item from DecomposerItems destroys
                // the item and lowers the picker's hunger.
                DecomposerEnabled = BindL(config, "区", "分解者-启用", true,
                    "【分解者】是否启用：拾取下方物品池中的物品时，物品直接消失并使自身饥饿下降。默认 true。");
                // Hunger removed on each 分解者 trigger. At the 0.05 default, that is 5 points,
                // applied as a negative change.
                DecomposerHunger = BindL(config, "区", "分解者-饥饿", 0.05f,
                    "【分解者】每次触发时自身**减少**的饥饿（0.05 = 5 点，负向下发）。默认 0.05。");
                // Comma-separated list of prefab names. Its description says names starting with
                // GuidebookPage are matched by prefix in code, so the two page entries here are
                // only documentation. It also says misspelled or unknown names are skipped.
                DecomposerItems = BindL(config, "区", "分解者-物品池",
                    "Berrynana Peel Pink Variant,Berrynana Peel Blue Variant,Berrynana Peel Brown Variant,Berrynana Peel Yellow,FireWood,Torch,Mushroom Lace Poison,Mushroom Cluster Poison,Mushroom Normie Poison,BounceShroom,ShelfShroom,CloudFungus,WarpFungus,HealingPuffShroom,CactusBall,MagicBean,Guidebook,GuidebookPageScroll Variant,GuidebookPage,BookOfBones",
                    "【分解者】会把拾取物直接分解掉的物品清单（英文逗号分隔的预制体名）。默认 = \n" +
                    "四种香蕉皮、木棍、火把、三种有毒蘑菇（喇叭菇 / 银针菇 / 馒头菇的有毒变种）、\n" +
                    "弹力菇、踏板菇、云雾菇、曲迁菇、灵药菇、仙人球、魔豆、旅行指南、卷轴、骸骨之书。\n" +
                    "⚠ 撕下的书页（含卷轴使用后生成的纸页）**不需要**写进本清单：它们的预制体名统一以\n" +
                    "`GuidebookPage` 开头（实测为 `GuidebookPage_0_Intro` / `GuidebookPage_3_Revival` /\n" +
                    "`GuidebookPage_10_Sleepy` / `GuidebookPage_7_BurningSun` …，各版本的编号与名称会变），\n" +
                    "代码里按该前缀统一命中，因此本清单里的 `GuidebookPage` / `GuidebookPageScroll Variant` 仅为\n" +
                    "文档说明用途。写错或未实装的名称会被自动跳过。");

                // Master switch for the whole 区块链 cycle: spore clearing, spore spreading,
                // conversion and worm rewards.
                BlockchainEnabled = BindL(config, "区", "区块链-启用", true,
                    "【区块链】是否启用。默认 true。");
                // Each tick clears the 区's own spores, adds spores to nearby non-区 players and
                // checks for conversion. The default is one tick every 7 seconds.
                BlockchainInterval = BindL(config, "区", "区块链-间隔", 7f,
                    "【区块链】每隔多少秒结算一次「自身清除孢子 + 半径内其他玩家增加孢子 + 传染判定」（秒）。默认 7。");
                // Spores cleared from the 区 itself each tick. A value of 1 equals 100 points,
                // which empties the meter, and 0 turns it off.
                BlockchainSelfSporeClear = BindL(config, "区", "区块链-自身清除孢子", 1f,
                    "【区块链】每次结算为**自身**清除的孢子量（1 = 100 点，足以清空）。默认 1。设为 0 关闭。");
                // Spores added to each non-区 player inside BlockchainRadius. This does not stack
                // per 区: a player near two 区 still gains 0.025 (2.5 points) per tick, not 0.05.
                BlockchainAllySpore = BindL(config, "区", "区块链-同伴孢子", 0.025f,
                    "【区块链】每次结算为半径内「除区以外」的所有玩家增加的孢子（0.025 = 2.5 点）。默认 0.025。\n" +
                    "**多名区不叠加**：只要玩家 10 米内有任意存活区就加一次，而不是按区数量反复叠加。");
                // Radius that covers both the spore spreading and the conversion check. The
                // default is 10 m.
                BlockchainRadius = BindL(config, "区", "区块链-作用半径", 10f,
                    "【区块链】作用半径（米）：半径内的其他玩家获得孢子，半径内孢子过量的玩家会被强制转职成区。默认 10。");
                // Extra spores a player gains for each worm a 区 feeds them. At the 0.15 default,
                // that is 15 points, cooked or raw.
                BlockchainFeedSpore = BindL(config, "区", "区块链-喂食孢子", 0.15f,
                    "【区块链】区每喂其他玩家食用 1 只早起虫儿（无论是否烤熟），额外使被喂玩家增加的孢子（0.15 = 15 点）。默认 0.15。");
                // When enabled, a player at or above BlockchainConvertThreshold who is inside the
                // radius is forced into the 区 role.
                BlockchainConvertEnabled = BindL(config, "区", "区块链-传染启用", true,
                    "【区块链】孢子值达到阈值且位于半径内的玩家是否会被**强制转职成区**。默认 true。");
                // Spore level needed for conversion. The default of 0.5 equals 50 points.
                BlockchainConvertThreshold = BindL(config, "区", "区块链-传染阈值", 0.5f,
                    "【区块链】传染所需的孢子阈值（0.5 = 50 点）。默认 0.5。");
                // When true, each successful conversion gives one worm to every 区 on the field,
                // not just the one that caused it.
                BlockchainRewardWorm = BindL(config, "区", "区块链-奖励虫儿", true,
                    "【区块链】每次成功把其他玩家传染成区时，是否让**场上所有区**各获得 1 只早起虫儿。默认 true。");

                // Switch for the 好多区 bonuses: worms earned from 分解者, stack-based hunger and
                // stamina, and the speed and infinite-stamina thresholds.
                ManyQuEnabled = BindL(config, "区", "好多区-启用", true,
                    "【好多区】是否启用。默认 true。");
                // Each player counts separately: every N 分解者 triggers earn one worm. With the
                // default of 5, the 5th, 10th and 15th pickups each earn a worm, and 0 turns this
                // off.
                ManyQuTriggerCount = BindL(config, "区", "好多区-触发次数", 5,
                    "【好多区】自身每触发多少次【分解者】，就获得 1 只早起虫儿（各玩家独立计数）。默认 5。设为 0 关闭。");
                // Seconds between stack settlements. The default is one every 60 seconds.
                ManyQuInterval = BindL(config, "区", "好多区-间隔", 60f,
                    "【好多区】每隔多少秒结算一次「虫儿 / 区 数量」加成（秒）。默认 60。");
                // Hunger removed per stack. At the 0.025 default, 4 stacks remove 0.1, or 10
                // points.
                ManyQuHunger = BindL(config, "区", "好多区-减饥饿", 0.025f,
                    "【好多区】每 1 个「虫儿或附近区」为自身减少的饥饿（0.025 = 2.5 点）。默认 0.025。");
                // Extra stamina added per stack, using the same per-stack rule as ManyQuHunger.
                ManyQuStamina = BindL(config, "区", "好多区-额外体力", 0.025f,
                    "【好多区】每 1 个「虫儿或附近区」为自身增加的额外体力（0.025 = 2.5 点）。默认 0.025。");
                // Radius for counting other 区 toward stacks. This count excludes the player,
                // unlike the threshold count.
                ManyQuQuRadius = BindL(config, "区", "好多区-区半径", 30f,
                    "【好多区】「自身半径多少米内的区」也计入加成（米）。默认 30。");
                ManyQuThresholdRadius = BindL(config, "区", "好多区-阈值半径", 20f,
                    "【好多区】「加速 / 无限体力」阈值判定时，统计「自身半径多少米内存活的区人数（**含自己**）」所用的半径（米）。默认 20。\n" +
                    "（与上面「好多区-区半径」30m 是两套半径：后者用于计算层数，本项用于判定加速 / 无限体力。）");
                ManyQuMaxStacks = BindL(config, "区", "好多区-最大层数", 4,
                    "【好多区】加成最多叠加多少层。默认 4。\n" +
                    "层数 = 物品栏中的早起虫儿数 + 自身半径内（见「好多区-区半径」）的区数（不含自己），\n" +
                    "超过本值后按本值封顶（每层 = 「好多区-减饥饿」的饥饿 + 「好多区-额外体力」的额外体力）。\n" +
                    "设为 0 或负数 = 不限制层数。");
                ManyQuSpeedWormCount = BindL(config, "区", "好多区-加速虫儿数", 3,
                    "【好多区】物品栏中早起虫儿数量达到该值时，额外获得一次**加速**效果。默认 3。");
                ManyQuSpeedQuCount = BindL(config, "区", "好多区-加速区数", 3,
                    "【好多区】「自身『好多区-阈值半径』内存活的区人数（含自己）」达到该值时，额外获得一次**加速**效果。默认 3。");
                ManyQuInfiniteQuCount = BindL(config, "区", "好多区-无限体力区数", 4,
                    "【好多区】「自身『好多区-阈值半径』内存活的区人数（含自己）」达到该值时，再额外获得一次**无限体力**效果。默认 4。");

                ToxinEnabled = BindL(config, "区", "区毒不食子-启用", true,
                    "【区毒不食子】是否启用。默认 true。");
                // One worm at the default adds 0.1 curse. Eating three adds 0.3.
                ToxinCurse = BindL(config, "区", "区毒不食子-诅咒", 0.1f,
                    "【区毒不食子】区每食用 1 只早起虫儿（无论是否烤熟），自身增加的诅咒（0.10 = 10 点）。默认 0.10。");
            }
        }

        /// <summary>
        /// 「太空人」职业配置。
        /// 段名统一为中文「太空人」，条目键名统一为中文。
        /// </summary>
        public class AstronautConfig
        {
            /// <summary>
            /// Enabled, MaxPlayers, MinPlayers and Weight follow the same role-assignment pattern
            /// as the other role classes, with a MaxPlayers of 0 meaning no limit.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }

            // ===== 轻飘飘 =====
            public ConfigEntry<int> FloatInitialBalloons { get; private set; }
            /// <summary>
            /// Seconds between periodic balloon attachments. The default of 120 s is two minutes,
            /// and 0 turns the periodic part off while still allowing the initial balloons.
            /// </summary>
            public ConfigEntry<float> FloatIntervalSeconds { get; private set; }
            /// <summary>
            /// Balloons attached on each periodic tick. The default is 2.
            /// </summary>
            public ConfigEntry<int> FloatBalloonsPerTick { get; private set; }
            /// <summary>
            /// 是否让太空人拾取「气球 / 气球束」时**直接消失**（不进物品栏）。
            /// </summary>
            public ConfigEntry<bool> FloatPickupDisappear { get; private set; }

            // ===== 飞起来 =====
            public ConfigEntry<bool> FlyEnabled { get; private set; }
            /// <summary>
            /// The rocketpack roll is checked first. A success removes the picked-up item and
            /// spawns a rocketpack at the player's feet, and a value of 0 turns this branch off.
            /// </summary>
            public ConfigEntry<float> FlyRocketpackChance { get; private set; }
            /// <summary>
            /// Checked only when the rocketpack branch misses. A success removes the item and
            /// spawns a jetpack at the player's feet.
            /// </summary>
            public ConfigEntry<float> FlyJetpackChance { get; private set; }
            /// <summary>
            /// Food means items tagged Berry, Mushroom or PackagedFood, or with CookedAmount of at
            /// least 1. When false, these items and blacklisted items skip the roll entirely.
            /// </summary>
            public ConfigEntry<bool> FlyIncludeFood { get; private set; }
            /// <summary>
            /// Prefab names that are never turned into packs. The list includes the two packs
            /// themselves, so a picked-up pack cannot be replaced by another pack.
            /// </summary>
            public ConfigEntry<string> FlyBlacklist { get; private set; }

            // ===== 太空食品安全 =====
            public ConfigEntry<float> FoodSafetyPoison { get; private set; }
            /// <summary>
            /// Prefab names exempt from the poison. An empty string exempts nothing, so both
            /// default items would then poison too.
            /// </summary>
            public ConfigEntry<string> FoodSafetyBlacklist { get; private set; }

            // ===== NASA =====
            public ConfigEntry<float> NasaIntervalSeconds { get; private set; }
            /// <summary>
            /// Hot value removed each NASA tick. At the 0.05 default, that is 5 points every 5 s,
            /// or 60 points per minute.
            /// </summary>
            public ConfigEntry<float> NasaHotReduce { get; private set; }
            /// <summary>
            /// Cold counterpart of NasaHotReduce, on the same tick and default.
            /// </summary>
            public ConfigEntry<float> NasaColdReduce { get; private set; }
            /// <summary>
            /// Added on top of each gain in web, flytrap or curse. Example: gaining 10 curse
            /// results in 12.5 at the 0.025 default, and 0 turns this off.
            /// </summary>
            public ConfigEntry<float> NasaExtraBonus { get; private set; }

            /// <summary>注入 BepInEx ConfigFile 并绑定「太空人」段条目（中文键名 + 中文描述含单位说明）。</summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "太空人", "启用职业", true,
                    "是否启用太空人职业。");
                MaxPlayers = BindL(config, "太空人", "最大人数", 1,
                    "太空人最多分配给几名玩家。设为 0 表示不限制。");
                MinPlayers = BindL(config, "太空人", "最小人数", 0,
                    "太空人最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "太空人", "抽取权重", 10,
                    "随机分配时太空人被抽中的权重。");

                // ---- 轻飘飘 ----
                FloatInitialBalloons = BindL(config, "太空人", "轻飘飘-初始气球数", 2,
                    "【轻飘飘】开局初始为太空人绑上的气球个数。默认 2。设为 0 关闭初始气球。");
                FloatIntervalSeconds = BindL(config, "太空人", "轻飘飘-间隔", 120f,
                    "【轻飘飘】每隔多少秒再次为该太空人绑上气球（秒）。默认 120（2 分钟）。设为 0 关闭周期绑气球。");
                FloatBalloonsPerTick = BindL(config, "太空人", "轻飘飘-每次气球数", 2,
                    "【轻飘飘】每到「轻飘飘-间隔」时为该太空人绑上的气球个数。默认 2。");
                FloatPickupDisappear = BindL(config, "太空人", "轻飘飘-拾取气球消失", true,
                    "【轻飘飘】太空人拾取「气球 Balloon」或「一束气球 BalloonBunch」时，物品是否直接消失（不进物品栏）。\n" +
                    "默认 true。设为 false 则按原版正常拾取。");

                // ---- 飞起来 ----
                FlyEnabled = BindL(config, "太空人", "飞起来-启用", true,
                    "【飞起来】是否启用。默认 true。");
                FlyRocketpackChance = BindL(config, "太空人", "飞起来-火箭背包概率", 0.2f,
                    "【飞起来】拾取物品时变为火箭背包 Rocketpack 的概率（0.20 = 20%）。\n" +
                    "概率判定成功时：拾取的物品直接消失，并在脚下生成 1 个火箭背包。默认 0.20。设为 0 关闭该分支。");
                FlyJetpackChance = BindL(config, "太空人", "飞起来-喷气背包概率", 0.1f,
                    "【飞起来】拾取物品时变为喷气背包 Jetpack 的概率（0.10 = 10%）。\n" +
                    "先判定火箭背包分支，未命中时再判定本分支。命中时拾取物品消失并在脚下生成喷气背包。默认 0.10。设为 0 关闭该分支。");
                FlyIncludeFood = BindL(config, "太空人", "飞起来-对食物物品也生效", false,
                    "【飞起来】是否让「食物物品」也参与概率变化。默认 false。\n" +
                    "需求口径：拾取「非食物物品（且不在特殊物品黑名单内）」的物品才有概率变为火箭背包 / 喷气背包；\n" +
                    "拾取**食物物品**与**特殊物品黑名单**内的物品时必定保持不变、**不做概率判定**。\n" +
                    "食物物品 = 带 Berry（浆果）/ Mushroom（蘑菇）/ PackagedFood（包装食物）标签，或 CookedAmount ≥ 1（烤过）的物品。\n" +
                    "仅当你希望「连食物也可能变成背包」时才改为 true（会偏离需求口径）。");
                FlyBlacklist = BindL(config, "太空人", "飞起来-特殊物品黑名单",
                    "Mushroom Glow,Rocketpack,Jetpack,Flare,Strange Gem,Amulet_Healing,Amulet_SuperJump,Amulet_Clone,Amulet_InfiniteStamina,ScoutsHonor",
                    "【飞起来】不受影响（不会被变成背包）的特殊物品预制体名，英文逗号分隔。\n" +
                    "默认：诡异菇 Mushroom Glow、火箭背包 Rocketpack、喷气背包 Jetpack、信号棒 Flare、奇怪水晶 Strange Gem、童军的毅力/进取/盛情/野心（四种护符）、童军的荣耀 ScoutsHonor。");

                // ---- 太空食品安全 ----
                FoodSafetyPoison = BindL(config, "太空人", "太空食品安全-中毒", 0.1f,
                    "【太空食品安全】太空人每次食用「不符合条件的食物」时增加的中毒值（0.10 = 10 点）。\n" +
                    "符合条件 = 包装食物（PackagedFood 标签）或烤过的食物（CookedAmount ≥ 1）。\n" +
                    "黑名单内的物品豁免、不触发中毒（不包括诡异菇、万灵药）。默认 0.10。设为 0 关闭。");
                FoodSafetyBlacklist = BindL(config, "太空人", "太空食品安全-黑名单", "Mushroom Glow,Cure-All",
                    "【太空食品安全】食用这些物品**不触发**中毒（预制体名，英文逗号分隔）。\n" +
                    "默认 Mushroom Glow（诡异菇）/ Cure-All（万灵药）—— 即「不包括诡异菇、万灵药」。\n" +
                    "留空表示不豁免任何物品（此时诡异菇、万灵药也会触发中毒）。");

                // ---- NASA ----
                NasaIntervalSeconds = BindL(config, "太空人", "NASA-间隔", 5f,
                    "【我去，老美的NASA这么厉害】每隔多少秒结算一次「炎热 / 寒冷」削减（秒）。默认 5。");
                NasaHotReduce = BindL(config, "太空人", "NASA-炎热", 0.05f,
                    "【NASA】每次为该太空人减少的炎热（Hot）值（0.05 = 5 点）。默认 0.05。设为 0 关闭。");
                NasaColdReduce = BindL(config, "太空人", "NASA-寒冷", 0.05f,
                    "【NASA】每次为该太空人减少的寒冷（Cold）值（0.05 = 5 点）。默认 0.05。设为 0 关闭。");
                NasaExtraBonus = BindL(config, "太空人", "NASA-额外增加", 0.025f,
                    "【NASA】每次该太空人获得（增加）蛛网 / 捕蝇草 / 诅咒时，额外追加的同种状态值（0.025 = 2.5 点）。\n" +
                    "即：诅咒每增加 X 点，会额外再 +2.5 诅咒；蛛网 / 捕蝇草同理。默认 0.025。设为 0 关闭。");
            }
        }

        /// <summary>
        /// 「榔王」职业配置。
        /// 段名统一为中文「榔王」，条目键名统一为中文。
        /// </summary>
        public class LangwangConfig
        {
            /// <summary>
            /// Role-assignment settings. Conversions through 没吃的赶紧戒 are not limited by MaxPlayers.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }

            // 精品大果
            public ConfigEntry<float> BerryIntervalSeconds { get; private set; }
            /// <summary>
            /// Prefab handed out on a green draw. Eating it gives the 榔王 a speed effect.
            /// </summary>
            public ConfigEntry<string> GreenBerryItem { get; private set; }
            /// <summary>
            /// Weighted against YellowBerryWeight. At 10 versus 5, about 2 of every 3 berries
            /// handed out are green.
            /// </summary>
            public ConfigEntry<int> GreenBerryWeight { get; private set; }
            public ConfigEntry<string> YellowBerryItem { get; private set; }
            /// <summary>
            /// Yellow weight; about 1 in 3 berries at the defaults. Eating one gives infinite
            /// stamina.
            /// </summary>
            public ConfigEntry<int> YellowBerryWeight { get; private set; }

            // 上瘾 / 没吃的赶紧戒
            public ConfigEntry<string> BerryItems { get; private set; }
            /// <summary>
            /// Drowsiness added each time a 榔王 eats a non-berry food. The default of 0.3 equals 30
            /// points, and 0 turns it off.
            /// </summary>
            public ConfigEntry<float> AddictionDrowsyPerEat { get; private set; }
            /// <summary>
            /// Grace period without a berry. With defaults, 60 s past the 300 s mark gives 12 ticks
            /// of 0.05, or 0.6 drowsiness.
            /// </summary>
            public ConfigEntry<float> AddictionNoBerryInterval { get; private set; }
            /// <summary>
            /// Spacing between drowsiness ticks once the grace period has passed. The default is 5
            /// seconds.
            /// </summary>
            public ConfigEntry<float> AddictionTickInterval { get; private set; }
            public ConfigEntry<float> AddictionDrowsyPerTick { get; private set; }
            // 纤维化
            public ConfigEntry<float> FibrosisInjuryPerEat { get; private set; }
            /// <summary>
            /// Exempt prefab names. An empty string means no blacklist.
            /// </summary>
            public ConfigEntry<string> FibrosisBlacklist { get; private set; }
            // 没吃的赶紧戒
            public ConfigEntry<bool> ConvertEnabled { get; private set; }
            /// <summary>
            /// Conversion fires only when the streak is strictly greater than this value, so the
            /// default of 3 converts on the 4th berry in a row. Eating a non-berry food resets the
            /// streak, and a value of 0 or less turns conversion off.
            /// </summary>
            public ConfigEntry<int> ConvertStreak { get; private set; }

            /// <summary>
            /// 注入 BepInEx ConfigFile 并绑定「榔王」段条目（中文键名）。
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = BindL(config, "榔王", "启用职业", true,
                    "是否启用榔王职业。");
                MaxPlayers = BindL(config, "榔王", "最大人数", 10,
                    "榔王最多分配给几名玩家。设为 0 表示不限制。默认 10。\n" +
                    "（榔王能通过【没吃的赶紧戒】把其他玩家强制转职为榔王，属于「可传染」职业，\n" +
                    "故默认人数与待皓 / 区 同类放宽到 10，而不是 1。）\n" +
                    "注：【没吃的赶紧戒】的强制转职不受本上限限制。");
                MinPlayers = BindL(config, "榔王", "最小人数", 0,
                    "榔王最少分配给几名玩家。人数不足时会优先补齐该职业。");
                Weight = BindL(config, "榔王", "抽取权重", 5,
                    "随机分配时榔王被抽中的权重。默认 5（可传染职业，与待皓 / 区 同档，低于普通职业的 10）。");

                // ---- 精品大果 ----
                BerryIntervalSeconds = BindL(config, "榔王", "精品大果-发放间隔", 100f,
                    "【精品大果】每隔多少秒给每名榔王发放 1 个荔莓（秒）。默认 100。\n" +
                    "优先放入 3 个物品栏空位；物品栏已满则在脚下生成。设为 0 关闭发放。");
                GreenBerryItem = BindL(config, "榔王", "精品大果-青荔莓物品",
                    "Kingberry Green",
                    "【精品大果】「青荔莓」的物品预制体名。默认 Kingberry Green（绿王莓）。\n" +
                    "食用后榔王获得一次加速效果。");
                GreenBerryWeight = BindL(config, "榔王", "精品大果-青荔莓权重",
                    10,
                    "【精品大果】抽中「青荔莓」的权重。默认 10。");
                YellowBerryItem = BindL(config, "榔王", "精品大果-黄荔莓物品",
                    "Kingberry Yellow",
                    "【精品大果】「黄荔莓」的物品预制体名。默认 Kingberry Yellow（黄王莓）。\n" +
                    "食用后榔王获得一次无限体力效果。");
                YellowBerryWeight = BindL(config, "榔王", "精品大果-黄荔莓权重",
                    5,
                    "【精品大果】抽中「黄荔莓」的权重。默认 5。");

                BerryItems = BindL(config, "榔王", "荔莓物品", "Kingberry Green,Kingberry Yellow,Kingberry Purple",
                    "【上瘾】【没吃的赶紧戒】中视为「荔莓」的物品预制体名，英文逗号分隔。\n" +
                    "默认：绿王莓 / 黄王莓 / 紫王莓（王莓系列）。\n" +
                    "若与实际游戏内「荔莓」称呼不符，请把真实预制体名填入此处（含青 / 黄荔莓）。");

                // ---- 上瘾 ----
                AddictionDrowsyPerEat = BindL(config, "榔王", "上瘾-每次困倦",
                    0.3f,
                    "【上瘾】榔王每次食用「非荔莓」食物时增加的困倦值（0.30 = 30 点）。默认 0.30。设为 0 关闭。");
                AddictionNoBerryInterval = BindL(config, "榔王", "上瘾-未食用间隔", 300f,
                    "【上瘾】距上次食用荔莓超过多少秒后开始持续增加困倦（秒）。默认 300。");
                AddictionTickInterval = BindL(config, "榔王", "上瘾-检查间隔", 5f,
                    "【上瘾】超时后每隔多少秒结算一次困倦（秒）。默认 5。");
                AddictionDrowsyPerTick = BindL(config, "榔王", "上瘾-困倦", 0.05f,
                    "【上瘾】超时后每次结算增加的困倦值（0.05 = 5 点）。默认 0.05。设为 0 关闭。");

                // ---- 纤维化 ----
                FibrosisInjuryPerEat = BindL(config, "榔王", "纤维化-损伤", 0.05f,
                    "【纤维化】榔王每次食用任意物品时增加的损伤值（0.05 = 5 点）。默认 0.05。设为 0 关闭。\n" +
                    "（诡异菇、能量饮料、奶白金、大棒棒糖除外）");
                FibrosisBlacklist = BindL(config, "榔王", "纤维化-黑名单", "Mushroom Glow,Cure-All,Energy Drink,FortifiedMilk,Lollipop",
                    "【纤维化】食用这些物品时**不触发**加损伤（预制体名，英文逗号分隔）。\n" +
                    "默认：诡异菇 Mushroom Glow（转职触发物品）、万灵药 Cure-All、能量饮料 Energy Drink、奶白金 FortifiedMilk、大棒棒糖 Lollipop。\n" +
                    "⚠ 其中「万灵药 Cure-All」也在黑名单内（需求列举的 5 项之一），故实际豁免 5 项；效果描述里的括注按需求原文只写了 4 项。留空表示不设黑名单。");

                // ---- 没吃的赶紧戒 ----
                ConvertEnabled = BindL(config, "榔王", "没吃的赶紧戒-启用", true,
                    "【没吃的赶紧戒】本局存在榔王时，其他玩家连续食用荔莓超过指定次数会被强制转职为榔王。默认 true。");
                ConvertStreak = BindL(config, "榔王", "没吃的赶紧戒-连续次数", 3,
                    "【没吃的赶紧戒】连续食用荔莓的次数「大于」该值时触发强制转职（连续次数 > 本值）。默认 3（即连续第 4 次起触发）。\n" +
                    "“连续”指期间没有食用非荔莓食物；玩家各局独立计数。设为 0 或负数关闭。");
            }
        }

        public partial class ProgrammerConfig
        {
            /// <summary>
            /// Same role-assignment set as the other classes. All of these entries have private
            /// setters, so only ProgrammerConfig's own code can assign them, and each stays null
            /// until it does.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }

            public ConfigEntry<float> BugIntervalSeconds { get; private set; }
            public ConfigEntry<string> BugTickItem { get; private set; }
            public ConfigEntry<int> BugTickWeight { get; private set; }
            public ConfigEntry<string> BugScorpionItem { get; private set; }
            public ConfigEntry<int> BugScorpionWeight { get; private set; }
            public ConfigEntry<string> BugWormItem { get; private set; }
            public ConfigEntry<int> BugWormWeight { get; private set; }
            public ConfigEntry<float> BugTickPoison { get; private set; }
            public ConfigEntry<float> BugScorpionPoison { get; private set; }

            public ConfigEntry<bool> OverflowEnabled { get; private set; }
            public ConfigEntry<float> OverflowLimit { get; private set; }

            public ConfigEntry<bool> NightOwlEnabled { get; private set; }
            public ConfigEntry<float> NightOwlIntervalSeconds { get; private set; }

            public ConfigEntry<bool> CheatEnabled { get; private set; }
            public ConfigEntry<float> CheatCleanIntervalSeconds { get; private set; }
            public ConfigEntry<float> CheatSoloRadius { get; private set; }
            public ConfigEntry<float> CheatCleanAmount { get; private set; }
            public ConfigEntry<string> CheatCleanTypes { get; private set; }
            public ConfigEntry<bool> CheatCopyEnabled { get; private set; }
            public ConfigEntry<float> CheatCopyIntervalSeconds { get; private set; }
            public ConfigEntry<float> CheatCopyDurationSeconds { get; private set; }
            public ConfigEntry<bool> CheatCopyNotify { get; private set; }
        }
    }
}
