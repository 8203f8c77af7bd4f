/*
 * Binds the BepInEx settings for several player roles, each role held in its own nested class of
 * the static ModConfig. Each Initialize takes the shared ConfigFile and sets every property to the
 * entry returned by ModConfig.BindL, passing a section name, a key, a default value and a
 * description. The section string groups one role's settings. The properties have private setters,
 * so they stay null until Initialize has run, and callers must invoke it before reading any entry.
 * Fractional stat defaults use a scale where 0.01 is one point, so 0.05 means 5 points.
 */
using BepInEx.Configuration;

namespace RollOfTheScout;

public static partial class ModConfig
{
    /// <summary>炊事员配置：后勤保障 + 饮食供给 + 食品安全 + 创伤应激。</summary>
    public partial class CookConfig
    {
        /// <summary>
        /// Binds the cook settings in the order of the four abilities named in the class summary.
        /// With the defaults, a stove arrives every 180 s and a random food every 90 s, so a cook
        /// near a logistics player gets two foods per stove.
        /// </summary>
        public void Initialize(ConfigFile config)
        {
            Enabled                 = ModConfig.BindL(config, "炊事员", "启用职业", true, "是否启用「炊事员」职业。");
            // By its description, 0 lifts the cap rather than forbidding the role. Enabled is the
            // documented way to turn the role off.
            MaxPlayers              = ModConfig.BindL(config, "炊事员", "最大人数", 1, "本局最多分配多少名炊事员。0 = 不限制。默认 1。");
            MinPlayers              = ModConfig.BindL(config, "炊事员", "最小人数", 0, "本局至少分配多少名炊事员（用于随机分配时优先补齐）。默认 0。");
            Weight                  = ModConfig.BindL(config, "炊事员", "抽取权重", 10, "随机分配时「炊事员」被抽中的权重。默认 10。");

            // 后勤保障：进入新关卡发 1 个便携烤炉；每 180 秒发 1 个。
            InitialStoveCount            = ModConfig.BindL(config, "炊事员", "后勤保障-每层数量", 1, "【后勤保障】每次进入新关卡自动获得的便携烤炉数量（预制体 PortableStovetopItem）。\n优先放入 3 个物品栏空位，全满则在脚下生成。默认 1。设为 0 不发放。");
            // A zero or negative interval turns off only the periodic stove grant.
            // InitialStoveCount still controls the per-level grant, because the two are separate
            // settings.
            StoveIntervalSeconds         = ModConfig.BindL(config, "炊事员", "后勤保障-发放间隔", 180f, "【后勤保障】每隔多少秒额外获得一次便携烤炉（默认 180 秒 = 3 分钟）。\n设为 0 或负数关闭。");
            StoveCountPerInterval        = ModConfig.BindL(config, "炊事员", "后勤保障-每次数量", 1, "【后勤保障】每次触发发放的便携烤炉数量。默认 1。");

            // 后勤保障（后勤·紧急空投同规则）：玩家半径内存在后勤时，每 90 秒随机给 1 个食物。
            SupportRadius                = ModConfig.BindL(config, "炊事员", "后勤保障-后勤半径", 30f, "【后勤保障】自身半径多少米内存在「后勤」职业玩家时，才会触发下方的随机食物发放。\n默认 30。");
            // Counts only while a logistics player is within SupportRadius, 30 m by default. At 90
            // s this allows at most 40 foods an hour. It allows fewer when all three slots are
            // full, since the description says nothing goes to the main hand.
            FoodIntervalSeconds          = ModConfig.BindL(config, "炊事员", "后勤保障-食物间隔", 90f, "【后勤保障】半径内存在后勤时，每隔多少秒向自身的 3 个物品栏发放 1 个随机食物（默认 90 秒）。\n三个物品栏全满时不发放，也绝不塞主手（与后勤·紧急空投同规则）。设为 0 或负数关闭。");
            // A comma-separated list of prefab names. By its description, unknown names are
            // skipped, and an empty string falls back to every item that carries
            // Action_RestoreHunger.
            FoodPool                     = ModConfig.BindL(config, "炊事员", "后勤保障-食物池",
                "Item_Coconut_half,Item_Coconut,Energy Drink,Sports Drink,Granola Bar,TrailMix,FortifiedMilk,Lollipop,Marshmallow,Glizzy,Airplane Food,ScoutCookies,ScoutCookies_Vanilla,Beehive,Item_Honeycomb,NestEgg,NestEgg_Raven,Egg,EggTurkey,EarlyWorm,FrogLegs,Bugfix,Apple Berry Green,Apple Berry Yellow,Apple Berry Red,Pepper Berry,Berrynana Pink,Berrynana Yellow,Berrynana Blue,Berrynana Brown,Clusterberry Black,Clusterberry Yellow,Clusterberry Red,Kingberry Green,Kingberry Purple,Kingberry Yellow,Prickleberry_Gold,Prickleberry_Red,Winterberry Orange,Winterberry Yellow,Napberry,Mushroom Chubby,Mushroom Cluster,Mushroom Cluster Poison,Mushroom Lace,Mushroom Lace Poison,Mushroom Normie,Mushroom Normie Poison,Shroomberry_Blue,Shroomberry_Green,Shroomberry_Purple,Shroomberry_Red,Shroomberry_Yellow",
                "【后勤保障】随机食物的候选池（英文逗号分隔的物品预制体名）。\n默认 53 项：普通食物 22 + 全部浆果 19 + 蘑菇 12（含 Mushroom Cluster Poison、Mushroom Lace Poison、\nMushroom Normie Poison 等有毒变种）。\n写错或未实装的名称会被自动跳过。留空时退化为「数据库中带恢复饥饿组件 Action_RestoreHunger 的全部物品」。");

            // 饮食供给
            SupplyRadius                 = ModConfig.BindL(config, "炊事员", "饮食供给-半径", 15f, "【饮食供给】烤制「从未烤过的食物」时，作用半径（默认 15 米，含自己）。");
            // Applies only when roasting a food that has never been roasted, and hits every player
            // within SupplyRadius, the cook included. At 0.05 each, four players in range lose 20
            // hunger points between them.
            SupplyHungerReduce           = ModConfig.BindL(config, "炊事员", "饮食供给-减饥饿", 0.05f, "【饮食供给】半径内每名玩家减少的饥饿（0.05 = 5 点）。默认 0.05。");
            SupplyStamina                = ModConfig.BindL(config, "炊事员", "饮食供给-额外体力", 0.05f, "【饮食供给】半径内每名玩家获得的额外体力（0.05 = 5 点）。默认 0.05。");

            // 食品安全
            SafetyHungerReduce           = ModConfig.BindL(config, "炊事员", "食品安全-减饥饿", 0.025f, "【食品安全】食用「烤熟的食物」后自身减少的饥饿（0.025 = 2.5 点）。默认 0.025。");
            // The safety rewards and the stress penalties below are the two outcomes of eating.
            // Cooked food grants these values. Uncooked food applies StressInjury, StressPoison
            // and StressDrowsy unless the item is in StressBlacklist.
            SafetyInjuryReduce           = ModConfig.BindL(config, "炊事员", "食品安全-减损伤", 0.025f, "【食品安全】食用「烤熟的食物」后自身减少的损伤（0.025 = 2.5 点）。默认 0.025。");
            SafetyStamina                = ModConfig.BindL(config, "炊事员", "食品安全-额外体力", 0.1f, "【食品安全】食用「烤熟的食物」后自身获得的额外体力（0.10 = 10 点）。默认 0.10。");

            // 创伤应激
            StressInjury                 = ModConfig.BindL(config, "炊事员", "创伤应激-损伤", 0.1f, "【创伤应激】食用「未烤熟的食物」后自身增加的损伤（0.10 = 10 点）。默认 0.10。\n（诡异菇、能量饮料、奶白金、大棒棒糖除外）");
            // With the defaults, one raw meal costs 10 injury, 20 poison and 30 drowsiness points.
            // A cooked meal instead gives 2.5 hunger relief, 2.5 injury relief and 10 stamina.
            StressPoison                 = ModConfig.BindL(config, "炊事员", "创伤应激-中毒", 0.2f, "【创伤应激】食用「未烤熟的食物」后自身增加的中毒（0.20 = 20 点）。默认 0.20。");
            StressDrowsy                 = ModConfig.BindL(config, "炊事员", "创伤应激-困倦", 0.3f, "【创伤应激】食用「未烤熟的食物」后自身增加的困倦（0.30 = 30 点）。默认 0.30。");
            StressRadius                 = ModConfig.BindL(config, "炊事员", "创伤应激-光环半径", 15f, "【创伤应激】持续检测的半径（默认 15 米）。");
            // This check is separate from eating. Each interval in which any player within
            // StressRadius, the cook included, is above StressHungerThreshold adds
            // StressDrowsyPerTick to the cook. At 3 s and 0.05, a full 1.0 of drowsiness builds up
            // after 60 s of constant triggering.
            StressIntervalSeconds        = ModConfig.BindL(config, "炊事员", "创伤应激-间隔", 3f, "【创伤应激】半径内存在饥饿值超过阈值的玩家（含自身）时，每隔多少秒为自身叠加一次困倦\n（默认 3 秒）。设为 0 或负数关闭。");
            StressHungerThreshold        = ModConfig.BindL(config, "炊事员", "创伤应激-饥饿阈值", 0.3f, "【创伤应激】判定用饥饿阈值（0.30 = 30 点）。半径内有玩家饥饿高于该值时触发。默认 0.30。");
            StressDrowsyPerTick          = ModConfig.BindL(config, "炊事员", "创伤应激-困倦量", 0.05f, "【创伤应激】每次触发为自身增加的困倦（0.05 = 5 点）。默认 0.05。");
            // Matched by prefab name from a comma list, and an empty string means no exemptions.
            // Energy Drink, FortifiedMilk and Lollipop are also in the default FoodPool, so those
            // pool items never cause the raw-food penalties.
            StressBlacklist              = ModConfig.BindL(config, "炊事员", "创伤应激-黑名单", "Mushroom Glow,Energy Drink,FortifiedMilk,Lollipop", "【创伤应激】食用这些物品时**不触发**损伤 / 中毒 / 困倦（预制体名，英文逗号分隔）。\n默认：诡异菇 Mushroom Glow（转职触发物品）、能量饮料 Energy Drink、奶白金 FortifiedMilk、大棒棒糖 Lollipop。\n留空表示不设黑名单。");
        }
    }

