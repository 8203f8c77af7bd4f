using BepInEx.Configuration;

namespace RollOfTheScout
{
    /// <summary>
    /// 厨师职业专属配置类。
    /// </summary>
    public static partial class ModConfig
    {
        /// <summary>厨师职业专属配置。</summary>
        public partial class CookConfig
        {
            /// <summary>是否启用「厨师」职业。</summary>
            public ConfigEntry<bool> Enabled { get; private set; }

            /// <summary>随机分配时，厨师最多可获得的人数限制。0 表示不限制。</summary>
            public ConfigEntry<int> MaxPlayers { get; private set; }

            /// <summary>随机分配时，厨师的最少人数（保底）。</summary>
            public ConfigEntry<int> MinPlayers { get; private set; }

            /// <summary>随机分配时，厨师的抽取权重。</summary>
            public ConfigEntry<int> Weight { get; private set; }

            // -------- 自带厨具 --------

            /// <summary>开局初始便携烤炉数量。</summary>
            public ConfigEntry<int> InitialStoveCount { get; private set; }

            /// <summary>每隔多少秒额外获得一批「便携烤炉」（0 或负数表示关闭）。</summary>
            public ConfigEntry<float> StoveIntervalSeconds { get; private set; }

            /// <summary>每次额外发放的便携烤炉数量。</summary>
            public ConfigEntry<int> StoveCountPerInterval { get; private set; }

            // -------- 烹饪支援 --------

            /// <summary>烹饪支援：作用范围半径（米）。</summary>
            public ConfigEntry<float> SupportRadius { get; private set; }

            /// <summary>每个厨师每隔多少秒额外获得 1 个随机食物（0 或负数表示关闭）。</summary>
            public ConfigEntry<float> FoodIntervalSeconds { get; private set; }

            /// <summary>额外发放随机食物的食物池（物品预制体名，逗号分隔）。每次触发随机抽取一个。</summary>
            public ConfigEntry<string> FoodPool { get; private set; }

            /// <summary>补给支援：作用范围半径（米）。</summary>
            public ConfigEntry<float> SupplyRadius { get; private set; }

            /// <summary>补给支援：减轻饥饿的数值（0.025 = 2.5 点）。</summary>
            public ConfigEntry<float> SupplyHungerReduce { get; private set; }

            /// <summary>补给支援：恢复体力的数值（0.1 = 10 点）。</summary>
            public ConfigEntry<float> SupplyStamina { get; private set; }

            /// <summary>安心支援：饥饿减少的数值（0.05 = 5 点）。</summary>
            public ConfigEntry<float> SafetyHungerReduce { get; private set; }
            /// <summary>安心支援：损伤减少的数值（0.05 = 5 点）。</summary>
            public ConfigEntry<float> SafetyInjuryReduce { get; private set; }

            /// <summary>安心支援：恢复体力（0.15 = 15 点）。</summary>
            public ConfigEntry<float> SafetyStamina { get; private set; }

            // -------- 压力支援 --------

            /// <summary>压力支援：作用范围半径（米）。</summary>
            public ConfigEntry<float> StressRadius { get; private set; }
            /// <summary>压力支援：施加间隔（秒）。</summary>
            public ConfigEntry<float> StressIntervalSeconds { get; private set; }
            /// <summary>压力支援：饥饿满足后才生效的阈值。</summary>
            public ConfigEntry<float> StressHungerThreshold { get; private set; }
            /// <summary>压力支援：生效期间每个间隔增加的损伤（0.05 = 5 点）。</summary>
            public ConfigEntry<float> StressInjury { get; private set; }
            /// <summary>压力支援：生效期间每个间隔增加的中毒（0.025 = 2.5 点）。</summary>
            public ConfigEntry<float> StressPoison { get; private set; }
            /// <summary>压力支援：生效期间每个间隔增加的困倦（0.05 = 5 点）。</summary>
            public ConfigEntry<float> StressDrowsy { get; private set; }
            /// <summary>压力支援：每次结算的困倦上升量。</summary>
            public ConfigEntry<float> StressDrowsyPerTick { get; private set; }
            /// <summary>压力支援：排除的物品池（物品预制体名，逗号分隔）。</summary>
            public ConfigEntry<string> StressBlacklist { get; private set; }
        }
    }
}
