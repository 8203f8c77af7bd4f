/*
 * Holds the challenger role's tunable settings as BepInEx config entries and fills them all in one
 * pass through Initialize. Each property has a private setter and stays null until Initialize
 * stores the result of ModConfig.BindL in it, so Initialize must run before anything reads an
 * entry's Value. Every call passes the same section name, so all challenger keys sit under one
 * heading. Float amounts use a scale where 1.0 stands for 100 points. The entries cover role
 * assignment (enable, head counts, weight) and three traits whose names prefix the keys: 极限, 顶级玩家
 * and 不屑.
 */
using BepInEx.Configuration;

namespace RollOfTheScout
{
    /// <summary>
    /// 「挑战者」职业配置：极限 + 不屑 + 顶级玩家。
    /// 本类只声明自己的键（分组「挑战者」）。
    /// </summary>
    public static partial class ModConfig
    {
        /// <summary>职业「挑战者」专属配置。</summary>
        public class ChallengerConfig
        {
            /// <summary>是否启用「挑战者」职业。</summary>
            public ConfigEntry<bool> Enabled { get; private set; }

            /// <summary>随机分配时，挑战者最多可获得的人数限制。0 表示不限制。</summary>
            public ConfigEntry<int> MaxPlayers { get; private set; }

            /// <summary>随机分配时，挑战者的最少人数（保底）。</summary>
            public ConfigEntry<int> MinPlayers { get; private set; }

            /// <summary>随机分配时，挑战者的抽取权重。</summary>
            public ConfigEntry<int> Weight { get; private set; }

            // ---------------- 极限：初始负面状态 ----------------
            /// <summary>【极限】开局自动获得的诅咒量（0.60 = 60 点）。</summary>
            public ConfigEntry<float> InitCurseAmount { get; private set; }

            /// <summary>【极限】开局自动获得的石化量（0.70 = 70 点）。</summary>
            public ConfigEntry<float> InitPetrifyAmount { get; private set; }

            // ---------------- 极限：复活后固定恢复诅咒 / 石化 ----------------
            /// <summary>【极限】死亡后复活时，诅咒被固定恢复为该值（默认 0.60 = 60 点）。
            /// 原版复活会额外增加 5 点诅咒，由主机在复活后把诅咒对齐到该固定值（差值下发）。
            /// 设为 0 则复活时诅咒归零。</summary>
            public ConfigEntry<float> ReviveCurseFixed { get; private set; }

            /// <summary>【极限】死亡后复活时，石化被固定恢复为该值（默认 0.70 = 70 点）。
            /// 原版复活会把石化减掉 75 点，由主机在复活后反复校正到位（绝对赋值、幂等）。
            /// 设为 0 则复活时不再恢复石化。</summary>
            public ConfigEntry<float> RevivePetrifyFixed { get; private set; }

            // ---------------- 顶级玩家：开局自带黄金抓钩与滑翔翼 ----------------
            /// <summary>【顶级玩家】开局自带的「黄金抓钩」数量（预制体 RescueHook_Infinite，即抓钩模式的无限金色救援爪）。
            /// 默认 1。设为 0 不发放。</summary>
            public ConfigEntry<int> GoldenHookCount { get; private set; }

            /// <summary>【顶级玩家】开局自带的「滑翔翼」数量（预制体 Glider）。
            /// 默认 1。设为 0 不发放。</summary>
            public ConfigEntry<int> GliderCount { get; private set; }

            /// <summary>【顶级玩家】挑战者是否免疫「潘多拉之子」的职业效果：
            /// 站在潘多拉作用范围内时不会被施加潘多拉魔盒。
            /// 只覆盖魔盒一项，不免疫亡灵光环损伤 / 全场欢呼强制跟跳。默认 true。</summary>
            public ConfigEntry<bool> TopPlayerPandoraImmune { get; private set; }

            // ---------------- 不屑：抓钩钩到玩家时受伤 ----------------
            /// <summary>【不屑】用抓钩（黄金抓钩 / 救援抓钩）钩到玩家时，立刻为自己增加的损伤（0.50 = 50 点）。
            /// 设为 0 关闭。</summary>
            public ConfigEntry<float> DisdainInjury { get; private set; }

            /// <summary>【不屑】挑战者拾取「潘多拉魔盒」（预制体 PandorasBox）时物品直接消失、不进背包。
            /// 默认 true。设为 false 关闭（此时可正常拾取魔盒）。</summary>
            public ConfigEntry<bool> DisdainBoxDisappear { get; private set; }