    /// <summary>和平主义者配置：和平？（初始诅咒 + 踢中/未中的体力与困倦 + 踢击判定）。</summary>
    public class PacifistConfig
    {
        /// <summary>
        /// Enabled, MaxPlayers, MinPlayers and Weight recur in every role class with the same keys.
        /// Only the section string passed to BindL tells them apart.
        /// </summary>
        public ConfigEntry<bool>  Enabled { get; private set; }
        public ConfigEntry<int>   MaxPlayers { get; private set; }
        public ConfigEntry<int>   MinPlayers { get; private set; }
        public ConfigEntry<int>   Weight { get; private set; }

        // 和平？
        public ConfigEntry<float> InitCurseAmount { get; private set; }
        /// <summary>
        /// Hit and miss stamina are both 0.025 by default, so stamina breaks even when exactly half
        /// the kicks land. Every miss also adds MissDrowsy.
        /// </summary>
        public ConfigEntry<float> HitStamina { get; private set; }
        public ConfigEntry<float> MissStamina { get; private set; }
        public ConfigEntry<float> MissDrowsy { get; private set; }
        // 踢击冷却、判定距离与角度、击倒时长
        public ConfigEntry<float> KickCooldown { get; private set; }
        public ConfigEntry<float> KickDistance { get; private set; }
        public ConfigEntry<float> KickAngle { get; private set; }
        public ConfigEntry<float> KickRagdollSeconds { get; private set; }

