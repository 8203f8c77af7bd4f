/*
 * Turns Chinese configuration labels into English when the player is not using Chinese, and
 * otherwise returns them unchanged. DetectLanguage sets the shared UseEnglish flag once, from the
 * game's current language or, failing that, from the operating system language. Section, Key and
 * Desc read that flag and look up two static tables: Sections, keyed by section name, and Entries,
 * keyed by a composite "section|key" string that Index builds. UseEnglish starts out false, so any
 * lookup made before DetectLanguage runs returns the Chinese text. Every table miss also returns
 * the Chinese input, so a missing translation shows Chinese instead of failing.
 */
using System.Collections.Generic;
using UnityEngine;

using Zorro.Core;

namespace RollOfTheScout
{
    /// <summary>
    /// Static class with no instances. Its only mutable state is UseEnglish, so the most recent
    /// DetectLanguage result applies to every later lookup in the process, whichever caller makes
    /// it.
    /// </summary>
    internal static class ConfigLocalization
    {
        /// <summary>
        /// Only DetectLanguage can change this, because the setter is private. The backing field
        /// starts at false, which means Chinese output until DetectLanguage runs. Calling
        /// DetectLanguage again after the language changes recomputes the flag, but this class does
        /// not refresh text that was already fetched through Section, Key or Desc.
        /// </summary>
        internal static bool UseEnglish { get; private set; }

        /// <summary>
        /// Decides between Chinese and English in three cases. If the game is set to either
        /// Chinese, the result is Chinese. If the game is set to English, the operating system
        /// language decides. For any other game language the result is English. Examples: game in
        /// Japanese on a Chinese OS gives UseEnglish true; game in English on a ChineseSimplified
        /// OS gives UseEnglish false; game in English on an English OS gives UseEnglish true.
        /// </summary>
        internal static void DetectLanguage()
        {
            // Every path assigns this local: each branch inside the try sets it, and so does the
            // catch. That is why the final assignment compiles without an initial value.
            bool chinese;
            // Any exception thrown while reading or comparing the game language ends up in the
            // catch below. The decision then rests on the operating system language alone.
            try
            {
                // Read once into a local so that every comparison below sees the same value.
                LocalizedText.Language current = LocalizedText.CURRENT_LANGUAGE;
                // Simplified and Traditional Chinese both count as Chinese, and both get the same
                // untranslated labels, since the tables hold only one set of Chinese strings. When
                // the game is set to English, that setting is not taken at face value and the
                // system language decides, so a player on a Chinese OS with the game set to
                // English still sees Chinese labels. Any other game language, such as French,
                // gives English labels whatever the OS reports.
                if (current == LocalizedText.Language.SimplifiedChinese
                    || current == LocalizedText.Language.TraditionalChinese)
                    chinese = true;
                else if (current == LocalizedText.Language.English)
                    chinese = IsSystemChinese();
                else
                    chinese = false;
            }
            catch
            {
                // This is a bare catch, so every exception type lands here, not only a specific
                // one. After a failed read, Chinese labels appear only on a Chinese OS, and
                // English appears everywhere else.
                chinese = IsSystemChinese();
            }
            // The flag is the inverse of chinese because the tables translate only into English.
            // True makes Section, Key and Desc substitute English strings where an entry exists.
            UseEnglish = !chinese;
        }

        /// <summary>
        /// Consults only the system language that Unity reports. It is reached from two places in
        /// DetectLanguage: when the game is set to English, and when reading the game language
        /// throws.
        /// </summary>
        private static bool IsSystemChinese()
        {
            SystemLanguage sl = Application.systemLanguage;
            // Both Chinese variants return true. Every other SystemLanguage value, Unknown
            // included, returns false and so leads to English labels.
            return sl == SystemLanguage.ChineseSimplified
                || sl == SystemLanguage.ChineseTraditional;
        }

        // 小节显示名 / 键显示名 / 键值描述:英文开着就换,否则返回原字符串
        internal static string Section(string zhSection)
        {
            // The && short-circuits: with UseEnglish false the dictionary is never consulted, so
            // even a null section passes straight through and comes back as null. With UseEnglish
            // true, a null argument reaches TryGetValue, which throws ArgumentNullException.
            // Example: in English mode Section("医生") returns "Doctor", while a section string with
            // no entry misses and is returned as given.
            if (UseEnglish && Sections.TryGetValue(zhSection, out string en))
                return en;
            // Returned both in Chinese mode and on a table miss, so callers get back exactly the
            // string they passed in.
            return zhSection;
        }

        /// <summary>
        /// Returns the English key name, which is the first element of the Entries tuple. The
        /// section is needed as well as the key because neither name is unique alone. Chinese keys
        /// such as 启用职业 repeat in every class section, and English names such as enabled,
        /// maxPlayers, minPlayers and weight repeat across many sections. Only the combined pair
        /// identifies one entry.
        /// </summary>
        internal static string Key(string zhSection, string zhKey)
        {
            // Index builds the composite key. String concatenation turns a null part into an empty
            // string, so a null section or key never makes TryGetValue throw here; it simply
            // misses. Example: Key("先驱", "最大人数") looks up "先驱|最大人数" and returns
            // "explorerMaxPlayers".
            if (UseEnglish && Entries.TryGetValue(Index(zhSection, zhKey), out (string, string) e))
                return e.Item1;
            // On a miss the Chinese key comes back even in English mode. A pair without an entry
            // therefore shows a Chinese name among English ones instead of raising an error.
            return zhKey;
        }

        /// <summary>
        /// Uses the same lookup as Key but returns the description, the second tuple element. The
        /// Chinese description passed in is only the fallback and is never compared with the table.
        /// As long as the section and key match an entry, English mode returns the table's English
        /// text, whatever Chinese description the caller supplied.
        /// </summary>
        internal static string Desc(string zhSection, string zhKey, string zhDescription)
        {
            // The lookup is repeated here rather than shared with Key, so a caller asking for both
            // the name and the description does two dictionary lookups. Both use the same
            // composite string, so they agree on whether an entry exists, provided UseEnglish does
            // not change between the two calls.
            if (UseEnglish && Entries.TryGetValue(Index(zhSection, zhKey), out (string, string) e))
                return e.Item2;
            // Example: in English mode, Desc("通用", "夜晚抵消寒冷-间隔", zh) returns the English sentence
            // about the interval between hot grants. In Chinese mode, or for a pair that is not in
            // Entries, zh itself is returned.
            return zhDescription;
        }

        /// <summary>
        /// Defines the composite key format shared by Key, Desc and every entry in Entries: the
        /// section name, a vertical bar, then the Chinese key name. Table keys must be written in
        /// exactly this form, with no spaces around the bar, or they never match what Index
        /// produces.
        /// </summary>
        private static string Index(string zhSection, string zhKey)
        {
            // The bar is not escaped, so names that contain one can collide. Section "a|b" with
            // key "c" and section "a" with key "b|c" both produce "a|b|c" and would share one
            // entry. A name containing a bar would therefore make lookups ambiguous.
            return zhSection + "|" + zhKey;
        }

        /// <summary>
        /// Maps section display names, keyed by the exact Chinese section string that callers pass
        /// to Section. Both tables are static readonly and filled by collection initializers, which
        /// call Add for each pair. A duplicated key would throw during static initialization, and
        /// that exception would then surface on first use of any member of the class. A new class
        /// therefore needs exactly one line here plus its section-prefixed lines in Entries, and
        /// its section string must match the prefix used there, because no code cross-checks the
        /// two tables. The readonly modifier fixes only the reference; nothing in this class
        /// modifies the contents after initialization.
        /// </summary>
        private static readonly Dictionary<string, string> Sections = new Dictionary<string, string>
        {
            { "通用", "General" },
            { "先驱", "Explorer" },
            { "领袖", "Leader" },
            { "后勤", "Logistician" },
            { "医生", "Doctor" },
            { "刺客", "Assassin" },
            { "潘多拉", "Pandora" },
            { "死灵法师", "Necromancer" },
            { "M", "M" },
            { "野人", "Savage" },
            { "童军", "Scout" },
            { "旗手", "StandardBearer" },
            { "舞王", "Dancer" },
            { "待皓", "Daihao" },
            { "圣人", "Saint" },
            { "法师", "Mage" },
            { "挑战者", "Challenger" },
            { "特级厨师", "MasterChef" },
            { "炊事员", "Cook" },
            { "和平主义者", "Pacifist" },
            { "仓鼠", "Hamster" },
            { "救火队员", "Firefighter" },
            { "自恋狂", "Narcissist" },
            { "独狼", "LoneWolf" },
            { "炮手", "Gunner" },
            { "乐队成员", "Band" },
            { "残魂", "MilesSoul" },
            { "区", "Qu" },
            { "太空人", "Astronaut" },
            { "榔王", "Langwang" },
            { "程序员", "Programmer" },
        };