            /// <summary>初始化挑战者配置。</summary>
            public void Initialize(ConfigFile config)
            {
                // Enabled is bound first, but no later binding depends on its value, so turning
                // the role off still registers and keeps every trait setting below.
                Enabled = ModConfig.BindL(config, "挑战者", "启用职业", true,
                    "是否启用「挑战者」职业。");
                // A MaxPlayers of 0 removes the cap. With the defaults of 1 and MinPlayers 0, a
                // round can have no challenger or exactly one.
                MaxPlayers = ModConfig.BindL(config, "挑战者", "最大人数", 1,
                    "本局最多分配多少名挑战者。0 = 不限制。默认 1。");
                MinPlayers = ModConfig.BindL(config, "挑战者", "最小人数", 0,
                    "本局至少分配多少名挑战者（用于随机分配时优先补齐）。默认 0。");
                // The weight is a relative draw chance against other roles, not a percentage. The
                // mage and master chef configs here also default to 10, so those roles start
                // equally likely.
                Weight = ModConfig.BindL(config, "挑战者", "抽取权重", 10,
                    "随机分配时「挑战者」被抽中的权重。默认 10。");

                // -------- 极限 --------
                InitCurseAmount = ModConfig.BindL(config, "挑战者", "极限-初始诅咒", 0.60f,
                    "【极限】开局自动获得的诅咒（0.60 = 60 点）。默认 0.60。设为 0 关闭。");
                // Both start amounts use the points scale, so 0.70 gives 70 petrify points. A
                // value of 0 skips that status at round start.
                InitPetrifyAmount = ModConfig.BindL(config, "挑战者", "极限-初始石化", 0.70f,
                    "【极限】开局自动获得的石化（0.70 = 70 点）。默认 0.70。设为 0 关闭。");
                // This is a target value rather than an amount to add. Per the description, if
                // revival leaves curse at 0.65 (0.60 plus the vanilla 5 points), the host sends a
                // change of −0.05 so the player lands on 0.60.
                ReviveCurseFixed = ModConfig.BindL(config, "挑战者", "极限-复活诅咒", 0.60f,
                    "【极限】死亡后复活时，诅咒被固定恢复为该值（0.60 = 60 点）。默认 0.60。\n" +
                    "原版复活会额外 +5 点诅咒，本项由主机在复活后把诅咒对齐到该固定值（差值下发）。\n" +
                    "设为 0 则复活时诅咒归零。");
                // Petrify is written as an absolute value rather than a delta, so repeating the
                // correction does no harm. Each pass sets 0.70 again, whatever revival's −75
                // points left behind.
                RevivePetrifyFixed = ModConfig.BindL(config, "挑战者", "极限-复活石化", 0.70f,
                    "【极限】死亡后复活时，石化被固定恢复为该值（0.70 = 70 点）。默认 0.70。\n" +
                    "原版复活会把石化减掉 75 点，本项由主机在复活后反复校正到位（绝对赋值、幂等）。\n" +
                    "设为 0 则复活时不再恢复石化。");

                // -------- 顶级玩家 --------
                GoldenHookCount = ModConfig.BindL(config, "挑战者", "顶级玩家-黄金抓钩", 1,
                    "【顶级玩家】开局自带的黄金抓钩数量（预制体 RescueHook_Infinite，即抓钩模式的无限金色救援爪）。\n" +
                    "默认 1。设为 0 不发放。");
                // Like GoldenHookCount, this is an item count granted at round start, and 0 grants
                // none. The two items are counted separately, so either can be turned off alone.
                GliderCount = ModConfig.BindL(config, "挑战者", "顶级玩家-滑翔翼", 1,
                    "【顶级玩家】开局自带的滑翔翼数量（预制体 Glider）。默认 1。设为 0 不发放。");
                // The immunity covers only the Pandora box being applied while the player stands
                // in range. The other effects named in the description still reach the challenger
                // even when this is true.
                TopPlayerPandoraImmune = ModConfig.BindL(config, "挑战者", "顶级玩家-免疫潘多拉", true,
                    "【顶级玩家】挑战者是否免疫潘多拉之子的职业效果：站在潘多拉作用范围内时不会被施加潘多拉魔盒。\n" +
                    "默认 true（参考圣人·超然物外，但只覆盖潘多拉一项，不免疫亡灵光环损伤 / 全场欢呼强制跟跳）。");

                // -------- 不屑 --------
                DisdainInjury = ModConfig.BindL(config, "挑战者", "不屑-损伤", 0.50f,
                    "【不屑】用抓钩（黄金抓钩 / 救援抓钩）钩到玩家时，立刻为自己增加的损伤（0.50 = 50 点）。\n" +
                    "设为 0 关闭。");
                // This and DisdainInjury are independent switches. With this set to false the box
                // can be picked up normally, while the hook injury of 0.50 (50 points) still
                // applies unless that entry is set to 0.
                DisdainBoxDisappear = ModConfig.BindL(config, "挑战者", "不屑-魔盒消失", true,
                    "【不屑】挑战者拾取「潘多拉魔盒」（预制体 PandorasBox）时，物品直接消失、不进背包。\n" +
                    "默认 true。设为 false 关闭（此时可正常拾取魔盒）。");
            }
        }
    }
}