        public void Initialize(ConfigFile config)
        {
            Enabled                      = ModConfig.BindL(config, "和平主义者", "启用职业", true, "是否启用「和平主义者」职业。");
            MaxPlayers                   = ModConfig.BindL(config, "和平主义者", "最大人数", 1, "本局最多分配多少名和平主义者。0 = 不限制。默认 1。");
            MinPlayers                   = ModConfig.BindL(config, "和平主义者", "最小人数", 0, "本局至少分配多少名和平主义者（用于随机分配时优先补齐）。默认 0。");
            Weight                       = ModConfig.BindL(config, "和平主义者", "抽取权重", 10, "随机分配时「和平主义者」被抽中的权重。默认 10。");

            // By its description this is a start-of-game grant: 0.2 means 20 curse points, and 0
            // turns it off.
            InitCurseAmount              = ModConfig.BindL(config, "和平主义者", "和平？-初始诅咒", 0.2f, "【和平？】开局自动获得的诅咒（0.20 = 20 点）。默认 0.20。设为 0 关闭。");
            HitStamina                   = ModConfig.BindL(config, "和平主义者", "和平？-踢中体力", 0.025f, "【和平？】踢中一名玩家时获得的额外体力（0.025 = 2.5 点）。默认 0.025。");
            MissStamina                  = ModConfig.BindL(config, "和平主义者", "和平？-未中扣体力", 0.025f, "【和平？】踢人未踢中玩家时**扣除**的额外体力（0.025 = 2.5 点）。默认 0.025。");
            MissDrowsy                   = ModConfig.BindL(config, "和平主义者", "和平？-未中困倦", 0.2f, "【和平？】踢人未踢中玩家时增加的困倦（0.20 = 20 点）。默认 0.20。");

            // The description says the base game rebroadcasts the start-pull event for about 0.2 s
            // while right-click is held. The 0.7 s default sits above that window, so one press
            // gives one kick. Lowering this toward 0.2 lets a single press count as several kicks,
            // each paid out as a hit or a miss.
            KickCooldown                 = ModConfig.BindL(config, "和平主义者", "和平？-踢人冷却", 0.7f, "【和平？】两次右键踢人之间的最小间隔（秒），用于去重：\n按住右键后原版会在约 0.2 秒内反复广播「开始拉人」，若不限流会一次按键踢出多脚。\n默认 0.7。");
            // Distance and angle together form a cone in front of the kicker. With 1.5 m and 60°,
            // a target 1 m ahead and 50° off the facing is a hit, while one 70° off is not. The
            // cone spans 120° in total because the angle is measured on one side.
            KickDistance                 = ModConfig.BindL(config, "和平主义者", "和平？-踢人距离", 1.5f, "【和平？】踢击的判定距离（米）：只对该距离内、且位于身前锥形范围内的玩家判定为「踢中」。\n默认 1.5（原版踢击的判定距离约 1 米）。");
            KickAngle                    = ModConfig.BindL(config, "和平主义者", "和平？-踢人角度", 60f, "【和平？】踢击的判定角度（度，单侧）：目标与踢人者朝向的夹角超过该值则不算踢中。\n默认 60（原版踢击约 45）。");
            // Per its description, 0 still settles stamina and plays the sound but skips the
            // knock-down.
            KickRagdollSeconds           = ModConfig.BindL(config, "和平主义者", "和平？-击倒时长", 1f, "【和平？】被踢中者进入倒地（布娃娃）状态的时长（秒），与原版踢击的踢倒时长一致。\n默认 1。设为 0 则只结算体力与音效、不让对方倒地。");
        }
    }

