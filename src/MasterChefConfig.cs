/*
 * Defines the master chef role's tunable settings as BepInEx config entries and binds all of them
 * in Initialize under one section name. The properties have private setters and stay null until
 * Initialize runs, so it must be called before any entry's Value is read. Besides role assignment,
 * the entries tune a stove grant (a start count plus timed batches), a heat bonus for holding a
 * stove, and per-cook effects. Those per-cook effects are hunger relief, poison every Nth cook,
 * and a rate-limited stamina bonus for cooking non-food. Amounts use the scale where 1.0 is 100
 * points.
 */
using BepInEx.Configuration;

namespace RollOfTheScout
{
    /// <summary>
    /// 特级厨师职业专属配置类。
    /// </summary>
    public static partial class ModConfig
    {
        /// <summary>特级厨师职业专属配置。</summary>
        public class MasterChefConfig
        {
            /// <summary>是否启用「特级厨师」职业。</summary>
            public ConfigEntry<bool> Enabled { get; private set; }

            /// <summary>随机分配时，特级厨师最多可获得的人数限制。0 表示不限制。</summary>
            public ConfigEntry<int> MaxPlayers { get; private set; }

            /// <summary>随机分配时，特级厨师的最少人数（保底）。</summary>
            public ConfigEntry<int> MinPlayers { get; private set; }

            /// <summary>随机分配时，特级厨师的抽取权重。</summary>
            public ConfigEntry<int> Weight { get; private set; }

            // -------- 自带厨具 --------

            /// <summary>开局初始自带的便携烤炉数量（默认 1）。</summary>
            public ConfigEntry<int> InitialStoveCount { get; private set; }

            /// <summary>每隔多少秒额外获得一批「便携烤炉」（0 或负数表示关闭）。</summary>
            public ConfigEntry<float> StoveIntervalSeconds { get; private set; }

            /// <summary>每次额外发放的便携烤炉数量。</summary>
            public ConfigEntry<int> StoveCountPerInterval { get; private set; }

            // -------- 手暖炉 --------

            /// <summary>手暖炉：每隔多少秒结算一次「手持便携烤炉」的炎热加成（0 或负数表示关闭）。</summary>
            public ConfigEntry<float> HandWarmerIntervalSeconds { get; private set; }

            /// <summary>手暖炉：每次结算增加的炎热（0.025 = 2.5 点）。</summary>
            public ConfigEntry<float> HandWarmerHot { get; private set; }

            // -------- 烹饪加成 --------

            /// <summary>「烹饪」减饥饿：本局每烤制一次物品，自身减少的饥饿数值（0.025 = 2.5 点）。0 关闭。</summary>
            public ConfigEntry<float> CookHungerReduce { get; private set; }

            /// <summary>「煤气中毒」：本局每烤制多少次物品，触发一次中毒（默认 3）。0 关闭。</summary>
            public ConfigEntry<int> GasPoisonEveryCooks { get; private set; }

            /// <summary>「煤气中毒」触发时增加的中毒数值（默认 0.10 = 10 点）。</summary>
            public ConfigEntry<float> GasPoisonAmount { get; private set; }

            // -------- 破坏大师 --------

            /// <summary>「破坏大师」：此值之内烤制「非食物」物品最多触发一次额外体力（默认 60 秒 = 1 分钟）。</summary>
            public ConfigEntry<float> BreakerIntervalSeconds { get; private set; }

            /// <summary>「破坏大师」额外体力（默认 0.10 = 10 点）。</summary>
            public ConfigEntry<float> BreakerStamina { get; private set; }