        // 「小节|中文键名」→(英文键名, 英文描述)
        private static readonly Dictionary<string, (string, string)> Entries = new Dictionary<string, (string, string)>
        {
            // ===== 通用 =====
            { "通用|启用模组", ("modEnabled", "Master switch. When off, the host no longer assigns classes or applies any class effects.") },
            { "通用|随机分配职业", ("randomAssignClasses", "Whether the host assigns classes randomly. true = weighted random assignment (no class selection screen); false = assign classes in class order.") },
            { "通用|状态轮询间隔", ("statusPollIntervalSeconds", "Interval (seconds) for the host to poll player sync status, used for closed-loop detection of 'Indomitable / Hypermetabolism / Empathy'. Recommended 0.25~1.") },
            { "通用|职业显示-按键", ("classDisplayKey", "Key that shows the current class assignment on the host's screen. Enter a Unity KeyCode name, e.g. Tab, F1, LeftAlt, BackQuote, Mouse2. Note: clients do not have this mod installed, so the panel can only display on the host (host player)'s own screen.") },
            { "通用|职业显示-模式", ("classDisplayMode", "Display mode of the class assignment panel. HoldToShow = show while the key is held and hide immediately on release; PressToShow = show for 5 seconds after a single press, then auto-hide; ToggleOnPress = each press toggles between show and hide.") },
            { "通用|法师效果提示", ("mageEffectHint", "Whether to show, in the host screen's top-left notification area, which effect the Mage triggers each time (eases testing and troubleshooting). Default true. The notification looks like 'Mage: XXX triggered [Enhance]', appears at the top-left and disappears after about 8 seconds. The notification only appears on the host (host player)'s own screen; clients without this mod cannot see it. If clients have the addon mod com.zenredor.RollOfTheScoutClient installed, see 'classDisplayNetworkSync' below.") },
            { "通用|职业显示-网络同步", ("classDisplayNetworkSync", "Whether to broadcast the class assignment and class effect notifications to clients that have the addon mod com.zenredor.RollOfTheScoutClient installed (so they can display them on their own screens). How it works: the host periodically broadcasts a class snapshot via a Photon custom event (code 197), and broadcasts the notification text on each notification. Clients without the addon mod are completely unaffected (they ignore what they receive), so clients still work with zero installation. Default true. Set to false to fully disable this broadcast (clients will then see no class display).") },
            { "通用|头顶职业前缀", ("overheadClassPrefix", "Whether to rewrite the overhead player name as '[Class] Nickname', e.g. Alice -> [Explorer] Alice. '[Class]' is colored with that player's skin color when entering the game; the nickname keeps its vanilla color. Warning: the overhead name is per-client local UI, so this switch only affects the names seen on the local screen: host: shows the class from this game's ledger; clients with this mod or the addon mod: show the class broadcast by the host (see 'classDisplayNetworkSync'); clients with no mods installed: see no prefix (still show the vanilla nickname). Default true.") },
            { "通用|转职-启用", ("reclassEnabled", "Master switch for the reclass mechanic. true = players can change class after consuming the 'reclassTriggerItem' below; false = fully disabled. A reclass randomly reassigns a class by weight among other classes that are not yet full; the max number of successful reclasses per player per game is set by 'reclassCount' below; if no class is available (all other classes are full), the attempt has no effect and does not consume a count.") },
            { "通用|转职-触发物品", ("reclassTriggerItem", "Which item triggers a reclass when consumed (enter the item prefab name). Default Mushroom Glow = the weird mushroom. If wrong or empty, the reclass mechanic will not trigger.") },
            { "通用|转职-次数", ("reclassCount", "Max number of successful reclasses per player per game (default 1). Each successful reclass consumes 1; no count is consumed when no class is available. Setting to 0 equals disabling reclass. Resets at the start of each game.") },
            { "通用|夜晚抵消寒冷", ("nightColdNegate", "Whether to offset the night cold on 'tier 5 and above difficulty' (night adds +2.5 cold every 5 seconds). How it works: this night cold is resolved by vanilla on each player's own client and the host cannot disable it directly, so instead the host periodically adds 'hot' to all living players - in vanilla, hot and cold cancel each other. Only takes effect during 'night + tier >= 5 (or cold night enabled in a custom game) + fewer than 3 checkpoints passed', matching vanilla conditions. Default true (enabled). Set to false to restore vanilla night cold.") },
            { "通用|夜晚抵消寒冷-间隔", ("nightColdNegateIntervalSeconds", "How many seconds between each 'hot' grant (seconds). Default 5, matching the vanilla night cold accumulation pace. Set to 0 or a negative value to disable this effect.") },
            { "通用|夜晚抵消寒冷-量", ("nightColdNegateAmount", "Amount of 'hot' granted each time (0.025 = 2.5 points). Default 0.025: during full night vanilla adds exactly +2.5 cold every 5 seconds (0.005/second), so this default fully offsets it. If affected by other cold sources at the same time, increase as needed.") },

            // ===== 先驱 =====
            { "先驱|启用职业", ("explorerEnabled", "Whether to enable the Explorer class.") },
            { "先驱|最大人数", ("explorerMaxPlayers", "Max players the Explorer can be assigned to. Set to 0 for no limit.") },
            { "先驱|最小人数", ("explorerMinPlayers", "Min players the Explorer is assigned to. When player count is insufficient, this class is filled first.") },
            { "先驱|抽取权重", ("explorerWeight", "Weight for the Explorer being picked during random assignment.") },

            { "先驱|背包物品数", ("trailblazeBackpackItemCount", "Trailblaze: how many items are loaded into the backpack equipped directly on that player each time a new level starts (backpack capacity 4). Items are drawn independently and randomly by weight from the item pool below; duplicates are allowed.") },
            { "先驱|物品权重-绳索", ("itemWeightRope", "Item pool weight: Rope RopeSpool.") },
            { "先驱|物品权重-岩钉", ("itemWeightClimbingSpike", "Item pool weight: Climbing Spike ClimbingSpike.") },
            { "先驱|物品权重-童军饼干", ("itemWeightScoutCookies", "Item pool weight: Scout Cookies ScoutCookies.") },
            { "先驱|物品权重-锁链发射器", ("itemWeightChainShooter", "Item pool weight: Chain Shooter ChainShooter.") },
            { "先驱|物品权重-救援抓钩", ("itemWeightRescueHook", "Item pool weight: Rescue Hook RescueHook.") },
            { "先驱|物品权重-反重力炮", ("itemWeightAntiZooka", "Item pool weight: Anti-Zooka AntiZooka.") },

            { "先驱|高代谢-饥饿间隔", ("hypermetabolismHungerIntervalSeconds", "Hypermetabolism: how many seconds between each hunger injection to the Explorer (seconds). Default 20. The injection applies directly and clears the vanilla hunger accumulator, so it overrides/replaces the game's default natural hunger growth.") },
            { "先驱|高代谢-每次饥饿", ("hypermetabolismHungerAmount", "Hypermetabolism: hunger amount per injection. 0.025 = 2.5 points displayed (engine's minimum effective step).") },
            { "先驱|高代谢-加速间隔", ("hypermetabolismSprintIntervalSeconds", "Hypermetabolism: how many seconds between each sprint boost granted to the Explorer (seconds). Default 40. The boost is implemented by having the Explorer 'drink' an energy drink; the duration is determined by the in-game energy drink itself (about 10 seconds), and cannot be overridden when only the host has it installed (see technical doc §8.9); the actual value is printed to the log.") },
            { "先驱|高代谢-加速后清除困倦", ("hypermetabolismClearDrowsyAfterSprint", "Hypermetabolism: drowsy value cleared from the Explorer when the sprint boost ends (0.25 = 25 points). This cancels the drowsy effect that drinking an energy drink attaches when the boost ends. Set to 0 to disable.") },

            // ===== 领袖 =====
            { "领袖|启用职业", ("leaderEnabled", "Whether to enable the Leader class.") },
            { "领袖|最大人数", ("leaderMaxPlayers", "Max players the Leader can be assigned to. Set to 0 for no limit.") },
            { "领袖|最小人数", ("leaderMinPlayers", "Min players the Leader is assigned to. When player count is insufficient, this class is filled first. Default 0 (not forced).") },
            { "领袖|抽取权重", ("leaderWeight", "Weight for the Leader being picked during random assignment.") },

            { "领袖|号召-触发间隔", ("callIntervalSeconds", "Leader Call: auto-trigger interval (seconds), default 180 = 3 minutes. Each trigger grants extra stamina and restores hunger and injury to everyone within radius (including the Leader).") },
            { "领袖|号召-作用半径", ("callRadius", "Leader Call: radius (meters).") },
            { "领袖|号召-额外体力", ("callExtraStamina", "Leader Call: extra stamina (0.25 = 25).") },
            { "领袖|号召-恢复饥饿", ("callRestoreHunger", "Leader Call: hunger restored (0.1 = 10 points).") },
            { "领袖|号召-恢复损伤", ("callRestoreInjury", "Leader Call: injury restored to everyone within radius (including the Leader) each trigger (0.05 = 5 points). Set to 0 to disable.") },
            { "领袖|号召-困倦间隔", ("callDrowsyIntervalSeconds", "Leader Call - Awaken: separately timed drowsy-clearing interval (seconds), default 60 = 1 minute. Independent of 'callIntervalSeconds' above (stamina/hunger/injury every 3 minutes, drowsy every 1 minute).") },
            { "领袖|号召-困倦半径", ("callDrowsyRadius", "Leader Call - Awaken: radius (meters), default 20.") },
            { "领袖|号召-清除困倦", ("callClearDrowsy", "Leader Call - Awaken: drowsy cleared each time for everyone within radius (including the Leader) (0.30 = 30 points).") },
            { "领袖|宿命-初始诅咒", ("fateInitialCurse", "Fate: initial curse at the start (0.20 = 20 points).") },
            { "领袖|宿命-初始石化", ("fateInitialPetrify", "Fate: initial petrify at the start (0.20 = 20 points).") },
            { "领袖|宿命-初始额外体力", ("fateInitialExtraStamina", "Fate: initial extra stamina at the start (0.30 = 30 points).") },
            { "领袖|圣洁-每死亡者诅咒", ("holyCursePerDeath", "Holy: curse added to the Leader per 1 death when using the ancient statue (0.05 = 5 points).") },
            { "领袖|圣洁-每死亡者石化", ("holyPetrifyPerDeath", "Holy: petrify added to the Leader per 1 death when using the ancient statue (0.10 = 10 points).") },
            { "领袖|圣洁-每存活者消除诅咒", ("holyClearCursePerSurvivor", "Holy: curse cleared from the Leader per 1 survivor when using the ancient statue (0.025 = 2.5 points). Whether the survivor count includes the Leader is set by 'holySurvivorCountIncludesLeader' below. Note: the game status minimum step is 0.025 (STATUS_INCREMENT); values below it have no effect, so 0.025 (= 2.5 points displayed) is the smallest effective change the engine allows.") },
            { "领袖|圣洁-存活计数含领袖", ("holySurvivorCountIncludesLeader", "Holy: when computing 'Leader clears curse per 1 survivor', whether the survivor count includes the Leader. false (default) = excludes the Leader; true = includes the Leader (i.e. the Leader clears one extra share while alive).") },
            { "领袖|士气-诅咒", ("moraleCurse", "Morale: curse applied to each living player when the Leader dies (0.10 = 10 points); removed in equal amount when the Leader revives.") },
            { "领袖|士气-额外体力", ("moraleExtraStamina", "Morale: extra stamina applied to each living player when the Leader dies (0.30 = 30 points).") },
            { "领袖|士气-石化", ("moralePetrify", "Morale: petrify applied to each living player when the Leader dies (0.10 = 10 points); removed in equal amount when the Leader revives. Additionally, when the Leader dies, living players also get a sprint boost lasting about 10 seconds (energy drink effect).") },
            { "领袖|神启-额外神秘物品", ("revelationExtraMysticalItem", "Revelation: number of extra mystical items granted to the Leader when using the ancient statue while everyone is alive. They are placed directly into the Leader's 3 empty item slots first; if all 3 slots are full they are spawned near the campfire and pinned (they will not roll away). Set to 0 to disable.") },
            { "领袖|神启-物品池", ("revelationItemPool", "Revelation: whitelist item pool for the extra mystical items (comma-separated prefab names; drawn uniformly at random from the list). By default it contains only genuine mystical items; leaving it empty falls back to 'filter by the vanilla Mystical tag', which also counts unimplemented items (e.g. ClimbingChalk); leaving it empty is not recommended.") },
            { "领袖|复活继承-石化上限", ("reviveInheritPetrifyMax", "After revival the Leader inherits the petrify value at the moment of death, but inherits at most up to this value (0~100). Example: petrify 100 at death -> petrify = 90 after revival; petrify 20 at death -> petrify = 20 after revival. This cap prevents 'die at full petrify -> revived at full petrify -> infinite death loop'.") },

            // ===== 后勤 =====
            { "后勤|启用职业", ("logisticianEnabled", "Whether to enable the Logistician class.") },
            { "后勤|最大人数", ("logisticianMaxPlayers", "Max players the Logistician can be assigned to. Set to 0 for no limit.") },
            { "后勤|最小人数", ("logisticianMinPlayers", "Min players the Logistician is assigned to. When player count is insufficient, this class is filled first.") },
            { "后勤|抽取权重", ("logisticianWeight", "Weight for the Logistician being picked during random assignment.") },

            { "后勤|空投-触发间隔", ("airdropIntervalSeconds", "Emergency Airdrop: auto-trigger interval (seconds), default 90 = 1.5 minutes.") },
            { "后勤|空投-每次数量", ("airdropItemCount", "Emergency Airdrop: number of items granted each time.") },
            { "后勤|空投-物品池", ("airdropItemPool", "Emergency Airdrop: list of prefab names of droppable items (comma-separated). Empty means use all non-disabled items. Keep names containing spaces as-is (e.g. Energy Drink).") },
            { "后勤|空投-物品黑名单", ("airdropItemBlacklist", "Emergency Airdrop: item blacklist (comma-separated), takes priority over the item pool. By default it excludes 5 Scout charms: Scout's Grit/Enterprise/Hospitality/Ambition/Glory.") },
            { "后勤|备战充分-初始背包数", ("fullyPreparedInitialBackpackCount", "Fully Prepared: number of backpack-type items granted directly at the start of the game. Each item picks between 'Backpack' and 'Jetpack' using the two weights below.") },
            { "后勤|备战充分-背包权重", ("fullyPreparedBackpackWeight", "Fully Prepared: weight for granted items being 'Backpack'.") },
            { "后勤|备战充分-喷气背包权重", ("fullyPreparedJetpackWeight", "Fully Prepared: weight for granted items being 'Jetpack'. Both this and 'fullyPreparedBackpackWeight' default to 5, i.e. 50% chance each.") },
            { "后勤|积损-初始诅咒", ("accumulatedLossInitialCurse", "Accumulated Loss: initial curse at the start (0.10 = 10 points).") },
            { "后勤|积损-初始石化", ("accumulatedLossInitialPetrify", "Accumulated Loss: initial petrify at the start (0.70 = 70 points).") },
            { "后勤|复活继承-石化值", ("reviveInheritPetrifyValue", "The Logistician no longer inherits the petrify value at the moment of death; instead, on each revival petrify is 'set' to this fixed value (0~100). Example: petrify 100 at death -> petrify = 70 after revival (instead of 25 + 70 = 95, which would cause an immediate second petrify death).") },

            // ===== 医生 =====
            { "医生|启用职业", ("doctorEnabled", "Whether to enable the Doctor class.") },
            { "医生|最大人数", ("doctorMaxPlayers", "Max players the Doctor can be assigned to. Set to 0 for no limit.") },
            { "医生|最小人数", ("doctorMinPlayers", "Min players the Doctor is assigned to. When player count is insufficient, this class is filled first.") },
            { "医生|抽取权重", ("doctorWeight", "Weight for the Doctor being picked during random assignment.") },

            { "医生|背包物品数", ("portableMedkitBackpackItemCount", "Portable Medkit: how many items are loaded into the backpack equipped directly on that player each time a new level starts (backpack capacity 4). Items are drawn independently and randomly by weight from the item pool below; duplicates are allowed.") },
            { "医生|物品权重-绷带", ("itemWeightBandages", "Item pool weight: Bandages.") },
            { "医生|物品权重-药用根茎", ("itemWeightMedicinalRoot", "Item pool weight: Medicinal Root MedicinalRoot.") },
            { "医生|物品权重-医疗箱", ("itemWeightFirstAidKit", "Item pool weight: First Aid Kit FirstAidKit.") },
            { "医生|物品权重-万灵药", ("itemWeightCureAll", "Item pool weight: Cure-All.") },
            { "医生|物品权重-灵药菇", ("itemWeightHealingPuffShroom", "Item pool weight: Healing Puff Shroom HealingPuffShroom.") },

            { "医生|毒理学-触发间隔", ("toxicologyIntervalSeconds", "Toxicology (formerly 'Toxic Familiarity'): trigger interval (seconds).") },
            { "医生|毒理学-作用半径", ("toxicologyRadius", "Toxicology (formerly 'Toxic Familiarity'): radius (meters).") },
            { "医生|毒理学-队友削减量", ("toxicologyTeammateReduction", "Toxicology (formerly 'Toxic Familiarity'): poison/spores reduced on teammates (0.025 = 2.5 points).") },
            { "医生|毒理学-自身倍率", ("toxicologySelfMultiplier", "Toxicology (formerly 'Toxic Familiarity'): reduction multiplier for self (1 = same as teammates).") },
            { "医生|护理学-触发间隔", ("nursingIntervalSeconds", "Nursing: how many seconds between healing injury for all players within radius (seconds), default 8.") },
            { "医生|护理学-作用半径", ("nursingRadius", "Nursing: radius (meters), default 5.") },
            { "医生|护理学-队友削减量", ("nursingTeammateReduction", "Nursing: injury reduced (healed) on teammates within radius (0.025 = 2.5 points).") },
            { "医生|护理学-自身倍率", ("nursingSelfMultiplier", "Nursing: reduction (healing) multiplier for the Doctor themself (1 = same as teammates).") },
            { "医生|共情-自身损伤", ("empathySelfInjury", "Empathy: injury the Doctor takes when a teammate truly dies (0.10 = 10 points). Note: only 'death' triggers it; a teammate being downed and awaiting rescue does not trigger it.") },
            { "医生|共情-冷却", ("empathyCooldown", "Empathy: cooldown time (seconds) after the Doctor takes one empathy injury. During the cooldown, even if another teammate dies, the Doctor will not take empathy injury again; this prevents 'multiple deaths at once -> Doctor repeatedly loses injury and dies'. Set to 0 to disable the cooldown.") },

            // ===== 刺客 =====
            { "刺客|启用职业", ("enabled", "Whether the Assassin class is enabled. Default true.") },
            { "刺客|最大人数", ("maxPlayers", "Maximum number of players the Assassin can be assigned to. Set to 0 for no limit.") },
            { "刺客|最小人数", ("minPlayers", "Minimum number of players the Assassin must be assigned to. If too few, this class is filled first.") },
            { "刺客|抽取权重", ("weight", "Weight of the Assassin when randomly assigning classes. Default 5.") },
            { "刺客|刺杀-初始匕首数", ("assassinationInitialDaggerCount", "Assassination: number of RitualDagger placed directly into the player's 3 item slots at the start (default 1).") },
            { "刺客|刺杀-初始吹箭筒数", ("assassinationInitialDartCount", "Assassination: number of HealingDart Variant placed directly into the player's 3 item slots at the start (default 1).") },
            { "刺客|刺杀-拾取变匕首概率", ("assassinationPickupToDaggerChance", "Assassination: chance that any item the Assassin picks up from the world is replaced with RitualDagger / HealingDart Variant (0.10 = 10%). On a hit, one of the two weights (assassinationToDaggerWeight / assassinationToDartWeight) is picked at random as the replacement target. Set to 0 to disable (picked items stay unchanged). Host-only install is enough; clients need zero install.") },
            { "刺客|刺杀-变匕首权重", ("assassinationToDaggerWeight", "Assassination: weight of becoming RitualDagger after the pickup-replacement chance hits. Default 1.") },
            { "刺客|刺杀-变吹箭筒权重", ("assassinationToDartWeight", "Assassination: weight of becoming HealingDart Variant after the pickup-replacement chance hits. Default 1. When the sum of the two weights is 0, nothing is replaced (the original item is kept).") },
            { "刺客|刺杀-拾取变匕首黑名单", ("assassinationPickupToDaggerBlacklist", "Assassination: blacklist of items (prefab names, comma-separated) that never become RitualDagger / HealingDart Variant when picked up. Default exclusions: HealingDart Variant, Flare, Amulet_Healing, Amulet_SuperJump, Amulet_Clone, Amulet_InfiniteStamina, ScoutsHonor, Mushroom Glow, RitualDagger (to keep the RitualDagger granted by this new class from being replaced again). Names containing spaces must be kept as-is (e.g. HealingDart Variant). Leave empty for no blacklist.") },

            // ===== 潘多拉 =====
            { "潘多拉|启用职业", ("enabled", "Whether the Pandora class is enabled.") },
            { "潘多拉|最大人数", ("maxPlayers", "Maximum number of players Pandora can be assigned to. Set to 0 for no limit.") },
            { "潘多拉|最小人数", ("minPlayers", "Minimum number of players Pandora must be assigned to. If too few, this class is filled first.") },
            { "潘多拉|抽取权重", ("weight", "Weight of Pandora when randomly assigning classes.") },
            { "潘多拉|潘多拉-触发间隔", ("pandoraIntervalSeconds", "Pandora: how many seconds between each application of Pandora's Box to other players within radius (seconds), default 5. Implemented the same way as the Explorer's Hypermetabolism speed boost: spawn a Pandora's Box and make the target player \"use\" it.") },
            { "潘多拉|潘多拉-作用半径", ("pandoraRadius", "Pandora: effect radius (meters), default 5. Other players within range are given Pandora's Box (excluding yourself).") },
            { "潘多拉|潘多拉-拾取变魔盒概率", ("pandoraPickupToBoxChance", "Pandora: chance that any item this class picks up from the world becomes Pandora's Box (0.5 = 50%). With the remaining probability (1 − this value) the item simply disappears — i.e. \"disappear chance = 1 − this value\", the two are complementary. For example 0.5 = 50% becomes a box / 50% disappears; 0 = 100% disappears; 1 = 100% becomes a box. Items matching \"pandoraPickupBlacklist\" are unaffected. Host-only install is enough; clients need zero install.") },
            { "潘多拉|潘多拉-拾取黑名单启用", ("pandoraPickupBlacklistEnabled", "Pandora: whether to enable the \"pickup blacklist\". When on (default), items in the blacklist do not change or disappear when picked up by Pandora; when off the blacklist has no effect and every picked-up item goes through the \"become box / disappear\" check.") },
            { "潘多拉|潘多拉-拾取黑名单", ("pandoraPickupBlacklist", "Pandora: blacklist of items (prefab names, comma-separated) that are \"not affected by the Pandora effect\" when picked up. Default exclusions: PandorasBox, Flare, Amulet_Healing, Amulet_SuperJump, Amulet_Clone, Amulet_InfiniteStamina, ScoutsHonor, Mushroom Glow. Names containing spaces must be kept as-is. Leave empty for no blacklist. Only takes effect when \"pandoraPickupBlacklistEnabled\" is true.") },
            { "潘多拉|潘多拉-魔盒含自身", ("pandoraBoxIncludeSelf", "Pandora: whether the \"apply Pandora's Box every N seconds\" above also counts Pandora himself inside the effect range. false (default) = only other players within radius (excluding yourself); true = includes yourself.") },
            { "潘多拉|潘多拉-诅咒间隔", ("pandoraCurseIntervalSeconds", "Pandora: how many seconds between each stack of curse on Pandora himself (seconds), default 30.") },
            { "潘多拉|潘多拉-诅咒量", ("pandoraCurseAmount", "Pandora: amount of curse stacked on yourself each time (0.05 = 5 points). Set to 0 to disable. Note: status uses 0.025 as the minimum quantum, so increments below that value have no effect.") },

            // ===== 死灵法师 =====
            { "死灵法师|启用职业", ("enabled", "Whether the Necromancer class is enabled.") },
            { "死灵法师|最大人数", ("maxPlayers", "Maximum number of players the Necromancer can be assigned to. Set to 0 for no limit.") },
            { "死灵法师|最小人数", ("minPlayers", "Minimum number of players the Necromancer must be assigned to. If too few, this class is filled first.") },
            { "死灵法师|抽取权重", ("weight", "Weight of the Necromancer when randomly assigning classes.") },
            { "死灵法师|骸骨-初始诅咒", ("boneInitialCurse", "Bone: initial curse at the start (0.50 = 50 points).") },
            { "死灵法师|骸骨-每层骸骨之书数", ("boneBookOfBonesPerLevel", "Bone: number of BookOfBones gained each time a new level is entered. Placed into empty slots of the player's 3 item slots first; if the inventory is full it is spawned at the player's feet and can be picked up after landing. Set to 0 to disable.") },
            { "死灵法师|骸骨-魔盒变骸骨之书", ("bonePandoraBoxToBookOfBones", "Bone: whether a PandorasBox picked up by the Necromancer turns directly into BookOfBones. Default true (on).") },
            { "死灵法师|亡灵-每死亡减诅咒", ("undeadCurseDecreasePerDeath", "Undead: curse the Necromancer loses for every 1 player death (0.05 = 5 points).") },
            { "死灵法师|亡灵-每死亡加体力", ("undeadStaminaIncreasePerDeath", "Undead: extra stamina the Necromancer gains for every 1 player death (0.20 = 20 points).") },
            { "死灵法师|亡灵-复活为人类加诅咒", ("undeadCurseIncreasePerHumanRevive", "Undead: curse the Necromancer gains for every 1 player who revives as a human (0.05 = 5 points). Set to 0 to disable.") },
            { "死灵法师|亡灵-复活为骷髅减诅咒", ("undeadCurseDecreasePerSkeletonRevive", "Undead: curse the Necromancer loses for every 1 player who revives as a skeleton (-0.10 = minus 10 points). Set to 0 to disable.") },
            { "死灵法师|亡灵-骷髅体力间隔", ("undeadSkeletonStaminaIntervalSeconds", "Undead: while there is any skeleton player on the field, how many seconds between each extra stamina gain for the Necromancer (seconds). Default 60.") },
            { "死灵法师|亡灵-每骷髅加体力", ("undeadStaminaIncreasePerSkeleton", "Undead: extra stamina the Necromancer gains per skeleton player each time (0.15 = 15 points). Stacks linearly with the number of skeletons on the field.") },
            { "死灵法师|亡灵-骷髅减诅咒间隔", ("undeadSkeletonCurseIntervalSeconds", "Undead: while there is any skeleton player on the field, how many seconds between each curse decrease for the Necromancer (seconds). Default 180 (3 minutes).") },
            { "死灵法师|亡灵-每骷髅减诅咒", ("undeadCurseDecreasePerSkeleton", "Undead: curse the Necromancer loses per skeleton player each time (-0.025 = minus 2.5 points). Stacks linearly with the number of skeletons on the field. Note: status uses 0.025 as the minimum quantum, so increments below that value have no effect.") },
            { "死灵法师|亡灵-光环间隔", ("undeadAuraIntervalSeconds", "Undead: interval (seconds) at which the Necromancer applies the aura effect to players within radius. Default 5. Set to 0 to disable.") },
            { "死灵法师|亡灵-光环半径", ("undeadAuraRadius", "Undead: aura radius (meters), centered on the Necromancer himself (excluding self). Default 15.") },
            { "死灵法师|亡灵-光环人类中毒", ("undeadAuraHumanPoison", "Undead: poison added by each aura tick to human players within radius (0.025 = 2.5 points). Set to 0 to disable.") },
            { "死灵法师|亡灵-光环骷髅体力", ("undeadAuraSkeletonStamina", "Undead: extra stamina added by each aura tick to skeleton players within radius (0.025 = 2.5 points). Set to 0 to disable.") },
            { "死灵法师|亡灵-光环无敌间隔", ("undeadAuraInvincibilityIntervalSeconds", "Undead: how many seconds between applying an invincibility effect (FortifiedMilk) to skeleton players within the aura radius (excluding the Necromancer himself). Default 10. Set to 0 or negative to disable. It counts independently from \"undeadAuraIntervalSeconds\" and is limited by \"undeadAuraRadius\"; human players are unaffected by this entry.") },

            // ===== M =====
            { "M|启用职业", ("enabled", "Whether the M class is enabled.") },
            { "M|最大人数", ("maxPlayers", "Maximum number of players M can be assigned to. Set to 0 for no limit.") },
            { "M|最小人数", ("minPlayers", "Minimum number of players M must be assigned to. If too few, this class is filled first.") },
            { "M|抽取权重", ("weight", "Weight of M when randomly assigning classes.") },
            { "M|享受-倍率", ("enjoyMultiplier", "Enjoy: multiplier for the extra stamina M gains for every 1 point of the following negative statuses (default 1 = equal amount). Covered negative statuses: injury, poison, spores, thorns, burn, frostbite, webbing, arrow, flytrap. For example 1 = taking 5 points of injury grants 5 points of extra stamina; 2 = grants 10 points; set to 0 to disable this effect.") },
            { "M|享受-检测间隔", ("enjoyCheckIntervalSeconds", "Enjoy: how many seconds between each check of your own status (seconds). Default 60. If at the time of the check you have none of the following specific negative statuses, the extra stamina from \"enjoyNoStatusDeduction\" is deducted. Specific negative statuses: injury, poison, spores, thorns, burn, frostbite, webbing, arrow, flytrap. Set to 0 to disable this effect.") },
            { "M|享受-无状态扣除", ("enjoyNoStatusDeduction", "Enjoy: extra stamina deducted when the check above finds \"no specific negative status\" (0.10 = 10 points). Default 10 points. Extra stamina has a lower bound of 0 and will not go negative. Set to 0 to disable this effect.") },
            { "M|耐受-启用", ("toleranceEnabled", "Tolerance: whether the \"Tolerance\" effect is enabled. Default true.") },
            { "M|耐受-间隔", ("toleranceIntervalSeconds", "Tolerance: how many seconds between each reduction of the following specific negative statuses (seconds). Default 10.") },
            { "M|耐受-削减量", ("toleranceReduction", "Tolerance: amount of the specific negative statuses reduced each time (0.05 = 5 points). Default 5 points. Set to 0 to disable. Covers: injury, poison, spores, thorns, burn, frostbite. Note: thorns is a hard exclusion of the vanilla \"status array channel\" and is only actually reduced when M is the host himself (see technical doc §3.9).") },

            // ===== 野人 =====
            { "野人|启用职业", ("enabled", "Whether the Savage class is enabled.") },
            { "野人|最大人数", ("maxPlayers", "Maximum number of players the Savage can be assigned to. Set to 0 for no limit.") },
            { "野人|最小人数", ("minPlayers", "Minimum number of players the Savage must be assigned to. If too few, this class is filled first.") },
            { "野人|抽取权重", ("weight", "Weight of the Savage when randomly assigning classes.") },
            { "野人|自然韧性-触发间隔", ("naturalTenacityIntervalSeconds", "Natural Toughness: how many seconds between each clearing of poison and spores for the Savage (seconds). Default 5.") },
            { "野人|自然韧性-中毒量", ("naturalTenacityPoison", "Natural Toughness: amount of poison cleared each time (0.025 = 2.5 points, the engine's minimum effective step). Set to 0 to disable.") },
            { "野人|自然韧性-孢子量", ("naturalTenacitySpores", "Natural Toughness: amount of spores cleared each time (0.025 = 2.5 points). Set to 0 to disable.") },
            { "野人|野性未泯-损伤", ("wildnessInjury", "Wildness: injury the Savage gains when eating \"packaged food\" or \"cooked food\" (0.05 = 5 points). Judged by game item tags: packaged food = PackagedFood; cooked food = CookedAmount ≥ 1. Natural food (berries, mushrooms, raw ingredients, etc.) does not trigger this unless cooked; set to 0 to disable the effect. (Mushroom Glow, Energy Drink, FortifiedMilk and Lollipop are excluded.)") },
            { "野人|野性未泯-烤熟自然食物触发", ("wildnessCookedNaturalFoodTrigger", "Wildness: whether natural food (berries, mushrooms, etc.) also triggers the HP loss once it is cooked. On (default): triggers as long as the item has been cooked (CookedAmount ≥ 1), matching the original meaning of \"cooked food\". Off: only vanilla \"Gourmand\" type food (with the GourmandRequirement tag) triggers when cooked, and cooked natural food does not trigger (old behaviour).") },
            { "野人|野性未泯-黑名单", ("wildnessBlacklist", "Wildness: eating these items does not trigger the HP loss (prefab names, comma-separated). Default: Mushroom Glow, Energy Drink, FortifiedMilk, Lollipop. Leave empty for no blacklist (in that case only tag checks such as \"natural food\" apply).") },
            { "野人|不拿拿-触发间隔", ("bananaIntervalSeconds", "Banana: how many seconds between each grant of a pink banana to the Savage (seconds). Default 60.") },
            { "野人|不拿拿-物品", ("bananaItem", "Banana: prefab name of the granted item. Default Berrynana Pink = pink banana. If wrong or empty, nothing is granted.") },
            { "野人|不拿拿-数量", ("bananaCount", "Banana: number granted each time. Placed into empty inventory slots first; if the inventory is full it is spawned at your feet. Set to 0 to disable.") },
            { "野人|知识污染-目标物品", ("knowledgePollutionTargetItem", "Knowledge Pollution: the source item that hits is replaced directly with this item (enter the prefab name). Default FireWood = stick.") },
            { "野人|知识污染-来源物品", ("knowledgePollutionSourceItems", "Knowledge Pollution: prefab names of the source items that get replaced with the \"target item\", comma-separated. Default: ClimbingSpike, RopeShooter, ChainShooter, RescueHook, AntiZooka.") },

            // ===== 童军 =====
            { "童军|启用职业", ("enabled", "Whether the Scout class is enabled. Default true. Scout's \"Luggage\" starts with a \"Fannypack (containing 2 random items)\"; when alone, \"Collective\" is a pure penalty and only turns into a benefit when other players, or other Scouts/Leaders, are nearby.") },
            { "童军|最大人数", ("maxPlayers", "Maximum number of players the Scout can be assigned to. Set to 0 for no limit. Default 4. Note: the tier-2/3 bonuses require other players, or other Scouts/Leaders, within the radius.") },
            { "童军|最小人数", ("minPlayers", "Minimum number of players the Scout must be assigned to. If too few, this class is filled first. Default 0 (not enforced).") },
            { "童军|抽取权重", ("weight", "Weight of the Scout when randomly assigning classes.") },
            { "童军|行李-启用", ("luggageEnabled", "\"Luggage\": whether enabled. Default true.") },
            { "童军|行李-背包", ("luggageBackpack", "\"Luggage\": prefab name of the backpack equipped directly on the Scout at the start. Default Fannypack = funny backpack. If wrong or empty, it falls back to the default Backpack.") },
            { "童军|行李-物品数", ("luggageItemCount", "\"Luggage\": number of random items placed in the backpack (non-repeating). Default 2. Setting 0 gives only an empty backpack.") },
            { "童军|行李-物品池", ("luggageItemPool", "\"Luggage\": candidate pool of random items in the backpack (prefab names, comma-separated, 33 entries in total). Corresponds to: ScoutCookies / Lollipop / Airplane Food / Glizzy / Marshmallow / TrailMix / Granola Bar / Winterberry Yellow / Apple Berry Red / Berrynana Yellow / NestEgg_Raven / Energy Drink / Sports Drink / RopeSpool / FortifiedMilk / Bandages / FirstAidKit / Balloon / BalloonBunch / Glider / Parachute / Parasol / Flare / Lantern / Pirate Compass / Binoculars / Basketball / Compass / Frisbee / Torch / Stone / Passport / BingBong. ⚠ The prefab names for \"Glider / Flare\" could not be confirmed from the available decompiled material, so Glider / Flare are used for now; if they fail to spawn in testing (the log will say the name was not found), replace these two with the real prefab names.") },
            { "童军|集体-半径", ("collectiveRadius", "\"Collective\": radius (meters) for judging \"other players / Scouts or Leaders nearby\". Default 15.") },
            { "童军|集体-独自间隔", ("collectiveAloneIntervalSeconds", "\"Collective·Alone\": when there are no other players within the radius, how many seconds between each stack of injury and hunger on the Scout (seconds). Default 20.") },
            { "童军|集体-独自损伤", ("collectiveAloneInjury", "\"Collective·Alone\": injury added each time (0.025 = 2.5 points). Set to 0 to disable this entry.") },
            { "童军|集体-独自饥饿", ("collectiveAloneHunger", "\"Collective·Alone\": hunger added each time (0.025 = 2.5 points). Set to 0 to disable this entry.") },
            { "童军|集体-同伴损伤间隔", ("collectiveCompanionInjuryIntervalSeconds", "\"Collective·Companion\": when there are other players (but none of them Scouts or Leaders) within the radius, how many seconds between each injury reduction (seconds). Default 20.") },
            { "童军|集体-同伴减损伤", ("collectiveCompanionInjuryReduction", "\"Collective·Companion\": injury reduced each time (0.025 = 2.5 points). Set to 0 to disable this entry.") },
            { "童军|集体-同伴饥饿间隔", ("collectiveCompanionHungerIntervalSeconds", "\"Collective·Companion\": how many seconds between each hunger reduction (seconds). Default 50.") },
            { "童军|集体-同伴减饥饿", ("collectiveCompanionHungerReduction", "\"Collective·Companion\": hunger reduced each time (0.025 = 2.5 points). Set to 0 to disable this entry.") },
            { "童军|集体-童军损伤间隔", ("collectiveScoutInjuryIntervalSeconds", "\"Collective·Scout/Leader\": when there are other Scouts or Leaders within the radius, how many seconds between each injury reduction (seconds). Default 15.") },
            { "童军|集体-童军减损伤", ("collectiveScoutInjuryReduction", "\"Collective·Scout/Leader\": injury reduced each time (0.025 = 2.5 points). Set to 0 to disable this entry.") },
            { "童军|集体-童军饥饿间隔", ("collectiveScoutHungerIntervalSeconds", "\"Collective·Scout/Leader\": how many seconds between each hunger reduction (seconds). Default 30.") },
            { "童军|集体-童军减饥饿", ("collectiveScoutHungerReduction", "\"Collective·Scout/Leader\": hunger reduced each time (0.025 = 2.5 points). Set to 0 to disable this entry.") },

            // ===== 旗手 =====
            { "旗手|启用职业", ("enabled", "Whether the Standard Bearer class is enabled.") },
            { "旗手|最大人数", ("maxPlayers", "Maximum number of players the Standard Bearer can be assigned to. Set to 0 for no limit.") },
            { "旗手|最小人数", ("minPlayers", "Minimum number of players the Standard Bearer must be assigned to. If too few, this class is filled first.") },
            { "旗手|抽取权重", ("weight", "Weight of the Standard Bearer when randomly assigning classes.") },
            { "旗手|执旗-每层旗标数", ("flagCountPerLevel", "Flag: number of Flag_Plantable_Checkpoint gained each time a new level is entered. Placed into empty slots of the player's 3 item slots first; if the inventory is full it is spawned at the player's feet and can be picked up after landing. Set to 0 to disable.") },
            { "旗手|执旗-触发延迟", ("flagTriggerDelay", "Flag: how many seconds after planting a flag before the effect is applied (seconds). Default 3.") },
            { "旗手|执旗-效果数量下限", ("flagEffectCountMin", "Flag: minimum number of random effects each living player gains per flag planted (1~3). Default 1.") },
            { "旗手|执旗-效果数量上限", ("flagEffectCountMax", "Flag: maximum number of random effects each living player gains per flag planted (1~3). Default 3. The three effects (infinite stamina / speed boost / invincibility) can stack at the same time. If the minimum or maximum is 0 it is forced into the 1~3 range.") },
            { "旗手|执旗-无限体力权重", ("flagInfiniteStaminaWeight", "Flag: weight of the random effect \"infinite stamina (Lollipop)\". Set to 0 to exclude this effect from the draw. Note: after Lollipop's infinite stamina ends, drowsy is stacked \"continuously\" via the vanilla Affliction_AdjustDrowsyOverTime (measured at about 32.5 points); on the client this drowsy can never fade naturally because the continuous stacking keeps refreshing LastAddedStatus, so the host clears it after this effect ends (see \"flagInfiniteStaminaClearDrowsy\").") },
            { "旗手|执旗-加速权重", ("flagSpeedBoostWeight", "Flag: weight of the random effect \"speed boost (Energy Drink)\". Set to 0 to exclude this effect from the draw.") },
            { "旗手|执旗-无敌权重", ("flagInvincibilityWeight", "Flag: weight of the random effect \"invincibility (FortifiedMilk)\". Set to 0 to exclude this effect from the draw.") },
            { "旗手|执旗-加速-清除困倦", ("flagSpeedBoostClearDrowsy", "Flag: after Energy Drink's speed boost ends and the player is given drowsy, the amount of drowsy the host sends to offset it (0.25 = 25 points). Same idea as the Explorer's \"hypermetabolismClearDrowsyAfterSprint\": the boost duration is decided by Energy Drink itself (about 10 seconds) and the host cannot rewrite it. Set to 0 to disable the clearing.") },
            { "旗手|执旗-无限体力-清除困倦", ("flagInfiniteStaminaClearDrowsy", "Flag: after Lollipop's infinite stamina ends and its follow-up \"continuous drowsy stacking\" affliction also ends, the amount of drowsy the host sends to offset it (0.35 = 35 points, covering the measured about 32.5 points). Rationale: this \"continuous stacking\" adjusts drowsy every frame on the client and refreshes LastAddedStatus(Drowsy), so drowsy never meets the natural-fade condition (it shows as \"drowsy value stays unchanged\"); and it only starts stacking after infinite stamina ends, so it must be cleared only after it ends. The host determines the timing by observing this affliction (DrowsyOverTime) change from present to absent. Set to 0 to disable the clearing.") },
            { "旗手|执旗-净化半径", ("flagPurifyRadius", "Flag: radius (meters) within which planting a flag \"immediately\" clears all negative statuses from all players. Default 15. The negative statuses cleared are \"injury / hunger / cold / poison / drowsy / overheating / spores / webbing / flytrap\", and do not include curse or petrify. Set to 0 to disable purification. (Crab / weight / thorns / arrow are uncleansable, consistent with vanilla, as they fall under the game's original \"unhealable\" rule.)") },
            { "旗手|执旗-净化含自身", ("flagPurifyIncludeSelf", "Flag: whether purification also affects the flag planter himself. Default true (includes self).") },
            { "旗手|执旗-插旗石化", ("flagPlantPetrify", "Flag: the extra petrify applied to the Standard Bearer \"himself\" when a flag is planted and purification runs (0.20 = 20 points). Default 0.20. This petrify is the cost of the purification effect and is not cleared by the same purification round (purification already excludes curse and petrify). Set to 0 to disable.") },

            // ===== 舞王 =====
            { "舞王|启用职业", ("enabled", "Whether the Dancer class is enabled.") },
            { "舞王|最大人数", ("maxPlayers", "Maximum number of players the Dancer is assigned to. Set to 0 for no limit.") },
            { "舞王|最小人数", ("minPlayers", "Minimum number of players the Dancer is assigned to. When there are too few players, this class is prioritized to fill up.") },
            { "舞王|抽取权重", ("weight", "Weight for the Dancer to be drawn during random assignment.") },
            { "舞王|舞动青春-半径", ("danceYouthRadius", "Dance Youth: radius (meters) for judging \"how close to the Dancer a player must be to count as dancing\". Default 15.") },
            { "舞王|舞动青春-额外体力", ("danceYouthExtraStamina", "Dance Youth: when 1 player within the radius dances, the extra stamina added to both the Dancer and that dancing player (0.025 = 2.5 points). Set to 0 to disable this effect.") },
            { "舞王|舞动青春-检测冷却", ("danceYouthCheckCooldown", "Dance Youth: after one dance is detected, how many seconds that player's further dancing won't trigger this bonus again (seconds). Default 1.") },
            { "舞王|全场欢呼-半径", ("fullCheerRadius", "Full Cheer: when the Dancer itself dances, forces all other living players within this radius (meters) to dance together. Default 15.") },
            { "舞王|狂热舞者-间隔", ("fanaticDancerInterval", "Fanatic Dancer: how many seconds between forcing the Dancer itself to backflip (seconds). Default 120. The backflip is the vanilla emote A_Scout_Emote_BackFlip, and after the flip the player falls down for about 1 second; this action is not \"dancing\" and will not trigger \"Dance Youth\" or \"Full Cheer\". Set to 0 or negative to disable.") },
            { "舞王|跳舞动作名", ("danceActionNames", "Animation names of the dance action (multiple names can be filled separated by commas); the host's \"force dance\" uses the first item in the list. Default A_Scout_Emote_Dance1 (verified to work); in addition, any emote name containing dance (case-insensitive) is also treated as dancing, so in most cases no change is needed. If no action is visible when force-dancing: manually perform a dance emote in game, then search the log for \"舞王·观测到表情\" to find the actual animation name, and fill it here (put it first).") },

            // ===== 待皓 =====
            { "待皓|启用职业", ("enabled", "Whether the Daihao class is enabled.") },
            { "待皓|最大人数", ("maxPlayers", "Maximum number of players Daihao is assigned to. Set to 0 for no limit.") },
            { "待皓|最小人数", ("minPlayers", "Minimum number of players Daihao is assigned to. When there are too few players, this class is prioritized to fill up.") },
            { "待皓|抽取权重", ("weight", "Weight for Daihao to be drawn during random assignment.") },
            { "待皓|化身-启用", ("avatarEnabled", "Avatar: whether to replace the Daihao player's outfit with the style specified below for this round. false = don't change the outfit at all. Only applied when the player's class is Daihao; when the player is no longer Daihao (e.g. leaves via class change), their original outfit is restored immediately.") },
            { "待皓|化身-皮肤", ("avatarSkin", "Avatar: skin color ID. Default 0 (Daihao set). -1 = keep the player's original skin.") },
            { "待皓|化身-眼睛", ("avatarEyes", "Avatar: eyes ID. Default 3 (Daihao set). -1 = keep the player's original eyes.") },
            { "待皓|化身-嘴巴", ("avatarMouth", "Avatar: mouth ID. Default 6 (Daihao set). -1 = keep the player's original mouth.") },
            { "待皓|化身-饰品", ("avatarAccessory", "Avatar: accessory ID. Default 8 (Daihao set). -1 = keep the player's original accessory.") },
            { "待皓|化身-服装", ("avatarOutfit", "Avatar: outfit ID. Default 25 (Daihao set). -1 = keep the player's original outfit.") },
            { "待皓|化身-帽子", ("avatarHat", "Avatar: hat ID. Default 25 (Daihao set). -1 = keep the player's original hat.") },
            { "待皓|化身-腰带", ("avatarBelt", "Avatar: belt ID. Default -1 = keep the player's original belt.") },
            { "待皓|化身-奖章", ("avatarBadge", "Avatar: badge ID. Default -1 = keep the player's original badge.") },
            { "待皓|化身-监控时长", ("avatarMonitorDuration", "Avatar: the self-healing monitoring duration (seconds) during which, after applying, it keeps comparing every second and re-sends if overwritten. Default 15. The target player's own client asynchronously reads the Steam outfit after the character is instantiated and broadcasts another copy of the real outfit; if it arrives later than this effect it will overwrite the avatar back (shown as \"not taking effect at the start, only taking effect after leaving and returning to the class\"). So for a period after the player is assigned as Daihao, it checks once per second and self-heals by re-sending; after the window ends it no longer checks. Set to 0 or negative = disable self-healing (apply only once).") },
            { "待皓|喂喂喂-检测间隔", ("helloHelloCheckInterval", "Hello Hello, Can You Hear Me: how many seconds between checks of the Daihao player's voice status (seconds). Default 60. The check is based on the in-game \"actually speaking\" judgement (with a noise threshold; merely having the mic on without speaking doesn't count), and extra stamina is only added if the player is actually speaking at that exact moment. Set to 0 or negative to disable.") },
            { "待皓|喂喂喂-额外体力", ("helloHelloExtraStamina", "Hello Hello, Can You Hear Me: the extra stamina added to that Daihao player when speaking is detected (0.1 = 10 points). Set to 0 to disable this effect.") },
            { "待皓|脚滑-触发间隔", ("slipTriggerInterval", "Slippery Feet: how many seconds between forcing the Daihao player to backflip (seconds). Default 150. The backflip is the vanilla emote A_Scout_Emote_BackFlip, and the player always falls down after the flip (down for about 1 second). Set to 0 or negative to disable.") },
            { "待皓|生产-物品", ("produceItem", "Produce: item prefab name granted periodically. Default NestEgg (a big egg that yields a fried egg Egg when smashed open).") },
            { "待皓|生产-发放间隔", ("produceGrantInterval", "Produce: how many seconds between granting 1 \"Produce-Item\" to each Daihao player (seconds). Default 120. Grants are put into the 3 free inventory slots first; when all three slots are full it spawns at the player's feet (pickable up after landing). Set to 0 or negative to disable granting.") },
            { "待皓|生产-体力间隔", ("produceStaminaInterval", "Produce: when any of the Daihao player's 3 inventory slots contains the \"Produce-Item\", how many seconds between adding extra stamina once (seconds). Default 60. Set to 0 or negative to disable.") },
            { "待皓|生产-额外体力", ("produceExtraStamina", "Produce: the extra stamina added each time a \"Produce-Item\" is detected in the inventory (0.05 = 5 points). Set to 0 to disable.") },
            { "待皓|模因污染-启用", ("memePollutionEnabled", "Meme Pollution: when a Daihao class player exists in this round, other players who eat the \"Meme Pollution-Trigger Item\" will directly change class into Daihao. Default true. To change class, that player must not already be Daihao. Note: this class change bypasses the \"maxPlayers\" limit (otherwise this effect could never trigger once Daihao has reached its limit).") },
            { "待皓|模因污染-触发物品", ("memePollutionTriggerItem", "Meme Pollution: item prefab name that triggers the class change (comma-separated, multiple allowed). Default Egg (fried egg, produced by smashing open the big egg NestEgg). Note: the big egg NestEgg itself is a smashable egg and doesn't go through the eating channel, so the trigger can only be the fried egg Egg it yields.") },
            { "待皓|我们全都是-半径", ("weAreAllRadius", "We Are All: counting radius (meters). Default 50.") },
            { "待皓|我们全都是-触发间隔", ("weAreAllTriggerInterval", "We Are All: how many seconds between settlements (seconds). Default 30. Set to 0 or negative to disable this effect.") },
            { "待皓|我们全都是-减损伤", ("weAreAllInjuryReduction", "We Are All: for each other Daihao besides yourself within the radius, the injury reduced (healed) at this settlement (0.025 = 2.5 points). Default 0.025, i.e. every 30 seconds heal yourself by \"number of other Daihao × 2.5 points\". Set to 0 to disable this effect.") },

            // ===== 圣人 =====
            { "圣人|启用职业", ("enabled", "Whether the Saint class is enabled.") },
            { "圣人|最大人数", ("maxPlayers", "Maximum number of players the Saint is assigned to. Set to 0 for no limit.") },
            { "圣人|最小人数", ("minPlayers", "Minimum number of players the Saint is assigned to. When there are too few players, this class is prioritized to fill up.") },
            { "圣人|抽取权重", ("weight", "Weight for the Saint to be drawn during random assignment.") },
            { "圣人|教诲-触发间隔", ("teachingTriggerInterval", "Teaching: how many seconds between applying a bonus to other players within the radius (seconds). Default 10.") },
            { "圣人|教诲-半径", ("teachingRadius", "Teaching: effect radius (meters). Default 10. Other players within range are buffed (excluding yourself).") },
            { "圣人|教诲-额外体力", ("teachingExtraStamina", "Teaching: the extra stamina added to each other player within the radius each time (0.025 = 2.5 points). Set to 0 to disable this item.") },
            { "圣人|教诲-困倦", ("teachingDrowsy", "Teaching: the drowsy added to each other player within the radius each time (0.10 = 10 points). Set to 0 to disable this item. Note: statuses use 0.025 as the minimum quantum, so increments below that value have no effect.") },
            { "圣人|完美主义-触发间隔", ("perfectionismTriggerInterval", "Perfectionism: how many seconds between adding extra stamina to the Saint itself (seconds). Default 60.") },
            { "圣人|完美主义-额外体力", ("perfectionismExtraStamina", "Perfectionism: the extra stamina added to the Saint itself each time (1 = 100 points). Set to 0 to disable this item.") },
            { "圣人|完美主义-拾取消失概率", ("perfectionismPickupVanishChance", "Perfectionism: when the Saint picks up an item from the world, the chance that the item directly disappears (1 = 100%). Items matching \"Perfectionism-Pickup Blacklist\" are not affected (they go into the pack as normal). Takes effect only when installed on the host; zero install on clients.") },
            { "圣人|完美主义-拾取黑名单", ("perfectionismPickupBlacklist", "Perfectionism: blacklist of items (prefab names, comma-separated) that are \"not affected by Perfectionism (won't disappear)\" when picked up. Default excluded: Mushroom Glow, Flare, Amulet_Healing, Amulet_SuperJump, Amulet_Clone, Amulet_InfiniteStamina, ScoutsHonor. Names containing spaces must be kept as-is. Leave blank to set no blacklist.") },
            { "圣人|辟谷养生-饥饿", ("fastingHunger", "Fasting: the hunger cleared for the Saint each time a new level is entered (1 = 100 points, i.e. empties hunger). This value is positive, meaning the amount of hunger to \"subtract\"; set to 0 to disable this item.") },
            { "圣人|辟谷养生-无敌", ("fastingInvincible", "Fasting: besides clearing hunger, whether an invincibility effect is additionally applied to the Saint each time a new level is entered (FortifiedMilk). Default true. Only settled when \"Fasting-Hunger\" > 0.") },
            { "圣人|超然物外-启用", ("detachmentEnabled", "Detachment: whether the Saint is immune to the following negative effects imposed by other classes. Default true. Immunity scope: (1) Pandora's Child · Pandora (won't be afflicted with Pandora's Box while within Pandora's range); (2) Necromancer · Undead · Aura (as a human player won't gain injury from the aura; the skeleton form's stamina bonus is unaffected); (3) Dancer · Full Cheer (won't be forced to dance along when the Dancer dances).") },
            { "圣人|跌落神坛-检测间隔", ("fallenFromAltarCheckInterval", "Fall from the Altar: how many seconds between checks of whether the Saint itself has taken injury (seconds). Default 1.") },
            { "圣人|跌落神坛-损伤", ("fallenFromAltarInjury", "Fall from the Altar: when the Saint itself is detected to have increased injury during this interval, the additional injury appended (1 = 100 points). This effect is extremely lethal and interacts with the injury it appends itself; set to 0 to disable.") },

            // ===== 法师 =====
            { "法师|启用职业", ("enabled", "Whether the Mage class is enabled.") },
            { "法师|最大人数", ("maxPlayers", "Maximum number of players the Mage is assigned to. Set to 0 for no limit.") },
            { "法师|最小人数", ("minPlayers", "Minimum number of players the Mage is assigned to. When there are too few players, this class is prioritized to fill up.") },
            { "法师|抽取权重", ("weight", "Weight for the Mage to be drawn during random assignment.") },
            { "法师|卷轴-发放间隔", ("scrollGrantInterval", "Magic Scroll: how many seconds between granting 1 scroll to each Mage (seconds). Default 180 (3 minutes). Grants are put into the 3 free inventory slots first; when all three slots are full it spawns at the mage's feet (pickable up after landing). Set to 0 or negative to disable granting.") },
            { "法师|卷轴-物品", ("scrollItem", "Magic Scroll: item prefab name for the scroll. Default GuidebookPageScroll Variant (a scroll that turns into a tutorial page after use).") },
            { "法师|卷轴-延迟", ("scrollDelay", "Magic Scroll: in human form, how many seconds after opening the scroll before the random effect triggers (seconds). Default 3.") },
            { "法师|卷轴-人类石化", ("scrollHumanPetrify", "Magic Scroll: the petrify added to the Mage itself each time a scroll is opened in human form (0.05 = 5 points). Set to 0 to disable.") },
            { "法师|卷轴-骷髅诅咒", ("scrollSkeletonCurse", "Black Magic: the curse added to the Mage itself each time a scroll is opened in skeleton form (0.05 = 5 points). Set to 0 to disable.") },
            { "法师|卷轴-连锁概率", ("scrollChainChance", "Black Magic: after triggering 1 effect, the chance to trigger the next effect again (0~1). Default 0.30 (30%). After each chain trigger, this chance is re-rolled to decide whether to continue; set to 0 to trigger only 1 effect at a time.") },
            { "法师|卷轴-连锁间隔", ("scrollChainInterval", "Black Magic: when chain-triggering, the delay of the next effect relative to the previous one (seconds). Default 1. Used to avoid triggering too many effects at once and to reduce instantaneous performance cost. Set to 0 to settle continuously almost immediately (about the next frame).") },
            { "法师|强化-半径", ("enhanceRadius", "[Enhance] effect radius (meters), including yourself. Default 15.") },
            { "法师|激化-半径", ("intensifyRadius", "[Intensify] effect radius (meters), including yourself. Default 15.") },
            { "法师|固化-半径", ("solidifyRadius", "[Solidify] effect radius (meters), including yourself. Default 15.") },
            { "法师|点化-半径", ("enlightenRadius", "[Enlighten] effect radius (meters). Default 10. Excludes yourself.") },
            { "法师|点化-额外体力", ("enlightenExtraStamina", "[Enlighten] the extra stamina added to each player within the radius each time (0.5 = 50 points). Set to 0 to disable this item.") },
            { "法师|净化-半径", ("purifyRadius", "[Purify] effect radius (meters), including yourself. Default 10.") },
            { "法师|净化-时长", ("purifyDuration", "[Purify] duration (seconds). Default 5. During it, negative statuses are reduced by \"Purify-Per Second\" every second.") },
            { "法师|净化-每秒", ("purifyPerSecond", "[Purify] the amount of negative status cleared for each player within the radius per second (0.025 = 2.5 points). Applies to curable negative statuses (injury/hunger/cold/poison/drowsy/hot/spores/web/venus flytrap). Set to 0 to disable.") },
            { "法师|治愈-半径", ("healRadius", "[Heal] effect radius (meters), including yourself. Default 15.") },
            { "法师|治愈-时长", ("healDuration", "[Heal] duration (seconds). Default 10. During it, injury is reduced by \"Heal-Per Second\" every second.") },
            { "法师|治愈-每秒", ("healPerSecond", "[Heal] the amount of injury cleared for each player within the radius per second (0.025 = 2.5 points). Set to 0 to disable.") },
            { "法师|反重-半径", ("antiGravityRadius", "[Anti-Gravity] effect radius (meters), including yourself. Default 20.") },
            { "法师|反重-时长", ("antiGravityDuration", "[Anti-Gravity] duration (seconds). Default 10. During it, 1 anti-gravity field is spawned at the feet every \"Anti-Gravity-Interval\" seconds.") },
            { "法师|反重-间隔", ("antiGravityInterval", "[Anti-Gravity] how many seconds between spawning 1 anti-gravity field at the feet of each player within the radius (seconds). Default 5.") },
            { "法师|反重-预制体", ("antiGravityPrefab", "[Anti-Gravity] prefab name of the anti-gravity field spawned each time. Default AntiSphere (the same prefab as the anti-gravity field spawned by firing the anti-gravity cannon). Leave blank to make this effect fail. Implementation: the prefab's registered in-game name is first looked up and resolved in the scene, and only falls back to this configured name if not found.") },
            { "法师|传送-半径", ("teleportRadius", "[Teleport] selection radius (meters) of the players to be teleported, including yourself. Default 10.") },
            { "法师|传送-最小距离", ("teleportMinDistance", "[Teleport] minimum distance (meters) between the target player and the Mage. Default 50. I.e. teleports players within the radius to a random player \"more than 50 meters away from the Mage\".") },
            { "法师|复活-距离", ("reviveDistance", "[Resurrect]/[Soul Return] when reviving a player, the offset distance (meters) of the revive point relative to the Mage. Default 1.5 (i.e. \"beside yourself\").") },
            { "法师|血祭-半径", ("bloodSacrificeRadius", "[Blood Sacrifice] effect radius (meters). Default 15.") },
            { "法师|血祭-人类损伤", ("bloodSacrificeHumanInjury", "[Blood Sacrifice] the injury added to each human player within the radius (0.10 = 10 points). Set to 0 to disable.") },
            { "法师|血祭-人类体力", ("bloodSacrificeHumanStamina", "[Blood Sacrifice] the extra stamina added to each human player within the radius (0.20 = 20 points). Set to 0 to disable.") },
            { "法师|血祭-自身每人诅咒", ("bloodSacrificeSelfPerPlayerCurse", "[Blood Sacrifice] for each 1 player affected, the curse added to the Mage itself (0.025 = 2.5 points). Set to 0 to disable.") },
            { "法师|血祭-自身每人体力", ("bloodSacrificeSelfPerPlayerStamina", "[Blood Sacrifice] for each 1 player affected, the extra stamina added to the Mage itself (0.25 = 25 points). Set to 0 to disable.") },
            { "法师|献祭-半径", ("sacrificeRadius", "[Sacrifice] effect radius (meters). Default 15.") },
            { "法师|献祭-物品", ("sacrificeItem", "[Sacrifice] item prefab name \"used\" on a random 1 player within the radius. Default Cursed Skull. Implementation: the host spawns the item and hands it to the target player to use via the vanilla feeding channel. Leave blank and this effect only buffs yourself and doesn't affect the target.") },
            { "法师|献祭-自身诅咒", ("sacrificeSelfCurse", "[Sacrifice] the curse added to the Mage itself (0.05 = 5 points). Set to 0 to disable.") },
            { "法师|易位-最小距离", ("swapMinDistance", "[Swap] minimum distance (meters) between the target player whose position is swapped and the Mage. Default 50. If no qualifying player exists, gain 1 Quqian Mushroom instead.") },
            { "法师|天灾-存在时长", ("calamityDuration", "[Calamity] tornado existence duration (seconds); destroyed by the host when it expires. Default 5.") },
            { "法师|虫灾-半径", ("insectPlagueRadius", "[Insect Plague] effect radius (meters), including yourself. Default 15.") },
            { "法师|虫灾-生成高度", ("insectPlagueSpawnHeight", "[Insect Plague] the height (meters) at which beetles spawn \"above the head\" of each player. Default 2.5.") },
            { "法师|尸变-半径", ("zombifyRadius", "[Zombify] effect radius (meters), excluding yourself. Default 15.") },
            { "法师|尸变-孢子", ("zombifySpores", "[Zombify] the spores added to a random 1 human player within the radius (1 = 100 points). Set to 0 to disable.") },
            { "法师|尸变-自身诅咒", ("zombifySelfCurse", "[Zombify] the curse added to the Mage itself (0.025 = 2.5 points). Set to 0 to disable.") },
            { "法师|尸变-僵尸距离", ("zombifyZombieDistance", "[Zombify] when there is no qualifying human player within the radius, spawn 1 zombie \"how many meters away\" from the Mage instead. Default 3.") },
            { "法师|还魂-领队距离", ("soulReturnLeaderDistance", "[Soul Return] when there is no dead player to revive, spawn 1 Scout Leader \"how many meters in front of\" the Mage (meters). Default 10.") },
            { "法师|还魂-追击时间", ("soulReturnChaseDuration", "[Soul Return] duration (seconds) for which the Scout Leader is forced to chase the Mage. Default 15; after the timeout the leader stops chasing and leaves on its own (same as the vanilla loudspeaker mechanic).") },
            { "法师|反噬-半径", ("backlashRadius", "[Backlash] effect radius (meters), including yourself. Default 15.") },
            { "法师|反噬-诅咒", ("backlashCurse", "[Backlash] the curse added to each player within the radius (0.10 = 10 points). Set to 0 to disable.") },
            { "法师|反噬-石化", ("backlashPetrify", "[Backlash] the petrify added to each player within the radius (0.10 = 10 points). Set to 0 to disable.") },
            { "法师|权重-强化", ("weightEnhance", "[Enhance] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-激化", ("weightIntensify", "[Intensify] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-固化", ("weightSolidify", "[Solidify] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-点化", ("weightEnlighten", "[Enlighten] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-净化", ("weightPurify", "[Purify] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-治愈", ("weightHeal", "[Heal] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-反重", ("weightAntiGravity", "[Anti-Gravity] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-传送", ("weightTeleport", "[Teleport] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-苏生", ("weightResurrect", "[Resurrect] weight for being randomly drawn. Set to 0 and this effect won't be drawn.") },
            { "法师|权重-血祭", ("weightBloodSacrifice", "[Blood Sacrifice] weight for being randomly drawn (black magic pool only). Set to 0 and this effect won't be drawn.") },
            { "法师|权重-献祭", ("weightSacrifice", "[Sacrifice] weight for being randomly drawn (black magic pool only). Set to 0 and this effect won't be drawn.") },
            { "法师|权重-易位", ("weightSwap", "[Swap] weight for being randomly drawn (black magic pool only). Set to 0 and this effect won't be drawn.") },
            { "法师|权重-天灾", ("weightCalamity", "[Calamity] weight for being randomly drawn (black magic pool only). Set to 0 and this effect won't be drawn.") },
            { "法师|权重-虫灾", ("weightInsectPlague", "[Insect Plague] weight for being randomly drawn (black magic pool only). Set to 0 and this effect won't be drawn.") },
            { "法师|权重-尸变", ("weightZombify", "[Zombify] weight for being randomly drawn (black magic pool only). Set to 0 and this effect won't be drawn.") },
            { "法师|权重-还魂", ("weightSoulReturn", "[Soul Return] weight for being randomly drawn (black magic pool only). Set to 0 and this effect won't be drawn.") },
            { "法师|权重-反噬", ("weightBacklash", "[Backlash] weight for being randomly drawn (black magic pool only). Set to 0 and this effect won't be drawn.") },

            // ===== 挑战者 =====
            { "挑战者|启用职业", ("enabled", "Whether to enable the Challenger class.") },
            { "挑战者|最大人数", ("maxPlayers", "Maximum number of Challengers assigned in a match. 0 = unlimited. Default 1.") },
            { "挑战者|最小人数", ("minPlayers", "Minimum number of Challengers assigned in a match (used to fill first during random assignment). Default 0.") },
            { "挑战者|抽取权重", ("weight", "Weight for the Challenger to be drawn during random assignment. Default 10.") },
            { "挑战者|极限-初始诅咒", ("limitInitialCurse", "[Extreme] Curse automatically gained at the start (0.60 = 60 points). Default 0.60. Set to 0 to disable.") },
            { "挑战者|极限-初始石化", ("limitInitialPetrify", "[Extreme] Petrify automatically gained at the start (0.70 = 70 points). Default 0.70. Set to 0 to disable.") },
            { "挑战者|极限-复活诅咒", ("limitReviveCurse", "[Extreme] On revive after death, curse is restored to exactly this fixed value (0.60 = 60 points). Default 0.60. Vanilla revive adds +5 points of curse; the host realigns curse to this fixed value after revive (delta is sent). Set to 0 to zero out curse on revive.") },
            { "挑战者|极限-复活石化", ("limitRevivePetrify", "[Extreme] On revive after death, petrify is restored to exactly this fixed value (0.70 = 70 points). Default 0.70. Vanilla revive subtracts 75 points of petrify; the host repeatedly corrects it into place after revive (absolute assignment, idempotent). Set to 0 to stop restoring petrify on revive.") },
            { "挑战者|顶级玩家-黄金抓钩", ("topPlayerGoldenHook", "[Top Player] Number of golden hooks granted at the start (prefab RescueHook_Infinite, the infinite golden rescue claw of hook mode). Default 1. Set to 0 to not grant.") },
            { "挑战者|顶级玩家-滑翔翼", ("topPlayerGlider", "[Top Player] Number of gliders granted at the start (prefab Glider). Default 1. Set to 0 to not grant.") },
            { "挑战者|顶级玩家-免疫潘多拉", ("topPlayerPandoraImmune", "[Top Player] Whether the Challenger is immune to Pandora's class effect: standing within Pandora's range will not apply the Pandora's Box. Default true (refer to Saint's Detached, but only covers Pandora; does not resist undead aura injury / forced follow-dance of the crowd cheer).") },
            { "挑战者|不屑-损伤", ("disdainInjury", "[Disdain] Injury immediately added to self when hooking a player with a hook (golden hook / rescue hook) (0.50 = 50 points). Set to 0 to disable.") },
            { "挑战者|不屑-魔盒消失", ("disdainBoxVanish", "[Disdain] When the Challenger picks up the Pandora's Box (prefab PandorasBox), the item vanishes immediately and does not enter the backpack. Default true. Set to false to disable (then the box can be picked up normally).") },

            // ===== 特级厨师 =====
            { "特级厨师|启用职业", ("enabled", "Whether to enable the MasterChef class.") },
            { "特级厨师|最大人数", ("maxPlayers", "Maximum number of MasterChefs assigned in a match. 0 = unlimited. Default 1.") },
            { "特级厨师|最小人数", ("minPlayers", "Minimum number of MasterChefs assigned in a match (used to fill first during random assignment). Default 0.") },
            { "特级厨师|抽取权重", ("weight", "Weight for the MasterChef to be drawn during random assignment. Default 10.") },
            { "特级厨师|自带厨具-初始数量", ("ownCookwareInitialCount", "[Own Cookware] Initial number of portable stoves granted at the start (prefab PortableStovetopItem). Placed into the 3 inventory slots first; if all are full, spawned at the player's feet. Default 1. Set to 0 to not grant.") },
            { "特级厨师|自带厨具-发放间隔", ("ownCookwareGrantInterval", "[Own Cookware] How many seconds between each extra portable stove granted (default 300 seconds = 5 minutes). Set to 0 or negative to disable.") },
            { "特级厨师|自带厨具-每次数量", ("ownCookwareCount", "[Own Cookware] Number of portable stoves granted per trigger. Default 1.") },
            { "特级厨师|手暖炉-间隔", ("handWarmerInterval", "[Hand Warmer] How many seconds between each settlement of the hot bonus for holding a portable stove (default 1 second). Set to 0 or negative to disable.") },
            { "特级厨师|手暖炉-炎热量", ("handWarmerHot", "[Hand Warmer] Hot gained per settlement (0.025 = 2.5 points). Default 0.025.") },
            { "特级厨师|烹饪-减饥饿", ("cookingHungerReduce", "[Cooking] Hunger reduced on self per item cooked in a match (0.025 = 2.5 points). Default 0.025. Set to 0 to disable.") },
            { "特级厨师|煤气中毒-每N次", ("gasPoisonEveryN", "[Gas Poisoning] Number of items cooked per poison trigger in a match. Default 3. Set to 0 to disable.") },
            { "特级厨师|煤气中毒-中毒量", ("gasPoisonAmount", "[Gas Poisoning] Poison added per trigger (0.10 = 10 points). Default 0.10.") },
            { "特级厨师|破坏大师-触发间隔", ("demolitionMasterInterval", "[Demolition Master] Within each interval of how many seconds, cooking non-food items grants extra stamina at most once (default 60 seconds = 1 minute). That is, multiple non-food cookings within the same minute trigger only once. Set to 0 or negative to disable.") },
            { "特级厨师|破坏大师-额外体力", ("demolitionMasterExtraStamina", "[Demolition Master] Extra stamina gained on trigger (0.10 = 10 points). Default 0.10.") },

            // ===== 炊事员 =====
            { "炊事员|启用职业", ("enabled", "Whether to enable the Cook class.") },
            { "炊事员|最大人数", ("maxPlayers", "Maximum number of Cooks assigned in a match. 0 = unlimited. Default 1.") },
            { "炊事员|最小人数", ("minPlayers", "Minimum number of Cooks assigned in a match (used to fill first during random assignment). Default 0.") },
            { "炊事员|抽取权重", ("weight", "Weight for the Cook to be drawn during random assignment. Default 10.") },
            { "炊事员|后勤保障-每层数量", ("logisticsPerLevelCount", "[Logistics Support] Number of portable stoves automatically gained on entering each new level (prefab PortableStovetopItem). Placed into the 3 inventory slots first; if all are full, spawned at the player's feet. Default 1. Set to 0 to not grant.") },
            { "炊事员|后勤保障-发放间隔", ("logisticsGrantInterval", "[Logistics Support] How many seconds between each extra portable stove granted (default 180 seconds = 3 minutes). Set to 0 or negative to disable.") },
            { "炊事员|后勤保障-每次数量", ("logisticsCount", "[Logistics Support] Number of portable stoves granted per trigger. Default 1.") },
            { "炊事员|后勤保障-后勤半径", ("logisticsRadius", "[Logistics Support] The random food grant below triggers only when a Logistician is within this many meters of self. Default 30.") },
            { "炊事员|后勤保障-食物间隔", ("logisticsFoodInterval", "[Logistics Support] When a Logistician is within radius, grant 1 random food into self's 3 inventory slots every this many seconds (default 90 seconds). Not granted when all 3 slots are full, and never forced into the main hand (same rule as Logistician's Emergency Airdrop). Set to 0 or negative to disable.") },
            { "炊事员|后勤保障-食物池", ("logisticsFoodPool", "[Logistics Support] Candidate pool of random food (item prefab names separated by English commas). Default 53 entries: 22 normal foods + all 19 berries + 12 mushrooms (including poisonous variants such as Mushroom Cluster Poison, Mushroom Lace Poison, Mushroom Normie Poison). Misspelled or unimplemented names are skipped automatically. When left empty, falls back to all items in the database that carry the restore-hunger component Action_RestoreHunger.") },
            { "炊事员|饮食供给-半径", ("foodSupplyRadius", "[Food Supply] Effect radius when cooking a never-cooked food (default 15 meters, including self).") },
            { "炊事员|饮食供给-减饥饿", ("foodSupplyHungerReduce", "[Food Supply] Hunger reduced for each player within radius (0.05 = 5 points). Default 0.05.") },
            { "炊事员|饮食供给-额外体力", ("foodSupplyExtraStamina", "[Food Supply] Extra stamina gained by each player within radius (0.05 = 5 points). Default 0.05.") },
            { "炊事员|食品安全-减饥饿", ("foodSafetyHungerReduce", "[Food Safety] Hunger reduced on self after eating cooked food (0.025 = 2.5 points). Default 0.025.") },
            { "炊事员|食品安全-减损伤", ("foodSafetyInjuryReduce", "[Food Safety] Injury reduced on self after eating cooked food (0.025 = 2.5 points). Default 0.025.") },
            { "炊事员|食品安全-额外体力", ("foodSafetyExtraStamina", "[Food Safety] Extra stamina gained on self after eating cooked food (0.10 = 10 points). Default 0.10.") },
            { "炊事员|创伤应激-损伤", ("traumaInjury", "[Trauma Stress] Injury added on self after eating uncooked food (0.10 = 10 points). Default 0.10. (Except Mushroom Glow, Energy Drink, FortifiedMilk, Lollipop)") },
            { "炊事员|创伤应激-中毒", ("traumaPoison", "[Trauma Stress] Poison added on self after eating uncooked food (0.20 = 20 points). Default 0.20.") },
            { "炊事员|创伤应激-困倦", ("traumaDrowsy", "[Trauma Stress] Drowsy added on self after eating uncooked food (0.30 = 30 points). Default 0.30.") },
            { "炊事员|创伤应激-光环半径", ("traumaAuraRadius", "[Trauma Stress] Radius of continuous detection (default 15 meters).") },
            { "炊事员|创伤应激-间隔", ("traumaInterval", "[Trauma Stress] When a player (including self) within radius has hunger above the threshold, add drowsy to self every this many seconds (default 3 seconds). Set to 0 or negative to disable.") },
            { "炊事员|创伤应激-饥饿阈值", ("traumaHungerThreshold", "[Trauma Stress] Hunger threshold for detection (0.30 = 30 points). Triggers when a player within radius has hunger above this value. Default 0.30.") },
            { "炊事员|创伤应激-困倦量", ("traumaDrowsyAmount", "[Trauma Stress] Drowsy added to self per trigger (0.05 = 5 points). Default 0.05.") },
            { "炊事员|创伤应激-黑名单", ("traumaBlacklist", "[Trauma Stress] Eating these items does NOT trigger injury / poison / drowsy (prefab names, separated by English commas). Default: Mushroom Glow (class-change trigger item), Energy Drink, FortifiedMilk, Lollipop. Empty means no blacklist.") },

            // ===== 和平主义者 =====
            { "和平主义者|启用职业", ("enabled", "Whether to enable the Pacifist class.") },
            { "和平主义者|最大人数", ("maxPlayers", "Maximum number of Pacifists assigned in a match. 0 = unlimited. Default 1.") },
            { "和平主义者|最小人数", ("minPlayers", "Minimum number of Pacifists assigned in a match (used to fill first during random assignment). Default 0.") },
            { "和平主义者|抽取权重", ("weight", "Weight for the Pacifist to be drawn during random assignment. Default 10.") },
            { "和平主义者|和平？-初始诅咒", ("peaceInitialCurse", "[Peace?] Curse automatically gained at the start (0.20 = 20 points). Default 0.20. Set to 0 to disable.") },
            { "和平主义者|和平？-踢中体力", ("peaceKickExtraStamina", "[Peace?] Extra stamina gained when kicking a player (0.025 = 2.5 points). Default 0.025.") },
            { "和平主义者|和平？-未中扣体力", ("peaceMissDeductStamina", "[Peace?] Extra stamina deducted when a kick misses a player (0.025 = 2.5 points). Default 0.025.") },
            { "和平主义者|和平？-未中困倦", ("peaceMissDrowsy", "[Peace?] Drowsy added when a kick misses a player (0.20 = 20 points). Default 0.20.") },
            { "和平主义者|和平？-踢人冷却", ("peaceKickCooldown", "[Peace?] Minimum interval (seconds) between two right-click kicks, used for deduplication: after holding right-click, vanilla repeatedly broadcasts start-pulling within about 0.2 seconds, and without throttling a single key press kicks several times. Default 0.7.") },
            { "和平主义者|和平？-踢人距离", ("peaceKickRange", "[Peace?] Judgement distance of the kick (meters): only players within this distance and inside the forward cone count as a hit. Default 1.5 (vanilla kick judgement distance is about 1 meter).") },
            { "和平主义者|和平？-踢人角度", ("peaceKickAngle", "[Peace?] Judgement angle of the kick (degrees, one side): if the angle between the target and the kicker's facing exceeds this value, it is not a hit. Default 60 (vanilla kick is about 45).") },
            { "和平主义者|和平？-击倒时长", ("peaceKnockdownDuration", "[Peace?] Duration (seconds) for a kicked player to enter the downed (ragdoll) state, matching the vanilla kick knockdown duration. Default 1. Set to 0 to only settle stamina and sound without knocking the target down.") },

            // ===== 仓鼠 =====
            { "仓鼠|启用职业", ("enabled", "Whether to enable the Hamster class.") },
            { "仓鼠|最大人数", ("maxPlayers", "Maximum number of Hamsters assigned in a match. 0 = unlimited. Default 1.") },
            { "仓鼠|最小人数", ("minPlayers", "Minimum number of Hamsters assigned in a match (used to fill first during random assignment). Default 0.") },
            { "仓鼠|抽取权重", ("weight", "Weight for the Hamster to be drawn during random assignment. Default 10.") },
            { "仓鼠|我全都要-初始背包", ("wantAllInitialBackpack", "[I Want It All] Number of backpacks equipped for the Hamster at the start. Default 1 (one empty backpack). Same mechanism as the Logistician's Well Prepared: granted idempotently every frame after class assignment; an already-equipped backpack is overwritten. Set to 0 to disable.") },
            { "仓鼠|我全都要-负重阈值", ("wantAllWeightThreshold", "[I Want It All] Minimum self weight required to trigger speed-up (0.50 = 50 points). Weight is computed live by vanilla from backpack + 3 inventory slots + main hand + carried teammate, and written into the state array (index Weight) in quantum steps of 0.025; this mod reads that synced value directly. Default 0.50.") },
            { "仓鼠|我全都要-加速间隔", ("wantAllSpeedInterval", "[I Want It All] Maintains speed-up while weight meets the threshold: re-granted immediately once the effect ends (achieving infinite speed-up); this value is the minimum interval (seconds) between two re-grants. Default 10. Note: the vanilla Energy Drink's speed-up (FasterBoi) does not extend duration when drunk again while active (Affliction_FasterBoi.Stack only takes max(totalTime) and does not reset accumulated timeElapsed), so blind granting at a fixed interval cannot chain it; this mod instead re-grants as soon as the effect ends. This value must be less than the measured duration of the Energy Drink (about 11 seconds) to guarantee no gap. Set to 0 or negative to disable this effect.") },
            { "仓鼠|我全都要-加速清除困倦", ("wantAllSpeedClearDrowsy", "[I Want It All] After the Energy Drink's speed-up ends and the player is given drowsy, the amount of drowsy cancelled by the host (0.25 = 25 points). Same principle as Explorer's High Metabolism - clear drowsy after speed-up. Set to 0 to disable clearing.") },
            { "仓鼠|我全都要-额外体力间隔", ("wantAllExtraStaminaInterval", "[I Want It All] While weight meets the threshold, gain extra stamina every this many seconds (seconds). Default 20. Timed independently from I Want It All - speed interval. Set to 0 or negative to disable.") },
            { "仓鼠|我全都要-额外体力", ("wantAllExtraStamina", "[I Want It All] Extra stamina gained each time while weight meets the threshold (0.05 = 5 points). Default 0.05. Set to 0 to disable.") },

            // ===== 救火队员 =====
            { "救火队员|启用职业", ("enabled", "Whether to enable the Firefighter class.") },
            { "救火队员|最大人数", ("maxPlayers", "Maximum number of Firefighters assigned in a match. 0 = unlimited. Default 1.") },
            { "救火队员|最小人数", ("minPlayers", "Minimum number of Firefighters assigned in a match (used to fill first during random assignment). Default 0.") },
            { "救火队员|抽取权重", ("weight", "Weight for the Firefighter to be drawn during random assignment. Default 10.") },
            { "救火队员|温暖臂膀-间隔", ("warmArmInterval", "[Warm Arms] When carrying a player, how many seconds between each healing settlement (seconds). Default 20. Set to 0 or negative to disable.") },
            { "救火队员|温暖臂膀-减损伤", ("warmArmInjuryReduce", "[Warm Arms] Injury reduced per settlement for both the Firefighter and the player he is carrying (0.025 = 2.5 points). Default 0.025. Only settles while the Firefighter is carrying someone: the carried unconscious teammate is the very purpose of carrying, so they receive healing too.") },
            { "救火队员|火线救援-无敌物品", ("frontlineRescueInvincibleItem", "[Frontline Rescue] Prefab name of the invincibility item granted to the Firefighter each time a player enters unconscious (downed, not dead). Default FortifiedMilk = milk gold (vanilla invincibility effect). Placed into an empty inventory slot first; if all 3 slots are full, spawned at the player's feet.") },
            { "救火队员|火线救援-加速清除困倦", ("frontlineRescueSpeedClearDrowsy", "[Frontline Rescue] After the Energy Drink's speed-up ends and the player is given drowsy, the amount of drowsy cancelled by the host (0.25 = 25 points). Same principle as Explorer's High Metabolism - clear drowsy after speed-up. Set to 0 to disable clearing.") },
            { "救火队员|火线救援-延迟", ("frontlineRescueDelay", "[Frontline Rescue] After a player enters unconscious, how many seconds the Firefighter delays before going to rescue (seconds). Default 3. When the time is up, if that unconscious player is still unconscious and the Firefighter is still alive, an invincibility effect is applied to them and the Firefighter is teleported to that unconscious player, waiting to carry them.") },
            { "救火队员|火线救援-额外体力", ("frontlineRescueExtraStamina", "[Frontline Rescue] Extra stamina gained at once when the Firefighter picks up the unconscious player waiting for rescue (0.50 = 50 points). Default 0.50. Set to 0 to disable.") },
            { "救火队员|火线救援-冷却", ("frontlineRescueCooldown", "[Frontline Rescue] Minimum interval (seconds) between two triggers for each Firefighter. Default 10. Registering a rescue task for the Firefighter when a player enters unconscious counts as one trigger; no new rescue tasks are registered during cooldown. Also: this effect cannot trigger while the Firefighter is himself carrying a player. Set to 0 or negative to disable cooldown.") },
            { "救火队员|尽职尽责-石化", ("dedicatedPetrify", "[Dedicated] Each time a human player dies (actually dies; unconscious does not count; skeleton players do not count), the petrify added to each Firefighter (0.15 = 15 points). Default 0.15. Set to 0 to disable.") },
            { "救火队员|尽职尽责-冷却", ("dedicatedCooldown", "[Dedicated] Minimum interval (seconds) between two petrify for each Firefighter. Default 60. Still triggered by every human player death, but each Firefighter settles at most once per cooldown. Set to 0 or negative to disable cooldown.") },

            // ===== 自恋狂 =====
            { "自恋狂|启用职业", ("enabled", "Whether to enable the Narcissist class.") },
            { "自恋狂|最大人数", ("maxPlayers", "Maximum number of Narcissists assigned in a match. 0 = unlimited. Default 1.") },
            { "自恋狂|最小人数", ("minPlayers", "Minimum number of Narcissists assigned in a match (used to fill first during random assignment). Default 0.") },
            { "自恋狂|抽取权重", ("weight", "Weight for the Narcissist to be drawn during random assignment. Default 10.") },
            { "自恋狂|化妆盒-每层数量", ("makeupBoxPerLevelCount", "[Makeup Box] Number of sunscreen sprays automatically gained on entering each new level (default 3). Force-overwrites the player's 3 inventory slots (clears the target slot first, then writes, so it is granted even if the inventory is full). Set to 0 to disable.") },
            { "自恋狂|化妆盒-物品", ("makeupBoxItem", "[Makeup Box] Prefab name of the item granted. Default Sunscreen = sunscreen spray.") },
            { "自恋狂|精致-初始诅咒", ("exquisiteInitialCurse", "[Exquisite] Initial curse carried at the start (0.10 = 10 points). Default 0.10. Set to 0 to disable. Same mechanism as the Leader's Fate and other initial curses (absolute assignment + repeated correction); late joiners are topped up idempotently after reviving into place.") },
            { "自恋狂|精致-额外体力", ("exquisiteExtraStamina", "[Exquisite] Extra stamina gained each time 1 sunscreen spray is used up (0.30 = 30 points). Default 0.30.") },
            { "自恋狂|精致-状态额外体力", ("exquisiteStatusExtraStamina", "[Exquisite] Extra stamina gained each time self gains the sunscreen status (applying the vanilla Sunscreen status via sunscreen spray, including refreshes) (0.20 = 20 points). Default 0.20. Set to 0 to disable.") },
            { "自恋狂|精致-状态额外体力冷却", ("exquisiteStatusExtraStaminaCooldown", "[Exquisite] Cooldown (seconds) for gaining extra stamina each time the sunscreen status is gained. Default 5. The sunscreen status is refreshed repeatedly while it lasts (every refresh triggers a gain), so to prevent high-frequency extra stamina farming, the same player settles only once per cooldown. Set to 0 or negative to disable cooldown (no rate limit).") },
            { "自恋狂|化学中毒-石化", ("chemicalPoisonPetrify", "[Chemical Poisoning] Petrify added each time 1 sunscreen spray is used up (0.10 = 10 points). Default 0.10. Set to 0 to disable.") },

            // ===== 独狼 =====
            { "独狼|启用职业", ("enabled", "Whether to enable the Lone Wolf class.") },
            { "独狼|最大人数", ("maxPlayers", "Maximum number of Lone Wolves assigned in a match. 0 = unlimited. Default 1.") },
            { "独狼|最小人数", ("minPlayers", "Minimum number of Lone Wolves assigned in a match (used to fill first during random assignment). Default 0.") },
            { "独狼|抽取权重", ("weight", "Weight for the Lone Wolf to be drawn during random assignment. Default 10.") },
            { "独狼|独行-间隔", ("soloInterval", "[Lone Road] When there is no other player nearby (no other living player within self's solo radius), gain extra stamina every this many seconds (seconds). Default 30. Set to 0 to disable.") },
            { "独狼|独行-半径", ("soloRadius", "[Lone Road] Distance (meters) for judging no one nearby, centered on the Lone Wolf; being alone means no other player within this radius. Default 50.") },
            { "独狼|独行-额外体力", ("soloExtraStamina", "[Lone Road] Extra stamina gained per solo settlement (0.10 = 10 points). Default 0.10. Set to 0 to disable.") },
            { "独狼|同伴-半径", ("companionRadius", "[Lone Road] Distance (meters) for judging someone nearby, centered on the Lone Wolf; any other player within this radius triggers drowsy. Default 15.") },
            { "独狼|同伴-困倦间隔", ("companionDrowsyInterval", "[Lone Road] When a player is nearby, apply drowsy every this many seconds (seconds). Default 3. Set to 0 to disable.") },
            { "独狼|同伴-困倦", ("companionDrowsy", "[Lone Road] Drowsy applied each time when a player is nearby (0.025 = 2.5 points). Default 0.025. Set to 0 to disable.") },

            // ===== 炮手 =====
            { "炮手|启用职业", ("enabled", "Whether to enable the Gunner class.") },
            { "炮手|最大人数", ("maxPlayers", "Maximum number of Gunners assigned in a match. 0 = unlimited. Default 1.") },
            { "炮手|最小人数", ("minPlayers", "Minimum number of Gunners assigned in a match (used to fill first during random assignment). Default 0.") },
            { "炮手|抽取权重", ("weight", "Weight for the Gunner to be drawn during random assignment. Default 10.") },
            { "炮手|开炮-每层大炮数", ("fireCannonPerLevelCount", "[Fire Cannon] Number of ScoutCannonItem automatically gained on entering each new level (default 1). Placed into an empty inventory slot first; if no slot is free, it is not granted this time and retried in later frames. Set to 0 to disable.") },
            { "炮手|开炮-大炮间隔", ("fireCannonInterval", "[Fire Cannon] Gain one extra ScoutCannonItem every this many seconds (seconds). Default 180 (3 minutes). Set to 0 to disable.") },
            { "炮手|开炮-大炮数", ("fireCannonCount", "[Fire Cannon] Number of ScoutCannonItem gained at each cannon interval (default 1).") },
            { "炮手|炸膛-炸药", ("barrelBurstDynamite", "[Barrel Burst] Number of Dynamite gained each time self takes injury (injury status increased versus the previous round) (default 1). Placed into an empty inventory slot first; if all 3 slots are full, placed into the main hand and forced to be held. Set to 0 to disable.") },

            // ===== 乐队成员 =====
            { "乐队成员|启用职业", ("enabled", "Whether to enable the Band class.") },
            { "乐队成员|最大人数", ("maxPlayers", "Maximum number of Band members assigned this run. 0 = unlimited. Default 5.") },
            { "乐队成员|最小人数", ("minPlayers", "Minimum number of Band members assigned this run (used to prioritize filling when randomly assigning). Default 0.") },
            { "乐队成员|抽取权重", ("weight", "Weight of the Band class when randomly assigning. Default 5.") },
            { "乐队成员|乐器-不变权重", ("instrumentKeepWeight", "[Instrument] Weight of keeping the item unchanged when picking up an item (default 50).") },
            { "乐队成员|乐器-小号权重", ("instrumentBugleWeight", "[Instrument] Weight of turning a picked-up item into a Bugle (default 30).") },
            { "乐队成员|乐器-号角权重", ("instrumentHornWeight", "[Instrument] Weight of turning a picked-up item into the Scoutmaster's Bugle (Bugle_Scoutmaster Variant) (default 10).") },
            { "乐队成员|乐器-友谊喇叭权重", ("instrumentFriendshipHornWeight", "[Instrument] Weight of turning a picked-up item into the Friendship Horn (Bugle_Magic) (default 10).") },
            { "乐队成员|乐器-黑名单", ("instrumentBlacklist", "[Instrument] Pickup replacement blacklist (comma-separated prefab names): matching items are never replaced with an instrument. By default excludes Mushroom Glow, the three instruments themselves, the Flare, and the 5 Scout amulets.") },
            { "乐队成员|乐器-检测间隔", ("instrumentCheckInterval", "[Instrument] How often (in seconds) the instruments carried in the 3 inventory slots are scanned. Default 30. Set to 0 to disable.") },
            { "乐队成员|乐器-小号额外体力", ("instrumentBugleExtraStamina", "[Instrument] Extra stamina added for each Bugle carried when detected (0.025 = 2.5 points). Default 0.025.") },
            { "乐队成员|乐器-号角额外体力", ("instrumentHornExtraStamina", "[Instrument] Extra stamina added for each Scoutmaster's Bugle (Bugle_Scoutmaster Variant) carried when detected (0.05 = 5 points). Default 0.05.") },
            { "乐队成员|乐器-友谊喇叭额外体力", ("instrumentFriendshipHornExtraStamina", "[Instrument] Extra stamina added for each Friendship Horn (Bugle_Magic) carried when detected (0.05 = 5 points). Default 0.05.") },
            { "乐队成员|演奏-单次半径", ("performanceSingleRadius", "[Performance] Effect radius (in meters, excluding self) per single blow. Default 15.") },
            { "乐队成员|演奏-单次额外体力", ("performanceSingleExtraStamina", "[Performance] Extra stamina granted to other players within the radius per blow (0.025 = 2.5 points). Default 0.025. Set to 0 to disable.") },
            { "乐队成员|演奏-冷却", ("performanceCooldown", "[Performance] Cooldown / deduplication window (in seconds) for the Bugle's single-blow effect. Default 1. Set to 0 to disable deduplication.") },
            { "乐队成员|演奏-号角自身额外体力", ("performanceHornSelfExtraStamina", "[Performance] Extra stamina added to self when blowing the Scoutmaster's Bugle (Bugle_Scoutmaster Variant) (0.025 = 2.5 points). Default 0.025. Set to 0 to disable.") },
            { "乐队成员|演奏-困倦每当吹响次数", ("performanceDrowsyEveryCount", "[Performance] After how many cumulative blows (Bugle / Horn / Friendship Horn combined) drowsy is applied to self once. Default 4. Set to 0 to disable.") },
            { "乐队成员|演奏-困倦量", ("performanceDrowsyAmount", "[Performance] Drowsy added to self for every performanceDrowsyEveryCount cumulative blows (0.05 = 5 points). Default 0.05.") },
            { "乐队成员|乐队-间隔", ("bandIntervalSeconds", "[Band] How often (in seconds) the effect is settled based on the number of nearby other Band members. Default 30. Set to 0 to disable.") },
            { "乐队成员|乐队-半径", ("bandRadius", "[Band] Distance (in meters) used to scan for nearby other Band members. Default 15.") },
            { "乐队成员|乐队-额外体力", ("bandExtraStamina", "[Band] Extra stamina added per nearby other Band member (0.05 = 5 points). Default 0.05.") },
            { "乐队成员|乐队-清除困倦", ("bandClearDrowsy", "[Band] Drowsy cleared per nearby other Band member (0.30 = 30 points). Default 0.30.") },
            { "乐队成员|乐队-半径加成", ("bandRadiusBonus", "[Band] Meters added to the [Performance] radius per nearby other Band member. Default 5.") },
            { "乐队成员|乐队-半径加成上限", ("bandRadiusBonusCap", "[Band] Cap (in meters) on the [Performance] radius bonus. Default 20.") },
            { "乐队成员|转职-启用", ("transferEnabled", "Whether to enable the [Band] supplementary effect: players who carry an instrument near a Band member for a long time may convert to the Band class.") },
            { "乐队成员|转职-物品", ("transferItems", "[Band] Instrument prefab names (comma-separated) required to trigger the conversion check: the condition is met when at least 1 of the player's 3 inventory slots holds any of them. Default Bugle, the Scoutmaster's Bugle (Bugle_Scoutmaster Variant), the Friendship Horn (Bugle_Magic).") },
            { "乐队成员|转职-半径", ("transferRadius", "[Band] Distance (in meters) used to determine that a Band member is nearby. Default 5.") },

            { "乐队成员|转职-检测间隔", ("transferCheckInterval", "[Band] Check interval (in seconds) for the supplementary effect. Default 30. Set to 0 to disable this effect.") },
            { "乐队成员|转职-连续次数", ("transferStreakCount", "[Band] Number of consecutive successful checks required before entering the chance-based conversion check. Default 2 (i.e. about 2 x transferCheckInterval seconds of consecutive success); no check is performed while the condition is not continuously met, to save performance.") },
            { "乐队成员|转职-概率", ("transferChance", "[Band] Chance (0.10 = 10%) of immediately converting to a Band member, checked once per transferCheckInterval seconds after the condition is met. Default 0.10. This conversion is triggered by the passive effect, costs nothing, is not limited by the conversion count, and bypasses the maxPlayers limit.") },
            { "乐队成员|体弱-初始诅咒", ("frailtyInitialCurse", "[Frailty] Initial curse value at the start of the run (0.20 = 20 points). Default 0.20. Set to 0 to disable. Uses the same mechanism as the Leader's Fate and other initial curses (absolute assignment + repeated correction); late joiners are idempotently topped up after they revive in place.") },

            // ===== 残魂 =====
            { "残魂|启用职业", ("enabled", "Whether to enable the Lead Miles Soul class.") },
            { "残魂|最大人数", ("maxPlayers", "Maximum number of Miles Souls assigned this run. 0 = unlimited. Default 1.") },
            { "残魂|最小人数", ("minPlayers", "Minimum number of Miles Souls assigned this run (used to prioritize filling when randomly assigning). Default 0.") },
            { "残魂|抽取权重", ("weight", "Weight of the Miles Soul when randomly assigning. Default 10.") },
            { "残魂|受诅残魂-初始诅咒", ("cursedSoulInitialCurse", "[Cursed Soul] Initial curse value at the start of the run (0.15 = 15 points). Default 0.15. Set to 0 to disable. Uses the same mechanism as the Leader's Fate and other initial curses (absolute assignment + repeated correction); late joiners are idempotently topped up after they revive in place.") },
            { "残魂|受诅残魂-保护启用", ("cursedSoulProtectionEnabled", "[Cursed Soul] Whether curse protection is enabled: other than own class effects and Mage - Magic Scroll - Purify, any reduction of own curse by any means is forcibly restored to the latest recorded value. Default true.") },
            { "残魂|受诅残魂-检测间隔", ("cursedSoulCheckInterval", "[Cursed Soul] How often (in seconds) it checks whether own curse has been externally reduced. Default 1.") },
            { "残魂|受诅残魂-免疫潘多拉", ("cursedSoulImmunePandora", "[Cursed Soul] Whether immune to Pandora's Child's [Pandora] effect (Pandora's box is not applied). Default true. Shares the Pandora entry guard with the Saint's [Transcendence].") },
            { "残魂|受诅残魂-仅海滩可成为", ("cursedSoulShoreOnly", "[Cursed Soul] Whether to restrict this class to only being obtainable on the first-level beach (Shore biome): after lighting the beach campfire and entering level 2 (Rainforest / jungle mushroom etc.), new late-joining players and class conversions of players present can no longer become a Miles Soul (already assigned souls are unaffected; only new ones are blocked). Default true.") },
            { "残魂|众魂阻挠-每层诅咒", ("soulHindrancePerLevelCurse", "[Soul Hindrance] Curse added to self each time a new level is entered (0.05 = 5 points). Default 0.05. Not added when entering the Peak biome or the Void biome.") },
            { "残魂|众魂阻挠-触发次数", ("soulHindranceTriggerCount", "[Soul Hindrance] After how many cumulative uses of Scout gem items (Perseverance / Initiative / Hospitality / Ambition combined), 1 Scoutmaster is spawned outside own radius. Default 13. Set to 0 to disable.") },
            { "残魂|众魂阻挠-生成距离", ("soulHindranceSpawnDistance", "[Soul Hindrance] Scoutmaster spawn distance: spawned beyond this distance from self in a random direction (meters). Default 30.") },
            { "残魂|众魂阻挠-追击时间", ("soulHindranceChaseDuration", "[Soul Hindrance] Duration (in seconds) the Scoutmaster is forced to chase after spawning; after this it reverts to vanilla AI. Default 30.") },
            { "残魂|封印之力-启用", ("sealPowerEnabled", "[Seal Power] Master switch. When on, any item except special items vanishes immediately when picked up. Default true.") },
            { "残魂|封印之力-特殊物品", ("sealPowerSpecialItems", "[Seal Power] Special item whitelist (comma-separated prefab names): these items can still be picked up normally. Default = Mushroom Glow, Flare, the Scout's Perseverance / Initiative / Hospitality / Ambition / Honor, Strange Gem, Backpack, Funny Backpack.") },
            { "残魂|封印之力-客机判定阈值", ("sealPowerClientDetectThreshold", "[Seal Power] Petrify-value threshold (points) for detecting a client player using a Scout gem item. Reason: direct use of a Scout gem is a local action on the user's client and does not broadcast an RPC, so the host cannot detect it directly. Therefore a heuristic is used for clients: when a player is holding a Scout gem item (CharacterData.currentItem) and their petrify value increases by >= this threshold at once, it counts as using that gem once. Default 2.5: touching the Furnace / Bog special stones adds exactly +2.5 each time (no trigger), while each gem use adds more than 2.5 petrify (trigger). Set to 0 or negative to disable this client detection channel (client gem use will then not be detected).") },
            { "残魂|封印之力-客机判定间隔", ("sealPowerClientDetectInterval", "[Seal Power] Polling interval (in seconds) for the client holding-a-gem + petrify-increase heuristic. Default 0.5.") },
            { "残魂|封印之力-客机判定冷却", ("sealPowerClientDetectCooldown", "[Seal Power] Cooldown (in seconds) after a client heuristic check hits: the same gem of the same player is not counted again within this cooldown, preventing continuously-increasing-petrify gems from being triggered repeatedly. The cooldown is timed per player + gem; switching to another gem is unaffected. Default 1.") },
            { "残魂|毅力-石化", ("perseverancePetrify", "[Perseverance] Petrify immediately reduced after each use of the Scout's Perseverance (Amulet_Healing) (0.10 = 10 points). Default 0.10.") },
            { "残魂|毅力-饥饿", ("perseveranceHunger", "[Perseverance] Hunger immediately reduced after each use (0.10 = 10 points). Default 0.10.") },
            { "残魂|毅力-首拾诅咒", ("perseveranceFirstPickupCurse", "[Perseverance] Curse reduced on the first pickup this run (0.05 = 5 points). Default 0.05.") },
            { "残魂|进取-石化", ("initiativePetrify", "[Initiative] Petrify immediately reduced after each use of the Scout's Initiative (Amulet_SuperJump) (0.05 = 5 points). Default 0.05.") },
            { "残魂|进取-饥饿", ("initiativeHunger", "[Initiative] Hunger immediately reduced after each use (0.05 = 5 points). Default 0.05.") },
            { "残魂|进取-额外体力", ("initiativeExtraStamina", "[Initiative] Extra stamina immediately added after each use (0.05 = 5 points). Default 0.05. Set to 0 to disable.") },
            { "残魂|进取-首拾诅咒", ("initiativeFirstPickupCurse", "[Initiative] Curse reduced on the first pickup this run (0.05 = 5 points). Default 0.05.") },
            { "残魂|盛情-石化", ("hospitalityPetrify", "[Hospitality] Petrify immediately reduced after each use that successfully copied an item (Scout's Hospitality Amulet_Clone) (0.20 = 20 points). Default 0.20.") },
            { "残魂|盛情-饥饿", ("hospitalityHunger", "[Hospitality] Hunger immediately reduced after each use that successfully copied an item (0.10 = 10 points). Default 0.10.") },
            { "残魂|盛情-额外体力", ("hospitalityExtraStamina", "[Hospitality] Extra stamina immediately added after each use that successfully copied an item (0.20 = 20 points). Default 0.20. Set to 0 to disable.") },
            { "残魂|盛情-首拾诅咒", ("hospitalityFirstPickupCurse", "[Hospitality] Curse reduced on the first pickup this run (0.05 = 5 points). Default 0.05.") },
            { "残魂|野心-石化", ("ambitionPetrify", "[Ambition] Petrify immediately reduced after each use of the Scout's Ambition (Amulet_InfiniteStamina) (0.25 = 25 points). Default 0.25.") },
            { "残魂|野心-饥饿", ("ambitionHunger", "[Ambition] Hunger immediately reduced after each use (0.10 = 10 points). Default 0.10.") },
            { "残魂|野心-额外体力", ("ambitionExtraStamina", "[Ambition] Extra stamina immediately added after each use (0.25 = 25 points). Default 0.25.") },
            { "残魂|野心-首拾诅咒", ("ambitionFirstPickupCurse", "[Ambition] Curse reduced on the first pickup this run (0.05 = 5 points). Default 0.05.") },
            { "残魂|童军力量-诅咒", ("scoutPowerCurse", "[Scout Power] Curse additionally reduced after all four Scout gem items have been picked up (0.05 = 5 points), and all negative statuses other than curse (including petrify) are cleared. Default 0.05.") },
            { "残魂|零号守则-毅力助人", ("ruleZeroPerseveranceHelp", "[Rule Zero] When feeding the Scout's Perseverance to another player who is unconscious (downed but not dead): the petrify added to self by this use is cleared by an equal amount (net change of 0), and this use does not count toward the [Soul Hindrance] counter. Note the three cases (only Perseverance distinguishes them): self-use = Seal Power (-10 petrify / -10 hunger); feeding a non-unconscious other player = no class effect (vanilla petrify gain applies and it still counts); feeding an unconscious player = this entry. Default true.") },
            { "残魂|零号守则-额外体力", ("ruleZeroExtraStamina", "[Rule Zero] Extra stamina added to self when feeding Perseverance to an unconscious (downed but not dead) player, in addition to clearing the petrify added this time by an equal amount (0.30 = 30 points). Default 0.30. Set to 0 to disable.") },
            { "残魂|零号守则-无敌物品", ("ruleZeroInvincibleItem", "[Rule Zero] Invincibility-effect item applied to self when someone becomes unconscious (default FortifiedMilk). Leave empty to apply no invincibility effect (teleport only).") },
            { "残魂|零号守则-传送冷却", ("ruleZeroTeleportCooldown", "[Rule Zero] Trigger cooldown (in seconds) for unconscious -> invincibility + teleport to the unconscious player. Default 10. Set to 0 to disable the cooldown.") },
            { "残魂|零号守则-死亡损伤", ("ruleZeroDeathInjury", "[Rule Zero] Injury added to self for each player who dies (0.10 = 10 points). Default 0.10.") },
            { "残魂|零号守则-附近玩家-间隔", ("ruleZeroNearbyPlayersInterval", "[Rule Zero] How often (in seconds) the number of players within the radius around self is checked. Default 30. Set to 0 to disable.") },
            { "残魂|零号守则-附近玩家-半径", ("ruleZeroNearbyPlayersRadius", "[Rule Zero] Radius (in meters) of the above check. Default 30.") },
            { "残魂|零号守则-附近玩家-额外体力", ("ruleZeroNearbyPlayersExtraStamina", "[Rule Zero] Extra stamina added to self for each player within the check radius (excluding self) (0.05 = 5 points). Default 0.05. Example: 4 players within the radius -> +0.20 (20 points) at once.") },
            { "残魂|封印解放-启用", ("sealReleaseEnabled", "[Seal Release] Whether enabled: after releasing the Scoutmaster's soul at the Void, clears all negative statuses of all players present (including curse and petrify) and adds extra stamina. Default true.") },
            { "残魂|封印解放-额外体力", ("sealReleaseExtraStamina", "[Seal Release] Extra stamina granted to each player present on release (1 = 100 points). Default 1.") },

            // ===== 区 =====
            { "区|启用职业", ("enabled", "Whether to enable the Qu class.") },
            { "区|最大人数", ("maxPlayers", "Maximum number of Qu assigned this run. 0 = unlimited. Default 4. [Many Qu] applies bonuses based on the number of living Qu within own radius (see manyQuThresholdRadius), including self (>=3 / >=4), and [Blockchain] forcibly converts players with excess spores into Qu, which requires several Qu to be near each other, so the default is 4.") },
            { "区|最小人数", ("minPlayers", "Minimum number of Qu assigned this run (used to prioritize filling when randomly assigning). Default 0.") },
            { "区|抽取权重", ("weight", "Weight of the Qu class when randomly assigning. Default 10.") },
            { "区|攀爬-启用", ("climbEnabled", "[!? Qu Qu?!] Whether to enable the climbing-is-always-slippery-as-in-rainforest-rain effect. Default true. In vanilla, climb speed and climb stamina cost multiplier are both resolved on the climber's own client (data.climbMod is not network-synced and is overwritten every frame by the owner from a local raycast), so the host cannot override them -> slower speed was abandoned. It is now implemented as periodic forced release (see the next two entries), which equivalently increases stamina cost by forcing the player to re-grip the wall and climb the same height again.") },
            { "区|攀爬-间隔", ("climbIntervalSeconds", "[!? Qu Qu?!] During climbing, how often (in seconds) the climb is forcibly interrupted. Default 0.5. Set to 0 or negative to disable. After the interruption the character releases (falls / must re-grip to resume climbing), equivalently consuming extra stamina. The timer only accumulates while climbing: once interrupted (isClimbing becomes false) it resets, so it does not run idle after release, and only triggers again after the player re-grips and climbs the full interval again.") },
            { "区|攀爬-忽略攀爬物", ("climbIgnoreClimbables", "[!? Qu Qu?!] While climbing, whether using placed/mounted climbables (vines / ropes / anti-gravity ropes / chains / pitons) does not trigger the forced release. Default true. true = only natural rock walls (vanilla isClimbing) are slippery and release; using the above climbables (ropes / anti-gravity ropes / chains -> isRopeClimbing; vines -> isVineClimbing; pitons hammered in that become climbing spikes / pickaxe -> hanging on ClimbHandle) does not release. false = any climbing (natural rock / rope / vine) releases.") },
            { "区|死亡生成虫儿-启用", ("deathSpawnBugEnabled", "[!? Qu Qu?!] When a Qu truly dies, whether a cooked Early Worm is spawned at the corpse. Default true.") },
            { "区|分解者-启用", ("decomposerEnabled", "[Decomposer] Whether enabled: picking up an item from the item pool below makes the item vanish and lowers own hunger. Default true.") },
            { "区|分解者-饥饿", ("decomposerHunger", "[Decomposer] Hunger reduced from self each time it triggers (0.05 = 5 points, applied as a negative). Default 0.05.") },
            { "区|分解者-物品池", ("decomposerItemPool", "[Decomposer] List of items that are decomposed immediately on pickup (comma-separated prefab names). Default = the four banana peels, Wood Stick, Torch, the three poisonous mushrooms (the poisonous variants of the Trumpet Mushroom / Silver Needle Mushroom / Bun Mushroom), Bounce Shroom, Trampoline Shroom, Cloud Shroom, Curvy Shroom, Elixir Shroom, Cactus, Magic Bean, Guidebook, Scroll, Book of Bones. Warning: torn-off book pages (including the pages generated by using a scroll) do not need to be listed here: their prefab names all start with GuidebookPage (observed as GuidebookPage_0_Intro / GuidebookPage_3_Revival / GuidebookPage_10_Sleepy / GuidebookPage_7_BurningSun ..., numbering and names change between versions), and the code matches them uniformly by that prefix, so GuidebookPage / GuidebookPageScroll Variant in this list are for documentation only. Names that are wrong or not implemented are skipped automatically.") },
            { "区|区块链-启用", ("blockchainEnabled", "[Blockchain] Whether enabled. Default true.") },
            { "区|区块链-间隔", ("blockchainIntervalSeconds", "[Blockchain] How often (in seconds) the settlement of clear own spores + add spores to nearby other players + infection check happens. Default 7.") },
            { "区|区块链-自身清除孢子", ("blockchainSelfClearSpores", "[Blockchain] Amount of spores cleared from self each settlement (1 = 100 points, enough to empty). Default 1. Set to 0 to disable.") },
            { "区|区块链-同伴孢子", ("blockchainAllySpores", "[Blockchain] Spores added each settlement to all players within the radius except other Qu (0.025 = 2.5 points). Default 0.025. Multiple Qu do not stack: a player is added to once as long as any living Qu is within 10 meters, rather than stacking per Qu.") },
            { "区|区块链-作用半径", ("blockchainRadius", "[Blockchain] Effect radius (in meters): other players within the radius gain spores, and players within the radius with excess spores are forcibly converted to Qu. Default 10.") },
            { "区|区块链-喂食孢子", ("blockchainFeedSpores", "[Blockchain] Spores additionally added to the fed player each time a Qu feeds another player 1 Early Worm (cooked or not) (0.15 = 15 points). Default 0.15.") },
            { "区|区块链-传染启用", ("blockchainInfectEnabled", "[Blockchain] Whether players whose spore value reaches the threshold and who are within the radius are forcibly converted to Qu. Default true.") },
            { "区|区块链-传染阈值", ("blockchainInfectThreshold", "[Blockchain] Spore threshold required for infection (0.5 = 50 points). Default 0.5.") },
            { "区|区块链-奖励虫儿", ("blockchainRewardBug", "[Blockchain] Whether all Qu on the field each gain 1 Early Worm each time another player is successfully infected into a Qu. Default true.") },
            { "区|好多区-启用", ("manyQuEnabled", "[Many Qu] Whether enabled. Default true.") },
            { "区|好多区-触发次数", ("manyQuTriggerCount", "[Many Qu] For every this many triggers of [Decomposer] on self, 1 Early Worm is gained (counted separately per player). Default 5. Set to 0 to disable.") },
            { "区|好多区-间隔", ("manyQuIntervalSeconds", "[Many Qu] How often (in seconds) the worm / Qu count bonus is settled. Default 60.") },
            { "区|好多区-减饥饿", ("manyQuHungerReduction", "[Many Qu] Hunger reduced from self per worm or nearby Qu (0.025 = 2.5 points). Default 0.025.") },
            { "区|好多区-额外体力", ("manyQuExtraStamina", "[Many Qu] Extra stamina added to self per worm or nearby Qu (0.025 = 2.5 points). Default 0.025.") },
            { "区|好多区-区半径", ("manyQuQuRadius", "[Many Qu] Qu within this many meters of self also count toward the bonus (meters). Default 30.") },
            { "区|好多区-阈值半径", ("manyQuThresholdRadius", "[Many Qu] Radius (in meters) used to count the number of living Qu within own radius (including self) for the speedup / infinite stamina threshold check. Default 20. (This is a different radius from manyQuQuRadius 30m above: the latter is used to compute the number of stacks, this one to decide the speedup / infinite stamina.)") },
            { "区|好多区-最大层数", ("manyQuMaxStacks", "[Many Qu] Maximum number of stacks the bonus can accumulate. Default 4. Stacks = number of Early Worms in the inventory + number of Qu within own radius (see manyQuQuRadius) excluding self; capped at this value when exceeded (each stack = the hunger of manyQuHungerReduction plus the extra stamina of manyQuExtraStamina). Set to 0 or negative = no stack limit.") },
            { "区|好多区-加速虫儿数", ("manyQuSpeedBugCount", "[Many Qu] When the number of Early Worms in the inventory reaches this value, an extra speedup effect is granted. Default 3.") },
            { "区|好多区-加速区数", ("manyQuSpeedQuCount", "[Many Qu] When the number of living Qu within own manyQuThresholdRadius (including self) reaches this value, an extra speedup effect is granted. Default 3.") },
            { "区|好多区-无限体力区数", ("manyQuInfiniteStaminaQuCount", "[Many Qu] When the number of living Qu within own manyQuThresholdRadius (including self) reaches this value, an extra infinite stamina effect is granted. Default 4.") },
            { "区|区毒不食子-启用", ("quPoisonEnabled", "[Qu Poison] Whether enabled. Default true.") },
            { "区|区毒不食子-诅咒", ("quPoisonCurse", "[Qu Poison] Curse added to self each time a Qu eats 1 Early Worm (cooked or not) (0.10 = 10 points). Default 0.10.") },

            // ===== 太空人 =====
            { "太空人|启用职业", ("enabled", "Whether to enable the Astronaut class.") },
            { "太空人|最大人数", ("maxPlayers", "Maximum number of players the Astronaut is assigned to. Set to 0 for unlimited.") },
            { "太空人|最小人数", ("minPlayers", "Minimum number of players the Astronaut is assigned to. This class is prioritized to fill up when there are too few.") },
            { "太空人|抽取权重", ("weight", "Weight of the Astronaut when randomly assigning.") },
            { "太空人|轻飘飘-初始气球数", ("floatyInitialBalloonCount", "[Floaty] Number of balloons tied to the Astronaut at the start of the run. Default 2. Set to 0 to disable the initial balloons.") },
            { "太空人|轻飘飘-间隔", ("floatyIntervalSeconds", "[Floaty] How often (in seconds) balloons are tied to this Astronaut again. Default 120 (2 minutes). Set to 0 to disable periodic balloon tying.") },
            { "太空人|轻飘飘-每次气球数", ("floatyBalloonCountPerTime", "[Floaty] Number of balloons tied to this Astronaut at each floatyIntervalSeconds. Default 2.") },
            { "太空人|轻飘飘-拾取气球消失", ("floatyBalloonPickupVanishes", "[Floaty] When the Astronaut picks up a Balloon or BalloonBunch, whether the item vanishes (does not enter the inventory). Default true. If false, pickup behaves as in vanilla.") },
            { "太空人|飞起来-启用", ("takeoffEnabled", "[Takeoff] Whether enabled. Default true.") },
            { "太空人|飞起来-火箭背包概率", ("takeoffRocketpackChance", "[Takeoff] Chance (0.20 = 20%) of an item becoming a Rocketpack on pickup. When the roll succeeds: the picked-up item vanishes and 1 Rocketpack is spawned at the feet. Default 0.20. Set to 0 to disable this branch.") },
            { "太空人|飞起来-喷气背包概率", ("takeoffJetpackChance", "[Takeoff] Chance (0.10 = 10%) of an item becoming a Jetpack on pickup. The Rocketpack branch is rolled first; this branch is rolled only if that misses. On success the picked-up item vanishes and a Jetpack is spawned at the feet. Default 0.10. Set to 0 to disable this branch.") },
            { "太空人|飞起来-对食物物品也生效", ("takeoffAffectsFoodItems", "[Takeoff] Whether food items also take part in the chance change. Default false. Requirement: picking up a non-food item (and not in the special item blacklist) has a chance to become a Rocketpack / Jetpack; picking up a food item or an item in the special item blacklist always stays unchanged and no chance roll is made. Food items = items with the Berry / Mushroom / PackagedFood tag, or CookedAmount >= 1 (cooked). Change to true only if you want even food to possibly become a backpack (this deviates from the requirement).") },
            { "太空人|飞起来-特殊物品黑名单", ("takeoffSpecialItemBlacklist", "[Takeoff] Prefab names of special items that are unaffected (never turned into a backpack), comma-separated. Default: Mushroom Glow, Rocketpack, Jetpack, Flare, Strange Gem, the Scout's Perseverance / Initiative / Hospitality / Ambition (the four amulets), the Scout's Honor ScoutsHonor.") },
            { "太空人|太空食品安全-中毒", ("spaceFoodSafetyPoison", "[Space Food Safety] Poison value added each time the Astronaut eats an unqualified food (0.10 = 10 points). Qualified = packaged food (PackagedFood tag) or cooked food (CookedAmount >= 1). Items in the blacklist are exempt and do not trigger poison (not including Mushroom Glow, Cure-All). Default 0.10. Set to 0 to disable.") },
            { "太空人|太空食品安全-黑名单", ("spaceFoodSafetyBlacklist", "[Space Food Safety] Eating these items does not trigger poison (prefab names, comma-separated). Default Mushroom Glow / Cure-All - i.e. Mushroom Glow and Cure-All are not included. Leave empty to exempt no items (Mushroom Glow and Cure-All will then also trigger poison).") },
            { "太空人|NASA-间隔", ("nasaIntervalSeconds", "[NASA] How often (in seconds) the hot / cold reduction is settled. Default 5.") },
            { "太空人|NASA-炎热", ("nasaHot", "[NASA] Hot value reduced from this Astronaut each time (0.05 = 5 points). Default 0.05. Set to 0 to disable.") },
            { "太空人|NASA-寒冷", ("nasaCold", "[NASA] Cold value reduced from this Astronaut each time (0.05 = 5 points). Default 0.05. Set to 0 to disable.") },
            { "太空人|NASA-额外增加", ("nasaExtraIncrease", "[NASA] Additional amount of the same status added each time this Astronaut gains (an increase of) cobweb / flytrap / curse (0.025 = 2.5 points). That is: for every X curse gained, an extra +2.5 curse is added; likewise for cobweb / flytrap. Default 0.025. Set to 0 to disable.") },

            // ===== 榔王 =====
            { "榔王|启用职业", ("enabled", "Whether to enable the Langwang class.") },
            { "榔王|最大人数", ("maxPlayers", "Maximum number of players the Langwang is assigned to. Set to 0 for unlimited. Default 10. (The Langwang can forcibly convert other players into Langwang through [Quit If Not Eating], making it an infectious class, so by default the player count is relaxed to 10 like Daihao / Qu, not 1.) Note: the forced conversion of [Quit If Not Eating] is not limited by this cap.") },
            { "榔王|最小人数", ("minPlayers", "Minimum number of players the Langwang is assigned to. This class is prioritized to fill up when there are too few.") },
            { "榔王|抽取权重", ("weight", "Weight of the Langwang when randomly assigning. Default 5 (an infectious class, on the same tier as Daihao / Qu and lower than the 10 of normal classes).") },
            { "榔王|精品大果-发放间隔", ("premiumBerryGrantInterval", "[Premium Berry] How often (in seconds) 1 litchi berry is granted to each Langwang. Default 100. Placed into empty slots of the 3 inventory slots first; if the inventory is full, spawned at the feet. Set to 0 to disable granting.") },
            { "榔王|精品大果-青荔莓物品", ("premiumBerryGreenLitchiItem", "[Premium Berry] Item prefab name of the green litchi berry. Default Kingberry Green (green kingberry). Eating it grants the Langwang one speedup effect.") },
            { "榔王|精品大果-青荔莓权重", ("premiumBerryGreenLitchiWeight", "[Premium Berry] Weight of drawing the green litchi berry. Default 10.") },
            { "榔王|精品大果-黄荔莓物品", ("premiumBerryYellowLitchiItem", "[Premium Berry] Item prefab name of the yellow litchi berry. Default Kingberry Yellow (yellow kingberry). Eating it grants the Langwang one infinite stamina effect.") },
            { "榔王|精品大果-黄荔莓权重", ("premiumBerryYellowLitchiWeight", "[Premium Berry] Weight of drawing the yellow litchi berry. Default 5.") },
            { "榔王|荔莓物品", ("litchiBerryItems", "Prefab names (comma-separated) treated as litchi berry in [Addiction] and [Quit If Not Eating]. Default: Kingberry Green / Kingberry Yellow / Kingberry Purple (the kingberry series). If this does not match the in-game litchi berry naming, fill in the real prefab names here (including the green / yellow litchi berry).") },
            { "榔王|上瘾-每次困倦", ("addictionDrowsyPerEat", "[Addiction] Drowsy value added each time the Langwang eats a non-litchi-berry food (0.30 = 30 points). Default 0.30. Set to 0 to disable.") },
            { "榔王|上瘾-未食用间隔", ("addictionNoEatInterval", "[Addiction] Number of seconds after the last litchi berry eaten before drowsy starts increasing continuously. Default 300.") },
            { "榔王|上瘾-检查间隔", ("addictionCheckInterval", "[Addiction] How often (in seconds) drowsy is settled after the timeout. Default 5.") },
            { "榔王|上瘾-困倦", ("addictionDrowsy", "[Addiction] Drowsy value added each settlement after the timeout (0.05 = 5 points). Default 0.05. Set to 0 to disable.") },
            { "榔王|纤维化-损伤", ("fibrosisInjury", "[Fibrosis] Injury value added each time the Langwang eats any item (0.05 = 5 points). Default 0.05. Set to 0 to disable. (Except Mushroom Glow, Energy Drink, FortifiedMilk, Lollipop.)") },
            { "榔王|纤维化-黑名单", ("fibrosisBlacklist", "[Fibrosis] Eating these items does not trigger injury (prefab names, comma-separated). Default: Mushroom Glow (the class-conversion trigger item), Cure-All, Energy Drink, FortifiedMilk, Lollipop. Warning: Cure-All is also in the blacklist (one of the 5 items listed in the requirement), so 5 items are actually exempted; the parenthetical note in the effect description lists only 4 per the original requirement. Leave empty for no blacklist.") },
            { "榔王|没吃的赶紧戒-启用", ("quitWithoutFoodEnabled", "[Quit If Not Eating] When a Langwang exists this run, other players who eat litchi berries a specified number of times in a row are forcibly converted into Langwang. Default true.") },
            { "榔王|没吃的赶紧戒-连续次数", ("quitWithoutFoodStreakCount", "[Quit If Not Eating] Forced conversion triggers when the number of consecutive litchi berries eaten is greater than this value (streak count > this value). Default 3 (i.e. it triggers from the 4th consecutive time). Consecutive means no non-litchi-berry food is eaten in between; counted separately per player per run. Set to 0 or negative to disable.") },

            // ===== 程序员 =====
            { "程序员|启用职业", ("enabled", "Whether to enable the Programmer class.") },
            { "程序员|最大人数", ("maxPlayers", "Maximum number of players the Programmer is assigned to. Set to 0 for unlimited. Default 1.") },
            { "程序员|最小人数", ("minPlayers", "Minimum number of players the Programmer is assigned to. This class is prioritized to fill up when there are too few.") },
            { "程序员|抽取权重", ("weight", "Weight of the Programmer when randomly assigning. Default 10.") },
            { "程序员|BUG-间隔", ("bugIntervalSeconds", "[BUG] How often (in seconds) a random insect is gained. Default 180. Set to 0 to disable granting.") },
            { "程序员|BUG-蜱虫物品", ("bugTickItem", "[BUG] Item prefab name of the Tick. Default Bugfix.") },
            { "程序员|BUG-蜱虫权重", ("bugTickWeight", "[BUG] Weight of drawing the Tick. Default 70.") },
            { "程序员|BUG-蝎子物品", ("bugScorpionItem", "[BUG] Item prefab name of the Scorpion. Default Scorpion.") },
            { "程序员|BUG-蝎子权重", ("bugScorpionWeight", "[BUG] Weight of drawing the Scorpion. Default 20.") },
            { "程序员|BUG-早起虫儿物品", ("bugEarlyWormItem", "[BUG] Item prefab name of the Early Worm. Default EarlyWorm.") },
            { "程序员|BUG-早起虫儿权重", ("bugEarlyWormWeight", "[BUG] Weight of drawing the Early Worm. Default 10.") },
            { "程序员|BUG-蜱虫中毒", ("bugTickPoison", "[BUG] Poison value immediately added when the Tick is drawn (0.10 = 10 points). Default 0.10. Set to 0 to disable.") },
            { "程序员|BUG-蝎子中毒", ("bugScorpionPoison", "[BUG] Poison value immediately added when the Scorpion is drawn (0.25 = 25 points). Default 0.25. Set to 0 to disable.") },
            { "程序员|溢出-启用", ("overflowEnabled", "[Overflow] Whether enabled. Default true.") },
            { "程序员|溢出-上限", ("overflowCap", "[Overflow] Once extra stamina reaches this value it is no longer capped but taken modulo (100 = full, matching the in-game extra stamina cap). Default 100. Example: with 95 extra stamina, eating food that would add +10 gives (95+10) mod 100 = 5, and extra stamina becomes 5.") },
            { "程序员|熬夜-启用", ("stayUpLateEnabled", "[Stay Up Late] Whether enabled. Default true.") },
            { "程序员|熬夜-间隔", ("stayUpLateIntervalSeconds", "[Stay Up Late] How often (in seconds) it checks. Default 60. If it is night at the check (DayNightManager.isDay < 0.5), one Energy Drink effect is gained; drowsy caused by it is not additionally cleared after the speedup ends. Set to 0 to disable.") },
            { "程序员|开挂-启用", ("cheatEnabled", "[Cheat] Whether enabled. Default true.") },
            { "程序员|开挂-检测间隔", ("cheatNoTeammateCheckInterval", "[Cheat - No Teammates] How often (in seconds) it checks. Default 10. If there are no other players within own no teammate radius at the check, 1 negative status of self is randomly reduced. Set to 0 to disable.") },
            { "程序员|开挂-无队友半径", ("cheatNoTeammateRadius", "[Cheat - No Teammates] Radius (in meters) used to determine no other players. Default 30.") },
            { "程序员|开挂-削减量", ("cheatReduceAmount", "[Cheat - No Teammates] Amount by which 1 negative status is randomly reduced each time (0.025 = 2.5 points). Default 0.025. Set to 0 to disable.") },
            { "程序员|开挂-负面状态", ("cheatNegativeStatuses", "[Cheat - No Teammates] Negative statuses that can be randomly reduced (STATUSTYPE names, comma-separated). Default: Injury / Spores / Poison / Sleep / Cold / Hot.") },
            { "程序员|开挂-复制启用", ("cheatCopyEnabled", "[Cheat - Copy] Whether enabled. Default true.") },
            { "程序员|开挂-复制间隔", ("cheatCopyIntervalSeconds", "[Cheat - Copy] How often (in seconds) it checks. Default 180. If self has no negative status at the check (see cheatNegativeStatuses), 1 random class effect of a random other player present's current class is copied, lasting cheatCopyDuration seconds. Set to 0 to disable.") },
            { "程序员|开挂-复制时长", ("cheatCopyDuration", "[Cheat - Copy] Duration (in seconds) the copied class effect stays active. Default 180 (same as the copy interval, until the next check). For timed affliction effects like speedup / infinite stamina it is re-applied automatically within the window; for one-shot effects (granting items / applying statuses) it applies only once. Set to 0 for one-shot only, no re-application.") },
            { "程序员|开挂-复制提示", ("cheatCopyToast", "[Cheat - Copy] Whether an on-screen notice is shown when an effect is successfully copied (the same Toast as Mage effect notices). Default true.") },
        };
    }
}