    /// <summary>仓鼠配置：初始背包 + 承重 ≥ 阈值时持续触发「能量饮料」加速 + 触发困倦清除 + 触发额外体力。</summary>
    public class HamsterConfig
    {
        public ConfigEntry<bool>  Enabled { get; private set; }
        public ConfigEntry<int>   MaxPlayers { get; private set; }
        public ConfigEntry<int>   MinPlayers { get; private set; }
        public ConfigEntry<int>   Weight { get; private set; }

        // 我全都要
        public ConfigEntry<int>   InitialBackpacks { get; private set; }
        public ConfigEntry<float> WeightThreshold { get; private set; }
        public ConfigEntry<float> SprintIntervalSeconds { get; private set; }
        public ConfigEntry<float> SprintDrowsyClearAmount { get; private set; }
        public ConfigEntry<float> ExtraStaminaIntervalSeconds { get; private set; }
        public ConfigEntry<float> ExtraStamina { get; private set; }

        public void Initialize(ConfigFile config)
        {
            Enabled                      = ModConfig.BindL(config, "仓鼠", "启用职业", true, "是否启用「仓鼠」职业。");
            MaxPlayers                   = ModConfig.BindL(config, "仓鼠", "最大人数", 1, "本局最多分配多少名仓鼠。0 = 不限制。默认 1。");
            MinPlayers                   = ModConfig.BindL(config, "仓鼠", "最小人数", 0, "本局至少分配多少名仓鼠（用于随机分配时优先补齐）。默认 0。");
            Weight                       = ModConfig.BindL(config, "仓鼠", "抽取权重", 10, "随机分配时「仓鼠」被抽中的权重。默认 10。");

            // Per its description, the grant is reapplied idempotently every frame after role
            // assignment and overwrites any equipped backpack. A backpack the hamster already
            // wears is therefore replaced, not kept alongside.
            InitialBackpacks             = ModConfig.BindL(config, "仓鼠", "我全都要-初始背包", 1, "【我全都要】开局为仓鼠装备的背包数量。默认 1（一个空背包）。\n与后勤「备战充分」同套机制：分配职业后每帧幂等补发，已装备背包会被覆盖替换。设为 0 关闭。");
            // The description says load is read from a synced value that moves in 0.025 steps. The
            // 0.5 default is reached at 20 steps, and a threshold that falls between two steps is
            // met only at the higher step.
            WeightThreshold              = ModConfig.BindL(config, "仓鼠", "我全都要-负重阈值", 0.5f, "【我全都要】触发加速所需的自身「负重」下限（0.50 = 50 点）。\n负重由原版按「背包 + 3 个物品栏 + 主手 + 背负队友」实时统计，并以 0.025 为一个量子步长\n写入状态数组（下标 Weight），本模组直接读取该同步值。默认 0.50。");
            // This is not a blind timer. Per the description, the boost is reissued once the
            // previous one ends, with this value as the minimum gap, because drinking again while
            // FasterBoi is active does not extend it. Keep it below the roughly 11 s boost
            // duration: 10 s leaves no gap, while 12 s leaves about 1 s unboosted.
            SprintIntervalSeconds        = ModConfig.BindL(config, "仓鼠", "我全都要-加速间隔", 10f, "【我全都要】负重达标时维持加速：加速效果一结束就立刻续发（实现「无限加速」），\n本项为两次续发之间的最短间隔（秒）。默认 10。\n注意：原版能量饮料的加速（FasterBoi）在「已生效时再次饮用」不会延长时长\n（Affliction_FasterBoi.Stack 只取 max(totalTime)、不重置已累计的 timeElapsed），\n因此不能靠固定间隔盲发来衔接，本模组改为「检测到效果结束即续发」。\n本值需小于能量饮料的实测时长（约 11 秒）才能保证无间断。设为 0 或负数关闭本效果。");
            // Cancels the drowsiness the base game adds when the boost ends; 0.25 means 25 points.
            // Setting 0 leaves that drowsiness in place.
            SprintDrowsyClearAmount      = ModConfig.BindL(config, "仓鼠", "我全都要-加速清除困倦", 0.25f, "【我全都要】能量饮料的加速效果结束、玩家被附加困倦后，主机下发抵消的困倦量（0.25 = 25 点）。\n与先驱「高代谢-加速后清除困倦」同理。设为 0 关闭清除。");
            // Runs on its own timer, separate from the sprint renewals. At 0.05 every 20 s, a
            // hamster gains 0.15, or 15 points, per minute spent over the threshold.
            ExtraStaminaIntervalSeconds  = ModConfig.BindL(config, "仓鼠", "我全都要-额外体力间隔", 20f, "【我全都要】负重达标时，每隔多少秒获得一次额外体力（秒）。默认 20。\n与「我全都要-加速间隔」各自独立计时。设为 0 或负数关闭。");
            ExtraStamina                 = ModConfig.BindL(config, "仓鼠", "我全都要-额外体力", 0.05f, "【我全都要】负重达标时每次获得的额外体力（0.05 = 5 点）。默认 0.05。设为 0 关闭。");
        }
    }

