/*
 * Binds every setting of the mod to a BepInEx ConfigFile, grouped into a General object plus one
 * object per role, each exposed as a static property. Initialize stores the file and detects the
 * language, then calls each group's Initialize in a fixed order. Each group creates its entries
 * through BindL, which localizes the section, key and description and records each new section
 * name in SectionOrder in first-seen order. After every group has bound, the file is saved and its
 * sections are rearranged by ConfigFileOrder.Apply using that recorded order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Configuration;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Zorro.Core;

namespace RollOfTheScout
{
    /// <summary>
    /// Backing BepInEx config for the mod.
    /// </summary>
    public static partial class ModConfig
    {
        /// <summary>
        /// Assigned only by Initialize, so it stays null until the plugin passes its ConfigFile in.
        /// </summary>
        internal static ConfigFile File { get; private set; }

        /// <summary>
        /// Must run before anything reads a group's entries: the group objects exist from type
        /// initialization, but each of their ConfigEntry properties stays null until the group's
        /// Initialize call below assigns it.
        /// </summary>
        public static void Initialize(ConfigFile config)
        {
            // Stored first so that other code reading ModConfig.File finds the same file that the
            // groups are about to bind into.
            File = config;

            // Detect language first so all Bind() calls below can localize
            // their section, key, and Description strings.
            ConfigLocalization.DetectLanguage();

            // The order of these calls sets the section order in the file: a section joins
            // SectionOrder the first time BindL sees it, so moving a call here moves that section
            // in the saved .cfg.
            General.Initialize(config);
            Explorer.Initialize(config);
            Leader.Initialize(config);
            Logistician.Initialize(config);
            Doctor.Initialize(config);
            Assassin.Initialize(config);
            Pandora.Initialize(config);
            Necromancer.Initialize(config);
            M.Initialize(config);
            Savage.Initialize(config);
            Scout.Initialize(config);
            StandardBearer.Initialize(config);
            Dancer.Initialize(config);
            Daihao.Initialize(config);
            Saint.Initialize(config);
            Mage.Initialize(config);
            Challenger.Initialize(config);
            MasterChef.Initialize(config);
            Cook.Initialize(config);
            Pacifist.Initialize(config);
            Hamster.Initialize(config);
            Firefighter.Initialize(config);
            Narcissist.Initialize(config);
            LoneWolf.Initialize(config);
            Gunner.Initialize(config);
            Band.Initialize(config);
            MilesSoul.Initialize(config);
            Qu.Initialize(config);
            Astronaut.Initialize(config);
            Langwang.Initialize(config);
            Programmer.Initialize(config);

            // Runs only after every group has bound, so the written file holds every entry; the
            // section reordering below is applied after this save.
            config.Save();

            // Put the config file's sections into the order in which they
            // were bound.
            ConfigFileOrder.Apply(config, SectionOrder);
        }

        /// <summary>
        /// BindL replaces every `config.Bind` call inside each Initialize:
        /// it localizes section/key/description strings through
        /// ConfigLocalization before passing them to BepInEx Bind. The
        /// section names are also recorded so the sections can be
        /// reordered in the config file.
        /// </summary>
        private static ConfigEntry<T> BindL<T>(ConfigFile config, string zhSection, string zhKey, T defaultValue, string zhDescription)
        {
            // Only the localized section name is recorded and passed to Bind, so SectionOrder
            // holds names exactly as they appear in the file. Key and Desc, by contrast, are
            // looked up with the original Chinese section and key, so those literals must match
            // what ConfigLocalization expects.
            string canonicalSection = ConfigLocalization.Section(zhSection);
            // Keeps each section in the list once. For example, General binds 14 entries under the
            // section "通用", but only the first of those calls adds it, so the section keeps the
            // position of its first entry.
            if (!SectionOrder.Contains(canonicalSection))
            {
                SectionOrder.Add(canonicalSection);
            }

            // BepInEx returns the value already stored in the file when the entry exists there.
            // The default value and the localized description only fill in entries that the file
            // does not yet contain.
            return config.Bind(
                canonicalSection,
                ConfigLocalization.Key(zhSection, zhKey),
                defaultValue,
                ConfigLocalization.Desc(zhSection, zhKey, zhDescription));
        }

        // ------------------------------------------------------------- General
        public static GeneralConfig General { get; private set; } = new GeneralConfig();

        // ------------------------------------------------------------- 先驱 Explorer
        public static ExplorerConfig Explorer { get; private set; } = new ExplorerConfig();

        // ------------------------------------------------------------- 领袖 Leader
        public static LeaderConfig Leader { get; private set; } = new LeaderConfig();

        // ------------------------------------------------------------- Logistician
        public static LogisticianConfig Logistician { get; private set; } = new LogisticianConfig();

        // ------------------------------------------------------------- Doctor
        public static DoctorConfig Doctor { get; private set; } = new DoctorConfig();

        // ------------------------------------------------------------- Assassin
        public static AssassinConfig Assassin { get; private set; } = new AssassinConfig();

        // ------------------------------------------------------------- Pandora
        public static PandoraConfig Pandora { get; private set; } = new PandoraConfig();

        // ------------------------------------------------------------- Necromancer
        public static NecromancerConfig Necromancer { get; private set; } = new NecromancerConfig();

        // ------------------------------------------------------------- M
        public static MConfig M { get; private set; } = new MConfig();

        // ------------------------------------------------------------- Savage
        public static SavageConfig Savage { get; private set; } = new SavageConfig();

        // ------------------------------------------------------------- Scout
        public static ScoutConfig Scout { get; private set; } = new ScoutConfig();

        // ------------------------------------------------------------- StandardBearer
        public static StandardBearerConfig StandardBearer { get; private set; } = new StandardBearerConfig();

        // ------------------------------------------------------------- Dancer
        public static DancerConfig Dancer { get; private set; } = new DancerConfig();

        // ------------------------------------------------------------- Daihao
        public static DaihaoConfig Daihao { get; private set; } = new DaihaoConfig();

        // ------------------------------------------------------------- Saint
        public static SaintConfig Saint { get; private set; } = new SaintConfig();

        // ------------------------------------------------------------- 法师 Mage
        public static MageConfig Mage { get; private set; } = new MageConfig();

        // ------------------------------------------------------------- Challenger
        public static ChallengerConfig Challenger { get; private set; } = new ChallengerConfig();

        // ------------------------------------------------------------- MasterChef
        public static MasterChefConfig MasterChef { get; private set; } = new MasterChefConfig();

        // ------------------------------------------------------------- Cook
        public static CookConfig Cook { get; private set; } = new CookConfig();

        // ------------------------------------------------------------- Pacifist
        public static PacifistConfig Pacifist { get; private set; } = new PacifistConfig();

        // ------------------------------------------------------------- Hamster
        public static HamsterConfig Hamster { get; private set; } = new HamsterConfig();

        // ------------------------------------------------------------- Firefighter
        public static FirefighterConfig Firefighter { get; private set; } = new FirefighterConfig();

        // ------------------------------------------------------------- Narcissist
        public static NarcissistConfig Narcissist { get; private set; } = new NarcissistConfig();

        // ------------------------------------------------------------- LoneWolf
        public static LoneWolfConfig LoneWolf { get; private set; } = new LoneWolfConfig();

        // ------------------------------------------------------------- Gunner
        public static GunnerConfig Gunner { get; private set; } = new GunnerConfig();

        // ------------------------------------------------------------- Band
        public static BandConfig Band { get; private set; } = new BandConfig();

        // ------------------------------------------------------------- MilesSoul
        public static MilesSoulConfig MilesSoul { get; private set; } = new MilesSoulConfig();

        // ------------------------------------------------------------- Qu
        public static QuConfig Qu { get; private set; } = new QuConfig();

        // ------------------------------------------------------------- Astronaut
        public static AstronautConfig Astronaut { get; private set; } = new AstronautConfig();

        // ------------------------------------------------------------- Langwang
        public static LangwangConfig Langwang { get; private set; } = new LangwangConfig();

        // ------------------------------------------------------------- Programmer
        public static ProgrammerConfig Programmer { get; private set; } = new ProgrammerConfig();

        /// <summary>
        /// Section names in the order in which BindL() created them. Passed
        /// to ConfigFileOrder.Apply to put the .cfg file's sections into
        /// that order.
        /// </summary>
        internal static List<string> SectionOrder { get; } = new List<string>();

        // ------------------------------------------------------------------ classes

        public class GeneralConfig
        {
            /// <summary>
            /// Master switch. According to its description, turning it off stops the host from
            /// assigning roles or applying any role effect.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            /// <summary>
            /// true draws roles at random using each role's Weight; false assigns roles in role
            /// order.
            /// </summary>
            public ConfigEntry<bool> RandomAssign { get; private set; }
            /// <summary>
            /// Seconds between host polls of player state. The description recommends 0.25 to 1.
            /// </summary>
            public ConfigEntry<float> PollInterval { get; private set; }
            /// <summary>
            /// Stored as a plain string that the description says is a Unity KeyCode name such as
            /// Tab or F1. Nothing here validates it, so a misspelled name is accepted at bind time.
            /// </summary>
            public ConfigEntry<string> ClassListKey { get; private set; }
            /// <summary>
            /// One of three modes: hold to show, press to show for 5 seconds, or press to toggle.
            /// Its default is chosen from ConfigLocalization.UseEnglish, so language detection has
            /// to run before General.Initialize.
            /// </summary>
            public ConfigEntry<string> ClassListMode { get; private set; }
            /// <summary>
            /// Controls host-only on-screen notices of which effect the Mage triggered. Per the
            /// description, a notice stays for about 8 seconds.
            /// </summary>
            public ConfigEntry<bool> MageEffectNotify { get; private set; }
            /// <summary>
            /// When false, role snapshots and notices are not broadcast, so clients running the
            /// companion mod show no role display.
            /// </summary>
            public ConfigEntry<bool> DisplaySync { get; private set; }
            /// <summary>
            /// Rewrites the overhead name as the role in brackets followed by the nickname. The
            /// change is local UI and only affects the screen of the machine running it.
            /// </summary>
            public ConfigEntry<bool> NamePrefix { get; private set; }
            /// <summary>
            /// Master switch for reclassing. ReclassCount set to 0 has the same effect as false
            /// here.
            /// </summary>
            public ConfigEntry<bool> ReclassEnabled { get; private set; }
            /// <summary>
            /// Prefab name of the item whose consumption triggers a reclass. Per its description, a
            /// wrong or empty name means reclassing never triggers.
            /// </summary>
            public ConfigEntry<string> ReclassItem { get; private set; }
            /// <summary>
            /// Successful reclasses allowed per player per round, reset each round. An attempt that
            /// finds no role with a free slot does not consume a use.
            /// </summary>
            public ConfigEntry<int> ReclassCount { get; private set; }

            // Anti-cold: the night cold at Ascent >= 5 is applied by the base
            // game on each player's own client, so the host cannot switch it
            // off. Instead the host periodically grants Hot, which counters
            // Cold, during the same window in which the night cold is active.
            public ConfigEntry<bool> NightHeatEnabled { get; private set; }
            /// <summary>
            /// Seconds between Hot grants. Per its description, 0 or a negative value disables the
            /// effect.
            /// </summary>
            public ConfigEntry<float> NightHeatIntervalSeconds { get; private set; }
            /// <summary>
            /// The default 0.025 every 5 seconds matches the base night cold of 0.005 per second
            /// (0.005 × 5 = 0.025), so with default settings the two cancel exactly.
            /// </summary>
            public ConfigEntry<float> NightHeatAmount { get; private set; }

            /// <summary>
            /// Binds every General entry under the one section "通用". Values are fractions of a full
            /// bar, where 0.01 shows as 1 point.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = ModConfig.BindL(config, "通用", "启用模组", true,
                    "总开关。关闭后主机不再分配职业、不再施加任何职业效果。");

                RandomAssign = ModConfig.BindL(config, "通用", "随机分配职业", true,
                    "是否由主机随机分配职业。true=按权重随机分配（无职业选择界面）；false=按职业顺序依次分配。");

                PollInterval = ModConfig.BindL(config, "通用", "状态轮询间隔", 0.5f,
                    "主机轮询玩家同步状态的间隔（秒），用于「不屈 / 高代谢 / 共情」的闭环检测。建议 0.25~1。");

                ClassListKey = ModConfig.BindL(config, "通用", "职业显示-按键", "Tab",
                    "按哪个键在主机屏幕上显示「当前职业分配情况」。\n" +
                    "填写 Unity 的 KeyCode 名，例如 Tab、F1、LeftAlt、BackQuote、Mouse2。\n" +
                    "注意：客机没有安装本模组，该面板只能显示在主机（房主）自己的屏幕上。");

                // The default string is localized here directly rather than through BindL, so an
                // English install gets "HoldToShow" as its stored default.
                ClassListMode = ModConfig.BindL(config, "通用", "职业显示-模式", ConfigLocalization.UseEnglish ? "HoldToShow" : "按住显示",
                    "职业分配面板的显示方式：\n" +
                    "按住显示 = 按住该键时显示，松开立即隐藏；\n" +
                    "按下显示 = 按一下显示 5 秒后自动隐藏；\n" +
                    "按下切换 = 每按一次在「显示 / 隐藏」之间切换。");

                MageEffectNotify = ModConfig.BindL(config, "通用", "法师效果提示", true,
                    "是否在主机屏幕左上角提示区，显示法师每次触发的是什么效果。\n" +
                    "默认 true。提示形如「法师：XXX 触发【强化】」，显示在左上角、约 8 秒后消失。\n" +
                    "提示只出现在主机（房主）自己的屏幕上；客机未安装本模组，看不到。\n" +
                    "若客机安装了附属模组 com.zenredor.RollOfTheScoutClient，见下方「职业显示-网络同步」。");

                DisplaySync = ModConfig.BindL(config, "通用", "职业显示-网络同步", true,
                    "是否把「职业分配情况」与「职业效果提示」广播给安装了附属模组\n" +
                    "com.zenredor.RollOfTheScoutClient 的客机（供其在客机自己屏幕上显示）。\n" +
                    "原理：主机用 Photon 自定义事件（码 197）周期广播职业快照、并在每次提示时广播该提示文本。\n" +
                    "未安装附属模组的客机完全不受影响（收到即忽略），因此客机仍然零安装可用。\n" +
                    "默认 true。设为 false 可彻底关闭该广播（客机侧将看不到任何职业显示）。");

                NamePrefix = ModConfig.BindL(config, "通用", "头顶职业前缀", true,
                    "是否把「头顶玩家名称」改写成「【职业】昵称」，例如「Alex」→「【先驱】Alex」。\n" +
                    "「【职业】」用该玩家进入游戏时的皮肤色着色；「昵称」维持原版颜色不变。\n" +
                    "⚠ 头顶名称是**每个客户端本地**的 UI，因此本开关只影响**本机屏幕**上看到的名字：\n" +
                    "   · 主机：显示本局账本里的职业；\n" +
                    "   · 装了本模组或附属模组的客机：显示主机广播过来的职业（见「职业显示-网络同步」）；\n" +
                    "   · 未装任何模组的客机：看不到任何前缀（仍显示原版昵称）。\n" +
                    "默认 true。");

                ReclassEnabled = ModConfig.BindL(config, "通用", "转职-启用", true,
                    "转职机制总开关。true=玩家食用下方「转职-触发物品」后可更换职业；false=完全关闭。\n" +
                    "转职会在「当前未占满名额的其他职业」中按权重随机重新分配；\n" +
                    "每名玩家每局最多成功转职的次数由下方「转职-次数」决定；\n" +
                    "若没有可转的职业（其余职业名额都已满）则本次不生效、不消耗次数。");

                // Default is the prefab name "Mushroom Glow".
                ReclassItem = ModConfig.BindL(config, "通用", "转职-触发物品", "Mushroom Glow",
                    "食用哪种物品可触发转职（填物品预制体名）。默认 Mushroom Glow = 诡异菇。\n" +
                    "填错或留空则转职机制不会触发。");

                ReclassCount = ModConfig.BindL(config, "通用", "转职-次数", 1,
                    "每名玩家每局最多可成功转职的次数（默认 1）。\n" +
                    "每次成功转职消耗 1 次；没有可转职业时不消耗次数。\n" +
                    "设为 0 等价于关闭转职。每局开始时重置。");

                // Per its description, it applies only at night at Ascent 5 or higher, or in a
                // custom game with cold nights, and only until 3 checkpoints are passed.
                NightHeatEnabled = ModConfig.BindL(config, "通用", "夜晚抵消寒冷", true,
                    "是否抵消「天阶 5 及以上难度」夜晚的寒冷（夜晚每 5 秒 +2.5 寒冷）。\n" +
                    "原理：该夜寒由原版在**每个玩家自己的客户端上**结算，主机无法直接关闭，\n" +
                    "因此改为由主机周期性给所有存活玩家 +「炎热」——原版里炎热与寒冷互为抵消。\n" +
                    "仅在「夜晚 + 天阶>=5（或自定义局开启冷夜）+ 尚未走完 3 个检查点」时生效，条件与原版一致。\n" +
                    "默认 true（开启）。设为 false 恢复原版夜寒。");

                NightHeatIntervalSeconds = ModConfig.BindL(config, "通用", "夜晚抵消寒冷-间隔", 5f,
                    "每隔多少秒下发一次「炎热」（秒）。默认 5，与原版夜寒的积累节奏一致。\n" +
                    "设为 0 或负数关闭本效果。");

                NightHeatAmount = ModConfig.BindL(config, "通用", "夜晚抵消寒冷-量", 0.025f,
                    "每次下发的「炎热」量（0.025 = 2.5 点）。\n" +
                    "默认 0.025：满夜时原版正好每 5 秒 +2.5 寒冷（0.005/秒），因此该默认值可完全抵消。\n" +
                    "若同时受其它寒冷来源影响，可适当调大。");
            }
        }

        /// <summary>
        /// Follows the role pattern shared by every role group: Enabled, MaxPlayers where 0 means
        /// no limit, MinPlayers which is filled first when there are too few players, and Weight
        /// for the random draw.
        /// </summary>
        public class ExplorerConfig
        {
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            /// <summary>
            /// Number of items placed in the backpack equipped at each new level. Backpack capacity
            /// is 4, so values above 4 exceed what the description says fits.
            /// </summary>
            public ConfigEntry<int> BackpackItemCount { get; private set; }
            /// <summary>
            /// Weights 297 to 302 are relative and each slot is drawn independently, so repeats are
            /// possible. With the defaults 10+7+2+2+2+1 = 24, each slot is a rope with chance
            /// 10/24, about 42%.
            /// </summary>
            public ConfigEntry<int> RopeSpoolWeight { get; private set; }
            public ConfigEntry<int> ClimbingSpikeWeight { get; private set; }
            public ConfigEntry<int> ScoutCookiesWeight { get; private set; }
            public ConfigEntry<int> ChainShooterWeight { get; private set; }
            public ConfigEntry<int> RescueHookWeight { get; private set; }
            public ConfigEntry<int> AntiZookaWeight { get; private set; }
            /// <summary>
            /// Seconds between hunger injections. Per its description, each injection also clears
            /// the game's hunger accumulator, so it replaces natural hunger growth rather than
            /// adding to it.
            /// </summary>
            public ConfigEntry<float> HungerIntervalSeconds { get; private set; }
            /// <summary>
            /// 0.025 every 20 seconds gives 0.075, or 7.5 points, per minute. 0.025 is described as
            /// the smallest step the engine applies.
            /// </summary>
            public ConfigEntry<float> HungerPerTick { get; private set; }
            /// <summary>
            /// The speed boost comes from having the player drink an energy drink, so the drink
            /// itself sets its length and this value only sets how often it happens.
            /// </summary>
            public ConfigEntry<float> SprintIntervalSeconds { get; private set; }
            /// <summary>
            /// Drowsiness removed when the boost ends, offsetting the drowsiness the energy drink
            /// adds. 0 disables it.
            /// </summary>
            public ConfigEntry<float> DrowsyClearAmount { get; private set; }

            public void Initialize(ConfigFile config)
            {
                Enabled = ModConfig.BindL(config, "先驱", "启用职业", true,
                    "是否启用先驱职业。");

                MaxPlayers = ModConfig.BindL(config, "先驱", "最大人数", 1,
                    "先驱最多分配给几名玩家。设为 0 表示不限制。");

                MinPlayers = ModConfig.BindL(config, "先驱", "最小人数", 0,
                    "先驱最少分配给几名玩家。人数不足时会优先补齐该职业。");

                Weight = ModConfig.BindL(config, "先驱", "抽取权重", 10,
                    "随机分配时先驱被抽中的权重。");

                BackpackItemCount = ModConfig.BindL(config, "先驱", "背包物品数", 4,
                    "开路：每次进入新关卡时直接装备到该玩家身上的背包内装入几件物品（背包容量 4）。\n" +
                    "物品在下方物品池中按权重「独立随机」抽取，允许重复。");

                // Item pool — relative weights (picked independently each time).
                RopeSpoolWeight = ModConfig.BindL(config, "先驱", "物品权重-绳索", 10,
                    "物品池权重：绳索 RopeSpool。");
                ClimbingSpikeWeight = ModConfig.BindL(config, "先驱", "物品权重-岩钉", 7,
                    "物品池权重：岩钉 ClimbingSpike。");
                ScoutCookiesWeight = ModConfig.BindL(config, "先驱", "物品权重-童军饼干", 2,
                    "物品池权重：童军饼干 ScoutCookies。");
                ChainShooterWeight = ModConfig.BindL(config, "先驱", "物品权重-锁链发射器", 2,
                    "物品池权重：锁链发射器 ChainShooter。");
                RescueHookWeight = ModConfig.BindL(config, "先驱", "物品权重-救援抓钩", 2,
                    "物品池权重：救援抓钩 RescueHook。");
                AntiZookaWeight = ModConfig.BindL(config, "先驱", "物品权重-反重力炮", 1,
                    "物品池权重：反重力炮 AntiZooka。");

                HungerIntervalSeconds = ModConfig.BindL(config, "先驱", "高代谢-饥饿间隔", 20f,
                    "高代谢：每隔多少秒给先驱注入一次饥饿（秒）。默认 20。\n" +
                    "该注入会直接生效并清空原版的饥饿累积器，因此会「覆盖替换」游戏默认的饥饿自然增长。");

                HungerPerTick = ModConfig.BindL(config, "先驱", "高代谢-每次饥饿", 0.025f,
                    "高代谢：每次注入的饥饿量。0.025 = 显示 2.5 点（引擎最小有效步长）。");

                SprintIntervalSeconds = ModConfig.BindL(config, "先驱", "高代谢-加速间隔", 40f,
                    "高代谢：每隔多少秒让先驱获得一次加速（秒）。默认 40。\n" +
                    "加速通过让先驱「饮用」一瓶能量饮料实现；时长由游戏内能量饮料自身决定（约 10 秒），\n" +
                    "仅房主安装时无法改写该时长，实际值会打印到日志。");

                DrowsyClearAmount = ModConfig.BindL(config, "先驱", "高代谢-加速后清除困倦", 0.25f,
                    "高代谢：加速效果结束时，为先驱清除的困倦值（0.25 = 25 点）。\n" +
                    "即抵消饮用能量饮料在加速结束时会附加的困倦效果。设为 0 关闭。");
            }
        }

        /// <summary>
        /// Leader settings, grouped into Inspire, Fate, Holiness, Morale, Revelation and revive
        /// blocks. Each block is keyed off a different trigger: a timer, round start, use of the
        /// Ancient Idol, or the leader's death.
        /// </summary>
        public class LeaderConfig
        {
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }

            // 号召：自动触发
            public ConfigEntry<float> InspireIntervalSeconds { get; private set; }
            /// <summary>
            /// Inspire radius in metres, measured for everyone including the leader. Interval,
            /// stamina, hunger and heal all share one timer that defaults to 180 seconds.
            /// </summary>
            public ConfigEntry<float> InspireRadius { get; private set; }
            public ConfigEntry<float> InspireExtraStamina { get; private set; }
            public ConfigEntry<float> InspireHungerAmount { get; private set; }
            public ConfigEntry<float> InspireHealAmount { get; private set; }
            /// <summary>
            /// Runs on its own timer, separate from the main Inspire timer. With defaults of 60 and
            /// 180 seconds, drowsiness is cleared three times for each full Inspire.
            /// </summary>
            public ConfigEntry<float> InspireDrowsyIntervalSeconds { get; private set; }
            /// <summary>
            /// Radius for the drowsiness clear, default 20 metres, so it can reach fewer players
            /// than the 30 metre main Inspire.
            /// </summary>
            public ConfigEntry<float> InspireDrowsyRadius { get; private set; }
            public ConfigEntry<float> InspireDrowsyClearAmount { get; private set; }

            // 宿命：开局初始状态
            public ConfigEntry<float> InitCurseAmount { get; private set; }
            /// <summary>
            /// Fate values (curse, petrify, extra stamina) are the leader's starting state for the
            /// round.
            /// </summary>
            public ConfigEntry<float> InitPetrifyAmount { get; private set; }
            public ConfigEntry<float> InitExtraStamina { get; private set; }

            // 圣洁：古老雕像
            public ConfigEntry<float> CursePerDeath { get; private set; }
            /// <summary>
            /// Holiness is applied when the Ancient Idol is used. By the descriptions, with 1 dead
            /// and 2 other survivors, leader excluded: curse +0.05 − 2 × 0.025 = 0, and petrify
            /// +0.10.
            /// </summary>
            public ConfigEntry<float> PetrifyPerDeath { get; private set; }
            public ConfigEntry<float> CurseReducePerAlive { get; private set; }
            /// <summary>
            /// Adds the leader to the survivor count. In the example above that makes three
            /// survivors, and one more 0.025 of curse is removed.
            /// </summary>
            public ConfigEntry<bool> CurseReduceIncludeLeader { get; private set; }

            // 士气：领袖死亡
            public ConfigEntry<float> MoraleCurseAmount { get; private set; }
            /// <summary>
            /// Morale values go to every surviving player when the leader dies. Per the
            /// descriptions, the curse and petrify amounts are removed again in equal measure when
            /// the leader revives.
            /// </summary>
            public ConfigEntry<float> MoraleExtraStamina { get; private set; }
            public ConfigEntry<float> MoralePetrifyAmount { get; private set; }

            // 神启：古老雕像
            public ConfigEntry<int> DivineExtraMystical { get; private set; }
            /// <summary>
            /// Comma-separated prefab names, drawn from with equal chance. Per its description, an
            /// empty string falls back to the game's Mystical tag, which can include unimplemented
            /// items.
            /// </summary>
            public ConfigEntry<string> DivineItemPool { get; private set; }

            // 转身：领袖死亡（复活）
            public ConfigEntry<int> RevivePetrifyCap { get; private set; }

            /// <summary>
            /// Binds under section "领袖". Most amounts are fractions where 0.01 is 1 point, but
            /// RevivePetrifyCap is a whole number from 0 to 100: petrify inherited on revive is the
            /// smaller of the value at death and the cap, so death at 100 gives 90 and death at 20
            /// gives 20.
            /// </summary>
            public void Initialize(ConfigFile config)
            {
                Enabled = ModConfig.BindL(config, "领袖", "启用职业", true,
                    "是否启用领袖职业。");

                MaxPlayers = ModConfig.BindL(config, "领袖", "最大人数", 1,
                    "领袖最多分配给几名玩家。设为 0 表示不限制。");

                MinPlayers = ModConfig.BindL(config, "领袖", "最小人数", 0,
                    "领袖最少分配给几名玩家。人数不足时会优先补齐该职业。默认 0（不强制）。");

                Weight = ModConfig.BindL(config, "领袖", "抽取权重", 10,
                    "随机分配时领袖被抽中的权重。");

                // 号召：自动触发
                InspireIntervalSeconds = ModConfig.BindL(config, "领袖", "号召-触发间隔", 180f,
                    "领袖号召：自动触发的间隔（秒），默认 180 = 3 分钟。每次触发对半径内所有人（含领袖自己）加额外体力、恢复饥饿与损伤。");

                InspireRadius = ModConfig.BindL(config, "领袖", "号召-作用半径", 30f,
                    "领袖号召：作用半径（米）。");

                InspireExtraStamina = ModConfig.BindL(config, "领袖", "号召-额外体力", 0.25f,
                    "领袖号召：额外体力（0.25 = 25）。");

                InspireHungerAmount = ModConfig.BindL(config, "领袖", "号召-恢复饥饿", 0.1f,
                    "领袖号召：恢复的饥饿值（0.1 = 10 点）。");

                InspireHealAmount = ModConfig.BindL(config, "领袖", "号召-恢复损伤", 0.05f,
                    "领袖号召：每次触发为半径内所有人（含领袖自己）恢复的损伤（0.05 = 5 点）。设为 0 关闭。");

                // 号召·困倦：独立计时（1 分钟一次）。
                InspireDrowsyIntervalSeconds = ModConfig.BindL(config, "领袖", "号召-困倦间隔", 60f,
                    "领袖号召·清醒：单独计时的困倦清除间隔（秒），默认 60 = 1 分钟。\n" +
                    "与上方「号召-触发间隔」相互独立（体力/饥饿/损伤按 3 分钟一次，困倦按 1 分钟一次）。");

                InspireDrowsyRadius = ModConfig.BindL(config, "领袖", "号召-困倦半径", 20f,
                    "领袖号召·清醒：作用半径（米），默认 20。");

                InspireDrowsyClearAmount = ModConfig.BindL(config, "领袖", "号召-清除困倦", 0.3f,
                    "领袖号召·清醒：每次为半径内所有人（含领袖自己）清除的困倦（0.30 = 30 点）。");

                // 宿命：开局初始状态
                InitCurseAmount = ModConfig.BindL(config, "领袖", "宿命-初始诅咒", 0.2f,
                    "宿命：开局初始诅咒（0.20 = 20 点）。");

                InitPetrifyAmount = ModConfig.BindL(config, "领袖", "宿命-初始石化", 0.2f,
                    "宿命：开局初始石化（0.20 = 20 点）。");

                InitExtraStamina = ModConfig.BindL(config, "领袖", "宿命-初始额外体力", 0.3f,
                    "宿命：开局初始额外体力（0.30 = 30 点）。");

                // 圣洁：古老雕像使用后增减
                CursePerDeath = ModConfig.BindL(config, "领袖", "圣洁-每死亡者诅咒", 0.05f,
                    "圣洁：使用古老雕像时，每有 1 人死亡则领袖增加的诅咒（0.05 = 5 点）。");

                PetrifyPerDeath = ModConfig.BindL(config, "领袖", "圣洁-每死亡者石化", 0.1f,
                    "圣洁：使用古老雕像时，每有 1 人死亡则领袖增加的石化（0.10 = 10 点）。");

                // 0.025 is the game's STATUS_INCREMENT, and smaller values do not take effect.
                CurseReducePerAlive = ModConfig.BindL(config, "领袖", "圣洁-每存活者消除诅咒", 0.025f,
                    "圣洁：使用古老雕像时，每有 1 人存活则领袖消除的诅咒（0.025 = 2.5 点）。\n" +
                    "存活人数是否含领袖本人，由下方「圣洁-存活计数含领袖」决定。\n" +
                    "注意：游戏状态的「最小步长」为 0.025（STATUS_INCREMENT），低于该值不会生效，\n" +
                    "0.025（= 显示 2.5 点）即引擎允许的最小有效变动量。");

                CurseReduceIncludeLeader = ModConfig.BindL(config, "领袖", "圣洁-存活计数含领袖", false,
                    "圣洁：计算「每有 1 人存活则领袖消除诅咒」时，存活人数是否把领袖本人也计入。\n" +
                    "false（默认）= 不含领袖本人；true = 含领袖本人（即领袖活着时自己多消一份）。");

                // 士气：领袖死亡
                MoraleCurseAmount = ModConfig.BindL(config, "领袖", "士气-诅咒", 0.1f,
                    "士气：领袖死亡时，对每名存活玩家施加的诅咒（0.10 = 10 点）；领袖复活时等量消除。");

                MoraleExtraStamina = ModConfig.BindL(config, "领袖", "士气-额外体力", 0.3f,
                    "士气：领袖死亡时，对每名存活玩家施加的额外体力（0.30 = 30 点）。");

                MoralePetrifyAmount = ModConfig.BindL(config, "领袖", "士气-石化", 0.1f,
                    "士气：领袖死亡时，对每名存活玩家施加的石化（0.10 = 10 点）；领袖复活时等量消除。\n" +
                    "另外领袖死亡时，存活玩家还会获得一次持续约 10 秒的加速（能量饮料效果）。");

                // 神启
                DivineExtraMystical = ModConfig.BindL(config, "领袖", "神启-额外神秘物品", 1,
                    "神启：全员存活时使用古老雕像，为领袖额外发放的神秘物品数量。\n" +
                    "优先直接塞进领袖的 3 个物品栏空位；三个物品栏都满时改为在篝火附近生成并固定（不会滚落）。设为 0 关闭。");

                // Default pool of prefab names. Names must match prefabs exactly, including spaces
                // and hyphens.
                DivineItemPool = ModConfig.BindL(config, "领袖", "神启-物品池",
                    "BookOfBones,PandorasBox,ScoutEffigy,Lantern_Faerie,Bugle_Magic,Cure-All,RitualDagger,AntiZooka,Anti-Rope Spool,RopeShooterAnti,AncientIdol,Cursed Skull",
                    "神启：额外神秘物品的「白名单」物品池（英文逗号分隔的预制体名，从名单中等概率随机抽取）。\n" +
                    "默认只包含真正的神秘物品；留空则会退化为「按原版 Mystical 标签筛选」，\n" +
                    "该筛选会把未实装物品（例如 ClimbingChalk）也算进来，不建议留空。");

                // 转身：复活石化上限
                RevivePetrifyCap = ModConfig.BindL(config, "领袖", "复活继承-石化上限", 90,
                    "领袖复活后继承死亡瞬间的石化值，但最高只继承到该值（0~100）。\n" +
                    "例：死亡时石化 100 → 复活后石化 = 90；死亡时石化 20 → 复活后石化 = 20。\n" +
                    "该上限用于防止「满石化死亡 → 复活即满石化 → 无限死亡循环」。");
            }
        }

        public partial class LogisticianConfig
        {
            /// <summary>
            /// Uses the same role fields as the other groups: Enabled, MaxPlayers, MinPlayers and
            /// Weight.
            /// </summary>
            public ConfigEntry<bool> Enabled { get; private set; }
            public ConfigEntry<int> MaxPlayers { get; private set; }
            public ConfigEntry<int> MinPlayers { get; private set; }
            public ConfigEntry<int> Weight { get; private set; }
            /// <summary>
            /// Airdrop settings: interval in seconds, item count per drop, and pool and blacklist
            /// strings.
            /// </summary>
            public ConfigEntry<float> AirdropIntervalSeconds { get; private set; }
            public ConfigEntry<int> AirdropCount { get; private set; }
            public ConfigEntry<string> AirdropPool { get; private set; }
            public ConfigEntry<string> AirdropBlacklist { get; private set; }
            public ConfigEntry<int> InitialBackpacks { get; private set; }
            /// <summary>
            /// BackpackWeight and JetpackWeight are integer relative weights, like the Explorer
            /// item pool.
            /// </summary>
            public ConfigEntry<int> BackpackWeight { get; private set; }
            public ConfigEntry<int> JetpackWeight { get; private set; }
            public ConfigEntry<float> InitCurseAmount { get; private set; }
            public ConfigEntry<float> InitPetrifyAmount { get; private set; }
            /// <summary>
            /// Declared as an int while the other initial amounts in this group are floats.
            /// </summary>
            public ConfigEntry<int> RevivePetrifyFixed { get; private set; }
        }
    }
}