            /// <summary>初始化特级厨师配置。</summary>
            public void Initialize(ConfigFile config)
            {
                // Enabled does not gate the bindings that follow. All of them are registered
                // whatever its value.
                Enabled = ModConfig.BindL(config, "特级厨师", "启用职业", true,
                    "是否启用「特级厨师」职业。");
                // A MaxPlayers of 0 removes the cap. The default pair of 1 and 0 allows either no
                // master chef or one per round.
                MaxPlayers = ModConfig.BindL(config, "特级厨师", "最大人数", 1,
                    "本局最多分配多少名特级厨师。0 = 不限制。默认 1。");
                MinPlayers = ModConfig.BindL(config, "特级厨师", "最小人数", 0,
                    "本局至少分配多少名特级厨师（用于随机分配时优先补齐）。默认 0。");
                Weight = ModConfig.BindL(config, "特级厨师", "抽取权重", 10,
                    "随机分配时「特级厨师」被抽中的权重。默认 10。");

                // -------- 自带厨具 --------
                InitialStoveCount = ModConfig.BindL(config, "特级厨师", "自带厨具-初始数量", 1,
                    "【自带厨具】开局初始自带的便携烤炉数量（预制体 PortableStovetopItem）。\n" +
                    "优先放入 3 个物品栏空位，全满则在脚下生成。默认 1。设为 0 不发放。");
                // Timed batches come on top of the start count. With 1 stove at start and 1 every
                // 300 s, a 15-minute round yields up to 4 stoves.
                StoveIntervalSeconds = ModConfig.BindL(config, "特级厨师", "自带厨具-发放间隔", 300f,
                    "【自带厨具】每隔多少秒额外获得一次便携烤炉（默认 300 秒 = 5 分钟）。\n" +
                    "设为 0 或负数关闭。");
                // This count only matters while StoveIntervalSeconds is positive. At 0 or below no
                // batch is granted, whatever this value is.
                StoveCountPerInterval = ModConfig.BindL(config, "特级厨师", "自带厨具-每次数量", 1,
                    "【自带厨具】每次触发发放的便携烤炉数量。默认 1。");

                // -------- 手暖炉 --------
                HandWarmerIntervalSeconds = ModConfig.BindL(config, "特级厨师", "手暖炉-间隔", 1f,
                    "【手暖炉】每隔多少秒结算一次「手持便携烤炉」的炎热加成（默认 1 秒）。\n" +
                    "设为 0 或负数关闭。");
                // With the 1-second interval, holding a stove for 10 s adds 10 × 0.025 = 0.25 heat
                // (25 points). A longer interval lowers the rate without changing the size of each
                // step.
                HandWarmerHot = ModConfig.BindL(config, "特级厨师", "手暖炉-炎热量", 0.025f,
                    "【手暖炉】每次结算增加的炎热（0.025 = 2.5 点）。默认 0.025。");

                // -------- 烹饪加成 --------
                CookHungerReduce = ModConfig.BindL(config, "特级厨师", "烹饪-减饥饿", 0.025f,
                    "【烹饪】本局每烤制一次物品，自身减少的饥饿（0.025 = 2.5 点）。默认 0.025。设为 0 关闭。");
                // Cooks are counted across the round. With 3, the 3rd, 6th and 9th cooks each add
                // GasPoisonAmount, so 9 cooks give 0.30 poison while CookHungerReduce removes 9 ×
                // 0.025 = 0.225 hunger.
                GasPoisonEveryCooks = ModConfig.BindL(config, "特级厨师", "煤气中毒-每N次", 3,
                    "【煤气中毒】本局每烤制多少次物品，触发一次中毒。默认 3。设为 0 关闭。");
                GasPoisonAmount = ModConfig.BindL(config, "特级厨师", "煤气中毒-中毒量", 0.10f,
                    "【煤气中毒】每次触发增加的中毒（0.10 = 10 点）。默认 0.10。");

                // -------- 破坏大师 --------
                BreakerIntervalSeconds = ModConfig.BindL(config, "特级厨师", "破坏大师-触发间隔", 60f,
                    "【破坏大师】每「多少秒」内，烤制非食物物品最多触发一次额外体力（默认 60 秒 = 1 分钟）。\n" +
                    "即同一分钟内多次烤制非食物物品只触发一次。设为 0 或负数关闭。");
                // BreakerIntervalSeconds acts as a cooldown. Cooking five non-food items inside
                // one 60-second window grants this 0.10 (10 points) of stamina only once.
                BreakerStamina = ModConfig.BindL(config, "特级厨师", "破坏大师-额外体力", 0.10f,
                    "【破坏大师】触发时获得的额外体力（0.10 = 10 点）。默认 0.10。");
            }
        }
    }
}