    /// <summary>救火队员配置：温暖臂膀 + 火线救援 + 尽职尽责。</summary>
    public class FirefighterConfig
    {
        public ConfigEntry<bool>  Enabled { get; private set; }
        public ConfigEntry<int>   MaxPlayers { get; private set; }
        public ConfigEntry<int>   MinPlayers { get; private set; }
        public ConfigEntry<int>   Weight { get; private set; }

        // 温暖臂膀
        public ConfigEntry<float> WarmIntervalSeconds { get; private set; }
        public ConfigEntry<float> WarmHealInjury { get; private set; }

        // 火线救援
        public ConfigEntry<string> RescueInvincibleItem { get; private set; }
        public ConfigEntry<float>  RescueSprintDrowsyClearAmount { get; private set; }
        public ConfigEntry<float>  RescueDelaySeconds { get; private set; }
        public ConfigEntry<float>  RescueExtraStamina { get; private set; }
        public ConfigEntry<float>  RescueCooldownSeconds { get; private set; }

        // 尽职尽责
        public ConfigEntry<float> DutyPetrify { get; private set; }
        public ConfigEntry<float> DutyCooldownSeconds { get; private set; }

        public void Initialize(ConfigFile config)
        {
            Enabled = ModConfig.BindL(config, "救火队员", "启用职业", true, "是否启用「救火队员」职业。");
            MaxPlayers = ModConfig.BindL(config, "救火队员", "最大人数", 1, "本局最多分配多少名救火队员。0 = 不限制。默认 1。");
            MinPlayers = ModConfig.BindL(config, "救火队员", "最小人数", 0, "本局至少分配多少名救火队员（用于随机分配时优先补齐）。默认 0。");
            Weight = ModConfig.BindL(config, "救火队员", "抽取权重", 10, "随机分配时「救火队员」被抽中的权重。默认 10。");

            WarmIntervalSeconds = ModConfig.BindL(config, "救火队员", "温暖臂膀-间隔", 20f, "【温暖臂膀】背起玩家时，每隔多少秒结算一次治疗（秒）。默认 20。设为 0 或负数关闭。");
            // Both the carrier and the carried player lose 0.025 injury per tick. With the 20 s
            // default, each gets 7.5 points of injury relief per minute of carrying, and nothing
            // is applied while the firefighter carries no one.
            WarmHealInjury =
                ModConfig.BindL(config, "救火队员", "温暖臂膀-减损伤", 0.025f, "【温暖臂膀】每次结算为「救火队员自身」与「他正背着的玩家」各削减的损伤（0.025 = 2.5 点）。默认 0.025。\n只有救火队员正在背人时才结算：被背着的昏迷队友正是背人的目的，因此同样获得治疗。");

            // A prefab name, granted to the firefighter each time any player is knocked down. A
            // free slot is preferred, and the item spawns at the feet when all three slots are
            // full.
            RescueInvincibleItem = ModConfig.BindL(config, "救火队员", "火线救援-无敌物品", "FortifiedMilk", "【火线救援】每有玩家进入昏迷（倒地，非死亡）时，发放给救火队员的无敌物品预制体名。\n默认 FortifiedMilk = 奶白金（原版无敌效果）。优先放入空物品栏，三栏全满时在脚下生成。");
            RescueSprintDrowsyClearAmount = ModConfig.BindL(config, "救火队员", "火线救援-加速清除困倦", 0.25f, "【火线救援】能量饮料的加速效果结束、玩家被附加困倦后，主机下发抵消的困倦量（0.25 = 25 点）。\n与先驱「高代谢-加速后清除困倦」同理。设为 0 关闭清除。");
            // Conditions are checked again when the delay ends. If the downed player is no longer
            // down or the firefighter has died, the invincibility and teleport are skipped, per
            // the description.
            RescueDelaySeconds = ModConfig.BindL(config, "救火队员", "火线救援-延迟", 3f, "【火线救援】有玩家进入昏迷后，救火队员延迟多少秒再前往救援（秒）。默认 3。\n到点时若该昏迷玩家仍在昏迷、且救火队员仍存活，则为其施加一次无敌效果并传送到该昏迷玩家处，等待背起。");
            RescueExtraStamina = ModConfig.BindL(config, "救火队员", "火线救援-额外体力", 0.5f, "【火线救援】救火队员背起「等待救援的那名昏迷玩家」时，一次性获得的额外体力（0.50 = 50 点）。默认 0.50。设为 0 关闭。");
            // Cooldown counts from registering a task, not from the rescue itself. With 10 s, a
            // second knock-down 5 s after the first registers nothing, and a firefighter who is
            // already carrying someone never registers a task.
            RescueCooldownSeconds = ModConfig.BindL(config, "救火队员", "火线救援-冷却", 10f, "【火线救援】每名救火队员两次「触发」之间的最短间隔（秒）。默认 10。\n有玩家进入昏迷时为救火队员登记一次救援任务即视为一次触发；冷却内不再登记新的救援任务。\n另：救火队员自身正背着玩家时无法触发本效果。设为 0 或负数关闭冷却。");

            // Only true deaths of human players count; knock-downs and skeleton players do not.
            // Each firefighter gains this amount separately, limited by DutyCooldownSeconds.
            DutyPetrify = ModConfig.BindL(config, "救火队员", "尽职尽责-石化", 0.15f, "【尽职尽责】每有「人类玩家」死亡（真正死亡，昏迷不算；骷髅玩家不算）时，所有救火队员各自增加的石化值（0.15 = 15 点）。默认 0.15。设为 0 关闭。");
            // With the 60 s default, three deaths within one minute petrify each firefighter once,
            // 15 points, rather than three times.
            DutyCooldownSeconds = ModConfig.BindL(config, "救火队员", "尽职尽责-冷却", 60f, "【尽职尽责】每名救火队员两次石化之间的最短间隔（秒）。默认 60。\n仍由每一次人类玩家死亡触发，但每名救火队员在一次冷却内最多结算一次。设为 0 或负数关闭冷却。");
        }
    }

    /// <summary>自恋狂配置：化妆盒 + 精致 + 化学中毒。</summary>
    public class NarcissistConfig
    {
        public ConfigEntry<bool>  Enabled { get; private set; }
        public ConfigEntry<int>   MaxPlayers { get; private set; }
        public ConfigEntry<int>   MinPlayers { get; private set; }
        public ConfigEntry<int>   Weight { get; private set; }

        // 化妆盒
        public ConfigEntry<int>    SunscreenCount { get; private set; }
        public ConfigEntry<string> SunscreenItem { get; private set; }

        // 精致
        public ConfigEntry<float> RefinedInitCurse { get; private set; }
        public ConfigEntry<float> RefinedStamina { get; private set; }
        public ConfigEntry<float> SunscreenStatusStamina { get; private set; }
        public ConfigEntry<float> SunscreenStatusCooldown { get; private set; }

        // 化学中毒
        public ConfigEntry<float> ChemicalPetrify { get; private set; }

        public void Initialize(ConfigFile config)
        {
            Enabled = ModConfig.BindL(config, "自恋狂", "启用职业", true, "是否启用「自恋狂」职业。");
            MaxPlayers = ModConfig.BindL(config, "自恋狂", "最大人数", 1, "本局最多分配多少名自恋狂。0 = 不限制。默认 1。");
            MinPlayers = ModConfig.BindL(config, "自恋狂", "最小人数", 0, "本局至少分配多少名自恋狂（用于随机分配时优先补齐）。默认 0。");
            Weight = ModConfig.BindL(config, "自恋狂", "抽取权重", 10, "随机分配时「自恋狂」被抽中的权重。默认 10。");

            // Unlike the cook's stove grant, this one clears the target slots and writes into
            // them. Anything already held there is replaced, and the default of 3 fills all three
            // slots.
            SunscreenCount = ModConfig.BindL(config, "自恋狂", "化妆盒-每层数量", 3, "【化妆盒】每次进入新关卡自动获得的防晒喷雾数量（默认 3）。\n强制覆盖该玩家 3 个物品栏（先清空目标槽位再写入，物品栏已满也能拿到）。设为 0 关闭。");
            SunscreenItem = ModConfig.BindL(config, "自恋狂", "化妆盒-物品", "Sunscreen", "【化妆盒】发放的物品预制体名。默认 Sunscreen = 防晒喷雾。");

            // Per its description, the curse is set as an absolute value and corrected repeatedly,
            // so repeated passes do not stack it. A player who joins mid-game is topped up once
            // respawned.
            RefinedInitCurse = ModConfig.BindL(config, "自恋狂", "精致-初始诅咒", 0.1f, "【精致】开局初始自带的诅咒值（0.10 = 10 点）。默认 0.10。设为 0 关闭。\n与领袖「宿命」等初始诅咒同套机制（绝对赋值 + 反复校正），中途加入者复活到位后幂等补齐。");
            // Each finished bottle pays this stamina but also adds ChemicalPetrify. With three
            // bottles per level at the defaults, a narcissist gains 0.9 stamina and 0.3
            // petrification.
            RefinedStamina = ModConfig.BindL(config, "自恋狂", "精致-额外体力", 0.3f, "【精致】每用完 1 瓶防晒喷雾获得的额外体力（0.30 = 30 点）。默认 0.30。");
            SunscreenStatusStamina = ModConfig.BindL(config, "自恋狂", "精致-状态额外体力", 0.2f, "【精致】自身每次「获得防晒状态」（使用防晒喷雾套上原版 Sunscreen 状态，含刷新）时获得的额外体力（0.20 = 20 点）。默认 0.20。设为 0 关闭。");
            // Every refresh of the sunscreen status counts as gaining it, so without this limit
            // the payout would repeat at the refresh rate. With 5 s and 0.2, a player gets at most
            // 12 payouts, 2.4 stamina, per minute.
            SunscreenStatusCooldown = ModConfig.BindL(config, "自恋狂", "精致-状态额外体力冷却", 5f, "【精致】「每次获得防晒状态 +额外体力」的冷却时间（秒）。默认 5。\n防晒状态在持续期间会被反复刷新（每次刷新都会触发一次「获得」），为防止高频刷额外体力，\n同一玩家在冷却时间内只结算一次。设为 0 或负数关闭冷却（不限频）。");

            ChemicalPetrify = ModConfig.BindL(config, "自恋狂", "化学中毒-石化", 0.1f, "【化学中毒】每用完 1 瓶防晒喷雾增加的石化值（0.10 = 10 点）。默认 0.10。设为 0 关闭。");
        }
    }

    /// <summary>独狼配置：独行长路（独行额外体力 + 同伴困倦）。</summary>
    public class LoneWolfConfig
    {
        public ConfigEntry<bool>  Enabled { get; private set; }
        public ConfigEntry<int>   MaxPlayers { get; private set; }
        public ConfigEntry<int>   MinPlayers { get; private set; }
        public ConfigEntry<int>   Weight { get; private set; }

        // 独行：身边无其他玩家（独行判定半径内）时，每隔 30 秒额外 +10 体力。
        public ConfigEntry<float> SoloIntervalSeconds { get; private set; }
        public ConfigEntry<float> SoloRadius { get; private set; }
        public ConfigEntry<float> SoloExtraStamina { get; private set; }

        // 同伴：身边有玩家时，每隔 3 秒施加 2.5 困倦。
        public ConfigEntry<float> NearbyRadius { get; private set; }
        public ConfigEntry<float> NearbyDrowsyInterval { get; private set; }
        public ConfigEntry<float> NearbyDrowsy { get; private set; }

        public void Initialize(ConfigFile config)
        {
            Enabled    = ModConfig.BindL(config, "独狼", "启用职业", true, "是否启用「独狼」职业。");
            MaxPlayers = ModConfig.BindL(config, "独狼", "最大人数", 1, "本局最多分配多少名独狼。0 = 不限制。默认 1。");
            MinPlayers = ModConfig.BindL(config, "独狼", "最小人数", 0, "本局至少分配多少名独狼（用于随机分配时优先补齐）。默认 0。");
            Weight     = ModConfig.BindL(config, "独狼", "抽取权重", 10, "随机分配时「独狼」被抽中的权重。默认 10。");

            // At 0.1 every 30 s, a lone wolf with nobody within SoloRadius gains 0.2 stamina per
            // minute.
            SoloIntervalSeconds = ModConfig.BindL(config, "独狼", "独行-间隔", 30f, "【独行长路】身边无其他玩家（自身 独行-半径 内没有任何其他存活玩家）时，每隔多少秒结算一次额外体力（秒）。默认 30。设为 0 关闭。");
            // The two radii leave a band between them. As the descriptions define them, a
            // companion at 20 m is inside SoloRadius 50, so no solo bonus applies, but outside
            // NearbyRadius 15, so no drowsiness applies either.
            SoloRadius          = ModConfig.BindL(config, "独狼", "独行-半径", 50f, "【独行长路】判定「身边无人」的距离（米），以独狼自身为中心；此半径内没有任何其他玩家即视为独行。默认 50。");
            SoloExtraStamina    = ModConfig.BindL(config, "独狼", "独行-额外体力", 0.1f, "【独行长路】每次独行结算获得的额外体力（0.10 = 10 点）。默认 0.10。设为 0 关闭。");

            NearbyRadius        = ModConfig.BindL(config, "独狼", "同伴-半径", 15f, "【独行长路】判定「身边有人」的距离（米），以独狼自身为中心；此半径内存在任意其他玩家即触发困倦。默认 15。");
            // At 0.025 every 3 s, a lone wolf gains 0.5 drowsiness, half the scale, per minute
            // spent with someone within NearbyRadius.
            NearbyDrowsyInterval = ModConfig.BindL(config, "独狼", "同伴-困倦间隔", 3f, "【独行长路】身边有玩家时，每隔多少秒施加一次困倦（秒）。默认 3。设为 0 关闭。");
            NearbyDrowsy        = ModConfig.BindL(config, "独狼", "同伴-困倦", 0.025f, "【独行长路】身边有玩家时每次施加的困倦量（0.025 = 2.5 点）。默认 0.025。设为 0 关闭。");
        }
    }

    /// <summary>炮手配置：开炮（大炮发放）+ 炸膛（受伤发放炸药）。</summary>
    public class GunnerConfig
    {
        public ConfigEntry<bool>  Enabled { get; private set; }
        public ConfigEntry<int>   MaxPlayers { get; private set; }
        public ConfigEntry<int>   MinPlayers { get; private set; }
        public ConfigEntry<int>   Weight { get; private set; }

        // 开炮（童子军大炮）
        public ConfigEntry<int>   LevelCannonCount { get; private set; }
        public ConfigEntry<float> CannonIntervalSeconds { get; private set; }
        public ConfigEntry<int>   CannonCount { get; private set; }

        // 炸膛（炸药）
        public ConfigEntry<int>   ExplosiveCount { get; private set; }

        public void Initialize(ConfigFile config)
        {
            Enabled    = ModConfig.BindL(config, "炮手", "启用职业", true, "是否启用「炮手」职业。");
            MaxPlayers = ModConfig.BindL(config, "炮手", "最大人数", 1, "本局最多分配多少名炮手。0 = 不限制。默认 1。");
            MinPlayers = ModConfig.BindL(config, "炮手", "最小人数", 0, "本局至少分配多少名炮手（用于随机分配时优先补齐）。默认 0。");
            Weight     = ModConfig.BindL(config, "炮手", "抽取权重", 10, "随机分配时「炮手」被抽中的权重。默认 10。");

            // The cannon is never dropped at the feet. With no free slot, the grant waits and is
            // retried on later frames, per the description.
            LevelCannonCount = ModConfig.BindL(config, "炮手", "开炮-每层大炮数", 1, "【开炮】每次进入新关卡自动获得的童子军大炮 ScoutCannonItem 数量（默认 1）。\n优先放入空物品栏；物品栏没有空位时本次不发、后续帧继续尝试。设为 0 关闭。");
            // 180 s gives CannonCount extra cannons every 3 minutes, on top of the per-level
            // LevelCannonCount; 0 turns the timer off.
            CannonIntervalSeconds = ModConfig.BindL(config, "炮手", "开炮-大炮间隔", 180f, "【开炮】每隔多少秒额外获得一次童子军大炮（秒）。默认 180（3 分钟）。设为 0 关闭。");
            CannonCount = ModConfig.BindL(config, "炮手", "开炮-大炮数", 1, "【开炮】每到大炮间隔时获得的童子军大炮 ScoutCannonItem 数量（默认 1）。");

            // Triggered when the injury status is higher than in the previous round, so each rise
            // gives ExplosiveCount dynamite. When all three slots are full, it goes to the main
            // hand and is force-held, per the description.
            ExplosiveCount = ModConfig.BindL(config, "炮手", "炸膛-炸药", 1, "【炸膛】每次受到损伤（损伤状态较上一轮增加）时获得的炸药 Dynamite 数量（默认 1）。\n优先放入空物品栏；3 个物品栏全满时放入主手并强制握住。设为 0 关闭。");
        }
    }

    /// <summary>乐队成员配置：换乐器。</summary>
    public partial class BandConfig
    {
        public ConfigEntry<bool>  Enabled { get; private set; }
        public ConfigEntry<int>   MaxPlayers { get; private set; }
        public ConfigEntry<int>   MinPlayers { get; private set; }
        public ConfigEntry<int>   Weight { get; private set; }

        public ConfigEntry<int>   InstrumentNoChangeWeight { get; private set; }
    }
}
