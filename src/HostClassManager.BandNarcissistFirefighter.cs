/*
 * Applies host-side class effects for the band, narcissist and firefighter classes, plus shared
 * helpers for inventory counts, nicknames and starting statuses. TickBand runs three timed band
 * scans. The resonance scan writes a per-player radius bonus into _bandRadiusBonus, and
 * OnBandBlowStarted reads it when a bugle is blown. The transfer scan keeps a per-player streak in
 * _bandTransferStreak. Firefighter rescue runs as a pipeline: PollDownedTransitions detects
 * awake-to-downed changes, OnPlayerDowned queues a RescueTask in _rescuePending, and TickRescue
 * warps the firefighter, then waits in _rescueAwaitCarry until the target is carried. All
 * per-player state is keyed by the ledger ID string rather than by the Character object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Zorro.Core;

namespace RollOfTheScout
{
    /// <summary>
    /// 房主运行的「状态管理者」：在关卡内监控玩家并根据规则施加状态。
    /// </summary>
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        // ─── 乐器类轮询 ───
        /// <summary>
        /// 乐器增益：给未阵亡的乐队成员，按身上小号 / 号角 / 友谊喇叭的件数叠加额外体力；
        /// 三种齐全再给一次加速。没带任何乐器时不记日志。
        /// </summary>
        private void DoBandInstrumentBonus(List<Character> characters)
        {
            // The per-piece amounts are read once at the start of each scan, so a config change
            // takes effect on the next scan.
            float baseStamina = ModConfig.Band.BugleExtraStamina.Value;      // 小号：基础额外体力
            float hornStamina = ModConfig.Band.ScoutmasterExtraStamina.Value; // 号角
            float magicStamina = ModConfig.Band.MagicExtraStamina.Value;      // 友谊喇叭

            foreach (Character c in characters)
            {
                // Only living band members are scanned. The class check comes first, so other
                // players never cost an inventory count.
                if (_ledger.GetClass(c) != ClassType.Band || IsDead(c)) continue;
                int bugles = CountItemInInventory(c, ItemNames.Bugle);            // 小号
                int horns = CountItemInInventory(c, ItemNames.BugleScoutmaster);  // 号角
                int magics = CountItemInInventory(c, ItemNames.BugleMagic);       // 友谊喇叭
                // Example: 2 bugles, 1 horn and no friendship horn, with per-piece amounts 0.1,
                // 0.2 and 0.3, gives 2×0.1 + 1×0.2 = 0.4, which the log prints as 40. Negative
                // config values can make the total negative, and only an exact zero skips the
                // boost.
                float stamina = bugles * baseStamina + horns * hornStamina + magics * magicStamina; // 身上小号、号角与友谊喇叭的叠加合计
                if (stamina != 0f) HostApi.BoostExtraStamina(c, stamina);
                // One of each kind is required. Three bugles with no horn gives stamina but no
                // sprint. This path passes -1f to GrantSprint in the slot where the rescue path
                // passes a configured amount.
                bool hasAllThree = bugles > 0 && horns > 0 && magics > 0; // 三种齐全才给加速
                if (hasAllThree) GrantSprint(c, "乐器", true, -1f);
                // Logging depends on the number of instruments carried, not on the stamina total,
                // so a member carrying instruments is logged even when every per-piece amount is
                // zero.
                if (bugles + horns + magics > 0)
                    Plugin.Log.LogInfo("[RollOfTheScout] 乐器：" + Nick(c)
                        + $" 身背 小号×{bugles} 号角×{horns} 友谊喇叭×{magics}，"
                        + $"额外体力+{stamina * 100f:0.#}" + (hasAllThree ? "，三种齐全获得一次加速。" : "。"));
            }
        }

        /// <summary>
        /// 乐队·共鸣：统计每名乐队成员 GroupRadius 米内其他存活乐队成员数 N；
        /// N>0 时额外体力 +GroupExtraStamina×N、困倦 -GroupClearDrowsy×N，
        /// 并把演奏半径加成 min( GroupRadiusBonus × N, GroupRadiusBonusCap ) 记进 _bandRadiusBonus[ID]，供 OnBandBlowStarted 使用。
        /// </summary>
        private void DoBandResonance(List<Character> characters)
        {
            // All five settings are read once per scan. The radius is clamped to at least 0 before
            // the proximity query.
            float radius = ModConfig.Band.GroupRadius.Value;
            float stamina = ModConfig.Band.GroupExtraStamina.Value;
            float clear = ModConfig.Band.GroupClearDrowsy.Value;
            float bonusPerMember = ModConfig.Band.GroupRadiusBonus.Value;
            float bonusCap = ModConfig.Band.GroupRadiusBonusCap.Value;
            foreach (Character c in characters)
            {
                // Unlike the instrument bonus, dead band members are not skipped here. They keep n
                // = 0, so their stored radius bonus is reset to 0 on this scan.
                if (_ledger.GetClass(c) != ClassType.Band) continue;
                string id = _ledger.IdOf(c);
                if (string.IsNullOrEmpty(id)) continue;
                int n = 0;
                if (!IsDead(c))
                {
                    // Only other living band members count toward n. The scanning member is
                    // excluded even though it lies at the query centre.
                    foreach (Character other in HostApi.GetCharactersInRadius(c.Center, Mathf.Max(0f, radius)))
                    {
                        if (other == null || other == c || IsDead(other)) continue;
                        if (_ledger.GetClass(other) == ClassType.Band) n++;
                    }
                }
                // Example with a per-member bonus of 2 and a cap of 5: n=1 gives 2, n=2 gives 4,
                // and n=3 gives min(6, 5) = 5. With n=0 the bonus is exactly 0.
                float extraRadius = n > 0 ? Mathf.Min(bonusPerMember * n, bonusCap) : 0f;
                _bandRadiusBonus[id] = extraRadius; // 不论大小都覆盖
                if (n > 0)
                {
                    // Stamina and drowsiness relief grow linearly with n and are not capped. For
                    // example, 0.05 stamina with n=3 adds 0.15. Drowsiness is lowered by passing
                    // the negated amount to ApplyStatus.
                    if (stamina != 0f) HostApi.BoostExtraStamina(c, stamina * n);
                    if (clear != 0f) HostApi.ApplyStatus(c, CharacterAfflictions.STATUSTYPE.Drowsy, -clear * n);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 乐队：{Nick(c)} 附近有 {n} 名乐队成员，"
                        + $"额外体力+{stamina * n * 100f:0.#}、清除困倦{clear * n * 100f:0.#}、"
                        + $"演奏半径+{extraRadius:0.#} 米。");
                }
            }
        }

        /// <summary>
        /// 乐队·转职：非乐队成员身上带有任一判定物品且附近（TransferRadius）有乐队成员；
        /// 连续达标 ≥ TransferStreakRequired 次后按 TransferChance 概率判定，命中即强制转为乐队成员。
        /// 判定间隔由 TickBand 的计时器把关，本函数只做一轮扫描。
        /// </summary>
        private void DoBandTransferChance(List<Character> characters)
        {
            if (!ModConfig.Band.TransferEnabled.Value) return;
            HashSet<string> items = BandTransferItems(); // 解析自配置「转职判定物品」，逗号分隔的预制体名
            if (items.Count == 0) return;               // 没填判定物品，转职判定不会起作用
            // Chance is clamped to [0,1] and the radius to at least 0. The required streak is at
            // least 1, so a zero or negative setting lets every qualifying scan roll.
            float chance = Mathf.Clamp01(ModConfig.Band.TransferChance.Value);
            float radius = Mathf.Max(0f, ModConfig.Band.TransferRadius.Value);
            int needed = Mathf.Max(1, ModConfig.Band.TransferStreakRequired.Value);
            foreach (Character c in characters)
            {
                // Null characters, characters without a photon view, dead players and current band
                // members never build a streak here.
                if (c == null || c.photonView == null || IsDead(c)) continue;
                if (_ledger.GetClass(c) == ClassType.Band) continue;
                string id = _ledger.IdOf(c);
                if (string.IsNullOrEmpty(id)) continue;

                bool hasItem = PlayerHasAnyInventoryItem(c, items);
                bool nearBand = hasItem ? HasOtherBandMemberNearby(c, radius) : false; // 没有判定物品时不做半径判定
                if (!hasItem || !nearBand)
                {
                    _bandTransferStreak[id] = 0; // 条件任一不满足：连续计数清零（重新起算）
                    continue;
                }

                // A missing entry leaves streak at 0, so the first qualifying scan records 1.
                _bandTransferStreak.TryGetValue(id, out int streak);
                streak++;
                _bandTransferStreak[id] = streak;
                // Example with needed = 3: qualifying scans 1 and 2 only count up. From scan 3
                // onward every qualifying scan rolls, and a hit needs Random.value below chance. A
                // failed roll keeps the streak growing, so later scans keep rolling without
                // starting over.
                if (streak < needed || chance <= 0f || UnityEngine.Random.value >= chance) continue;
                // The old class is captured before ForceAssign so ApplyClassChange and the log
                // receive it. If ForceAssign returns false, the streak is not reset and the next
                // qualifying scan rolls again.
                ClassType before = _ledger.GetClass(c);
                if (_ledger.ForceAssign(c, ClassType.Band)) // 强制改为乐队成员
                {
                    ApplyClassChange(c, id, before, ClassType.Band);
                    _bandTransferStreak[id] = 0;            // 命中后计数归零，需再度攒足
                    Plugin.Log.LogInfo($"[RollOfTheScout] 乐队·转职：{Nick(c)} 身背乐器且附近有乐队成员（已连续 {streak} 次检测），"
                        + $"职业 {ClassLedger.Describe(before)} → 乐队成员（{chance * 100f:0.#}% 判定命中）。");
                    ShowToast(Nick(c) + " 乐队·转职：" + ClassLedger.Describe(before) + " → 乐队成员");
                }
            }
        }

        /// <summary>把「转职判定物品」配置（逗号分隔的预制体名表）解析进集合；配置原文变化时整张表重建。</summary>
        private HashSet<string> BandTransferItems()
        {
            string raw = ModConfig.Band.TransferItems.Value;
            // The raw config text is compared by value. The list is re-parsed only when the text
            // changed since the last parse; otherwise the cached set is reused.
            if (raw != _bandTransferItemsRaw)
            {
                _bandTransferItemsRaw = raw;
                _bandTransferItems.Clear();
                // Duplicate names in the list collapse into one set entry.
                foreach (string item in WeightedPicker.ParseList(raw))
                    _bandTransferItems.Add(item);
            }
            // The shared field instance is returned, so callers read it but must not modify it.
            return _bandTransferItems;
        }

        /// <summary>问：此玩家物品栏（itemSlots）里有没有任一指定预制体？</summary>
        private static bool PlayerHasAnyInventoryItem(Character character, HashSet<string> prefabNames)
        {
            // Returns false for a missing player, an empty name set or a missing slot array.
            if (character == null || character.player == null) return false;
            if (prefabNames == null || prefabNames.Count == 0) return false;
            ItemSlot[] slots = character.player.itemSlots;
            if (slots == null) return false;
            for (int i = 0; i < slots.Length; i++)
            {
                ItemSlot slot = slots[i];
                if (slot == null || slot.IsEmpty()) continue;
                Item prefab = slot.prefab;
                Item item;
                if (prefab == null) continue;
                // The slot's item ID is resolved back through ItemDatabase, and the database
                // item's GameObject name is what gets matched against the configured names.
                if (!ItemDatabase.TryGetItem(prefab.itemID, out item) || item == null) continue;
                if (prefabNames.Contains(item.gameObject.name)) return true;
            }
            return false;
        }

        /// <summary>问：以给定角色为中心的某半径内，有没有 1 个不是自己本人、身份为乐队成员的存活玩家？</summary>
        private bool HasOtherBandMemberNearby(Character character, float radius)
        {
            // The caller has already clamped the radius. The loop returns on the first living band
            // member found, so the result is a yes/no, not a count.
            foreach (Character other in HostApi.GetCharactersInRadius(character.Center, radius))
            {
                if (other == null || other == character) continue;
                if (IsDead(other)) continue;
                if (_ledger.GetClass(other) == ClassType.Band) return true;
            }
            return false;
        }

        /// <summary>
        /// 乐队·演奏：乐队成员吹响小号/号角/友谊喇叭时调用（房主端）。
        /// 记一次吹响数，每 DrowsyEveryBlows 次给自己加 DrowsyPerBlows 困倦；号角给自己额外体力；
        /// 小号给半径内其他玩家额外体力 BlowExtraStamina（BlowCooldown>0 时冷却内不生效），
        /// 半径 = BlowRadius + DoBandResonance 算出的共鸣加成。
        /// </summary>
        public void OnBandBlowStarted(Character character, string itemName)
        {
            // Blows count only during a run, with the band class enabled and the blower currently
            // in the band class.
            if (!_inRun) return;
            if (character == null) return;
            if (!ModConfig.Band.Enabled.Value) return;
            if (_ledger.GetClass(character) != ClassType.Band) return;
            if (string.IsNullOrEmpty(itemName)) return;
            if (itemName != ItemNames.Bugle && itemName != ItemNames.BugleScoutmaster && itemName != ItemNames.BugleMagic) return; // 小号/号角/友谊喇叭

            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id)) return;
            // 吹响计数 +1（驱动困倦阈值）
            _bandBlowCount.TryGetValue(id, out int n);
            _bandBlowCount[id] = ++n;
            // 困倦阈值
            int drowsyEvery = ModConfig.Band.DrowsyEveryBlows.Value;
            float drowsy = ModConfig.Band.DrowsyPerBlows.Value;
            // Example with drowsyEvery = 3: blows 3, 6 and 9 add drowsiness, while blows 1, 2 and
            // 4 do not. A drowsyEvery of 0 or less, or a zero amount, disables this step.
            if (drowsyEvery > 0 && drowsy != 0f && n % drowsyEvery == 0)
            {
                HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Drowsy, drowsy);
                Plugin.Log.LogInfo($"[RollOfTheScout] 演奏：{Nick(character)} 累计吹响 {n} 次，自身困倦+{drowsy * 100f:0.#}");
            }

            // 号角：自己额外体力，吹一次生效一次
            if (itemName == ItemNames.BugleScoutmaster)
            {
                // The horn bonus is paid on every horn blow, with no cooldown.
                float horn = ModConfig.Band.HornSelfExtraStamina.Value;
                if (horn != 0f)
                {
                    HostApi.BoostExtraStamina(character, horn);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 演奏：{Nick(character)} 吹响号角，自身额外体力+{horn * 100f:0.#}");
                }
            }

            // 演奏·频率限制：冷却内的吹响不算（困倦阈值照计、号角的自身额外体力照给）
            if (itemName != ItemNames.Bugle) return; // 只有小号触发范围演奏
            float cooldown = ModConfig.Band.BlowCooldown.Value;
            // Example with a 10 s cooldown: a bugle at t=100 sets the limit to 110, a bugle at
            // t=105 returns here, and one at t=110 passes again. The timestamp is written before
            // BlowExtraStamina is checked, so the cooldown starts even when that amount is 0. With
            // a cooldown of 0 or less, no entry is written and every bugle blow counts.
            if (cooldown > 0f && _bandBlowCooldownUntil.TryGetValue(id, out float until) && Time.time < until) return;
            if (cooldown > 0f) _bandBlowCooldownUntil[id] = Time.time + cooldown;
            float extra = ModConfig.Band.BlowExtraStamina.Value;
            if (extra == 0f) return;
            // Example: BlowRadius 8 plus a resonance bonus of 5 gives 13 m. The bonus is whatever
            // the latest resonance scan stored for this ID, or 0 if none ran.
            float radius = ModConfig.Band.BlowRadius.Value + BandRadiusBonusOf(id);
            // Drowsiness is passed as 0, so only stamina is given. Every living character in range
            // except the blower is affected, whatever their class.
            int affected = ApplyBandAura(character, radius, extra, 0f);
            if (affected > 0)
                Plugin.Log.LogInfo($"[RollOfTheScout] 演奏：{Nick(character)} 吹响小号，半径 {radius:0.#} 米内 {affected} 名玩家"
                    + $" 额外体力+{extra * 100f:0.#}");
        }

        /// <summary>乐队的三条计时轮询：乐器增益、共鸣、转职判定，各自按配置的间隔秒数触发（间隔 ≤0 即停用）。</summary>
        private void TickBand(List<Character> characters)
        {
            // All three timers accumulate every frame, even while their interval is 0 or less.
            // Re-enabling an interval can therefore fire at once on the accumulated time.
            float dt = Time.deltaTime;
            float instrumentInterval = ModConfig.Band.InstrumentIntervalSeconds.Value;
            _bandInstrumentTimer += dt;
            if (instrumentInterval > 0f && _bandInstrumentTimer >= instrumentInterval)
            {
                // The timer is reset to 0 rather than reduced by the interval, so overshoot is
                // dropped. With a 2 s interval and 0.7 s frames, it fires at 2.1 s and the next
                // count starts from 0.
                _bandInstrumentTimer = 0f;
                DoBandInstrumentBonus(characters);
            }
            float groupInterval = ModConfig.Band.GroupIntervalSeconds.Value;
            _bandGroupTimer += dt;
            if (groupInterval > 0f && _bandGroupTimer >= groupInterval)
            {
                _bandGroupTimer = 0f;
                // Within one frame the order is instrument bonus, then resonance, then transfer. A
                // transfer in this frame is therefore not seen by the first two scans until their
                // next run.
                DoBandResonance(characters);
            }
            float transferInterval = ModConfig.Band.TransferIntervalSeconds.Value;
            _bandTransferTimer += dt;
            if (transferInterval > 0f && _bandTransferTimer >= transferInterval)
            {
                _bandTransferTimer = 0f;
                DoBandTransferChance(characters);
            }
        }

        /// <summary>
        /// 乐队·共鸣：读 _bandRadiusBonus[ID] 得到演奏半径加成。
        /// DoBandResonance 每轮刷新该值；从未扫描过时加成为 0。
        /// </summary>
        private float BandRadiusBonusOf(string id)
        {
            return _bandRadiusBonus.TryGetValue(id, out float b) ? b : 0f;
        }

        /// <summary>
        /// 给 source 以外、半径内未阵亡的玩家施加乐队效果（额外体力 / 困倦增减）。
        /// 返回受影响人数（不含 source 自己）。
        /// </summary>
        private static int ApplyBandAura(Character source, float radius, float stamina, float drowsy)
        {
            if (source == null) return 0;
            // A negative radius is clamped to 0 before the query.
            List<Character> near = HostApi.GetCharactersInRadius(source.Center, Mathf.Max(0f, radius));
            int affected = 0;
            foreach (Character c in near)
            {
                if (c == null || c == source || IsDead(c)) continue;
                if (stamina != 0f) HostApi.BoostExtraStamina(c, stamina);
                if (drowsy != 0f) HostApi.ApplyStatus(c, CharacterAfflictions.STATUSTYPE.Drowsy, drowsy);
                // A character counts as affected even when both amounts are zero and nothing is
                // applied.
                affected++;
            }
            return affected;
        }

        /// <summary>
        /// 问：此角色物品栏（itemSlots）里有几件与 prefabName 同一物品 ID 的物品？
        /// 名称统一走 ItemDatabase。
        /// </summary>
        private static int CountItemInInventory(Character character, string prefabName)
        {
            if (character == null || character.player == null) return 0;
            if (string.IsNullOrEmpty(prefabName)) return 0;
            Item item;
            // The prefab name is resolved through ItemDatabase once. An unknown name yields 0
            // instead of an error.
            if (!ItemDatabase.TryGetItem(prefabName, out item) || item == null) return 0;
            ItemSlot[] slots = character.player.itemSlots;
            if (slots == null) return 0;
            int n = 0;
            for (int i = 0; i < slots.Length; i++)
            {
                ItemSlot slot = slots[i];
                if (slot == null || slot.IsEmpty()) continue;
                Item prefab = slot.prefab;
                // Matching is by item ID, so each occupied slot holding that item adds exactly 1.
                if (prefab != null && prefab.itemID == item.itemID) n++;
            }
            return n;
        }

        /// <summary>
        /// 精致：防晒喷雾用完一瓶时调用。同一角色 1.5 秒内只计一次；
        /// 给自己额外体力 RefinedStamina，并施加石化 ChemicalPetrify（值 ≤0 时不施加）。
        /// </summary>
        public void OnNarcissistSunscreenUsedUp(Character character)
        {
            if (!_inRun) return;
            if (character == null) return;
            if (_ledger.GetClass(character) != ClassType.Narcissist) return;
            string id = _ledger.IdOf(character);
            if (!string.IsNullOrEmpty(id))
            {
                // Within the dedup window only the first call counts, and the window is set before
                // any effect is applied. Without an ID no dedup is done, so every call counts.
                if (_narcissistSunscreenGuardUntil.TryGetValue(id, out float until) && Time.time < until) return;
                _narcissistSunscreenGuardUntil[id] = Time.time + NarcissistSunscreenDedupWindow;
            }

            float stamina = ModConfig.Narcissist.RefinedStamina.Value;
            // Stamina is applied for any non-zero value, including negatives. Petrification is
            // applied only for positive values.
            if (stamina != 0f) HostApi.BoostExtraStamina(character, stamina);
            float chemPetrify = ModConfig.Narcissist.ChemicalPetrify.Value;
            if (chemPetrify > 0f) HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Petrify, chemPetrify);
            Plugin.Log.LogInfo($"[RollOfTheScout] 精致/化学中毒：{Nick(character)} 用完 1 瓶防晒喷雾，额外体力+{stamina * 100f:0.#}、石化+{chemPetrify * 100f:0.#}");
        }

        /// <summary>
        /// 精致：物品被消耗时调用；物品预制体名与配置 ModConfig.Narcissist.SunscreenItem 相同时，
        /// 按「用完一瓶防晒喷雾」处理（OnNarcissistSunscreenUsedUp）。
        /// </summary>
        public void OnNarcissistSunscreenConsumed(Item item, Character character)
        {
            if (item == null || character == null) return;
            // The class-enabled check is done here, not in OnNarcissistSunscreenUsedUp. That
            // method checks only the run flag and the narcissist class.
            if (!ModConfig.Narcissist.Enabled.Value) return;
            string sunscreenName = ModConfig.Narcissist.SunscreenItem.Value;
            if (string.IsNullOrEmpty(sunscreenName)) return;
            Item sunscreenItem;
            // The consumed item's ID is resolved through ItemDatabase, and the database item's
            // GameObject name must equal the configured name exactly.
            if (!ItemDatabase.TryGetItem(item.itemID, out sunscreenItem) || sunscreenItem == null) return;
            if (sunscreenItem.gameObject.name != sunscreenName) return;
            OnNarcissistSunscreenUsedUp(character);
        }

        /// <summary>
        /// 精致：角色获得防晒状态时调用；给自己额外体力 SunscreenStatusStamina，
        /// SunscreenStatusCooldown>0 时冷却内不重复给。
        /// </summary>
        public void OnNarcissistSunscreenStatusGained(Character character)
        {
            if (!_inRun) return;
            if (character == null) return;
            if (_ledger.GetClass(character) != ClassType.Narcissist) return;
            float stamina = ModConfig.Narcissist.SunscreenStatusStamina.Value;
            // A zero amount returns before the cooldown is written, so it does not use up the
            // cooldown.
            if (stamina == 0f) return;
            string id = _ledger.IdOf(character);
            float cooldown = ModConfig.Narcissist.SunscreenStatusCooldown.Value;
            // Without an ID, or with a cooldown of 0 or less, no cooldown applies and every gain
            // pays out.
            if (cooldown > 0f && !string.IsNullOrEmpty(id))
            {
                if (_narcissistStatusCooldownUntil.TryGetValue(id, out float until) && Time.time < until) return;
                _narcissistStatusCooldownUntil[id] = Time.time + cooldown;
            }
            HostApi.BoostExtraStamina(character, stamina);
            Plugin.Log.LogInfo($"[RollOfTheScout] 精致：{Nick(character)} 获得防晒状态，额外体力+{stamina * 100f:0.#}");
        }

        /// <summary>
        /// 火线救援：有玩家刚昏迷时，给每个存活且没在背人的消防员排一次延时救援；
        /// 冷却未结束的消防员跳过。
        /// </summary>
        private void OnPlayerDowned(List<Character> characters, Character downedTarget)
        {
            if (downedTarget == null) return;
            string targetId = _ledger.IdOf(downedTarget);
            if (string.IsNullOrEmpty(targetId)) return;
            // Delay and cooldown are clamped to at least 0, so negative settings act as "fire on
            // the next tick" and "no cooldown".
            float delay = Mathf.Max(0f, ModConfig.Firefighter.RescueDelaySeconds.Value);
            float cooldown = Mathf.Max(0f, ModConfig.Firefighter.RescueCooldownSeconds.Value);

            // Every eligible firefighter gets a task, so several firefighters can all be sent to
            // the same downed player.
            foreach (Character ff in characters)
            {
                if (_ledger.GetClass(ff) != ClassType.Firefighter) continue;
                if (IsDead(ff)) continue;                         // 救人的消防员死了就不再救
                if (ff.data != null && ff.data.carriedPlayer != null) continue; // 已在背人
                string ffId = _ledger.IdOf(ff);
                if (string.IsNullOrEmpty(ffId)) continue;

                // 冷却内不再救（Cooldown=0 不冷却）
                if (cooldown > 0f && _rescueCooldownUntil.TryGetValue(ffId, out float until) && Time.time < until)
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 火线救援：" + Nick(ff) + " 冷却未结束，跳过对 " + Nick(downedTarget) + " 的救援。");
                    continue;
                }
                // This replaces any task already pending for this firefighter. A newer downed
                // player therefore takes over the earlier one.
                _rescuePending[ffId] = new RescueTask { TargetId = targetId, FireAt = Time.time + delay };
                // The cooldown runs from scheduling, not from the warp. Example: delay 3, cooldown
                // 30, downed at t=50 → warp at t=53, cooldown until t=80.
                if (cooldown > 0f) _rescueCooldownUntil[ffId] = Time.time + cooldown;
                Plugin.Log.LogInfo($"[RollOfTheScout] 火线救援：{Nick(ff)} 将在 {delay:0.#} 秒后前往救援昏迷的 {Nick(downedTarget)}。");
            }
        }

        /// <summary>每帧推进两类等待：① 倒地延时到点 → 传送；② 已传送 → 检测是否成功背起（比较 carriedPlayer）。</summary>
        private void TickRescue(List<Character> characters)
        {
            // ① 到点传送
            if (_rescuePending.Count > 0)
            {
                // Firefighters missing from characters are never visited, so their pending entries
                // stay until they appear again.
                List<string> fired = null;
                foreach (Character ff in characters)
                {
                    if (_ledger.GetClass(ff) != ClassType.Firefighter) continue;
                    string ffId = _ledger.IdOf(ff);
                    if (string.IsNullOrEmpty(ffId)) continue;
                    if (!_rescuePending.TryGetValue(ffId, out RescueTask task)) continue;

                    if (IsDead(ff)) { (fired ??= new List<string>()).Add(ffId); continue; } // 阵亡者不飞
                    if (Time.time < task.FireAt) continue;                                   // 未到时间

                    // The target is looked up by ID again at fire time, because it may have left
                    // or woken up during the delay.
                    Character target = FindCharacterById(characters, task.TargetId);
                    if (target == null || !IsDowned(target))
                    {
                        (fired ??= new List<string>()).Add(ffId);                            // 目标已不在/已醒：取消
                        continue;
                    }

                    // 传送前先给消防员一个临时消耗物（配置留空则不给）
                    string invincibleItem = ModConfig.Firefighter.RescueInvincibleItem.Value;
                    if (!string.IsNullOrEmpty(invincibleItem))
                    {
                        FeedTransientItem(ff, invincibleItem, "火线救援");
                    }

                    // The warp goes through the firefighter's own photon view to all clients, with
                    // the target's centre as the position and false passed as the second argument.
                    ff.photonView.RPC("WarpPlayerRPC",
                        RpcTarget.All,
                        target.Center,
                        false);
                    // The firefighter moves from the pending stage to the carry-wait stage.
                    // Removal from _rescuePending is deferred to the loop end below.
                    _rescueAwaitCarry[ffId] = task.TargetId;
                    (fired ??= new List<string>()).Add(ffId);
                    Plugin.Log.LogInfo("[RollOfTheScout] 火线救援：" + Nick(ff) + " 传送到昏迷的 " + Nick(target) + " 处，等待背起。");
                }
                if (fired != null) foreach (string id in fired) _rescuePending.Remove(id);
            }

            // ② 等待背起确认：背起目标即给加速与额外体力；消防员阵亡或目标已不在/已醒则放弃等待
            if (_rescueAwaitCarry.Count > 0)
            {
                // This phase runs in the same frame as phase ①, so a firefighter warped just now
                // is checked for a carry immediately.
                List<string> done = null;
                foreach (Character ff in characters)
                {
                    if (_ledger.GetClass(ff) != ClassType.Firefighter) continue;
                    string ffId = _ledger.IdOf(ff);
                    if (string.IsNullOrEmpty(ffId)) continue;
                    if (!_rescueAwaitCarry.TryGetValue(ffId, out string wantId)) continue;

                    if (IsDead(ff)) { (done ?? (done = new List<string>())).Add(ffId); continue; }

                    Character carried = ff.data != null ? ff.data.carriedPlayer : null;
                    // The carried player's ID must equal the rescue target's ID. Carrying someone
                    // else does not count and the wait continues.
                    if (carried != null && _ledger.IdOf(carried) == wantId)
                    {
                        // The reward is paid once, because the entry is removed at the end of this
                        // phase.
                        GrantSprint(ff, "火线救援", true, ModConfig.Firefighter.RescueSprintDrowsyClearAmount.Value);
                        float stamina = ModConfig.Firefighter.RescueExtraStamina.Value;
                        if (stamina != 0f) HostApi.BoostExtraStamina(ff, stamina);
                        (done ?? (done = new List<string>())).Add(ffId);
                        Plugin.Log.LogInfo($"[RollOfTheScout] 火线救援：{Nick(ff)} 背起昏迷的 {Nick(carried)}，获得一次加速与额外体力+{stamina * 100f:0.#}。");
                        continue;
                    }
                    // While nobody matching is carried, waiting ends only when the target is gone
                    // or no longer downed. There is no time limit.
                    Character target = FindCharacterById(characters, wantId);
                    if (target == null || !IsDowned(target))
                        (done ?? (done = new List<string>())).Add(ffId);
                }
                if (done != null) foreach (string id in done) _rescueAwaitCarry.Remove(id);
            }
        }

        /// <summary>在场角色里按注册ID找角色；找不到返回 null。</summary>
        private Character FindCharacterById(List<Character> characters, string id)
        {
            // Returns the first match in list order.
            if (string.IsNullOrEmpty(id) || characters == null) return null;
            foreach (Character c in characters)
            {
                if (c == null) continue;
                if (_ledger.IdOf(c) == id) return c;
            }
            return null;
        }

        /// <summary>昏迷=完全失去知觉倒地且未死亡。</summary>
        public static bool IsDowned(Character character)
        {
            // True only when fully passed out and not dead.
            return character != null && character.data != null
                && character.data.fullyPassedOut && !character.data.dead;
        }

        /// <summary>温暖臂膀：消防员背着人时，消防员与被背者（未真正死亡的）各减 WarmHealInjury 损伤。</summary>
        private void DoFirefighterWarmShoulder(Character firefighter)
        {
            if (firefighter == null || firefighter.data == null) return;
            Character carried = firefighter.data.carriedPlayer;
            if (carried == null) return;
            float injuryRelief = ModConfig.Firefighter.WarmHealInjury.Value;
            // A relief of 0 or less disables the heal. Example: 0.05 lowers injury by 0.05 for
            // each eligible person, and the log shows -5.
            if (injuryRelief <= 0f) return;

            int healed = 0;
            // IsTrueDead is used here rather than IsDead, and each of the two people is checked on
            // their own.
            if (!IsTrueDead(firefighter))
            {
                HostApi.ApplyStatus(firefighter, CharacterAfflictions.STATUSTYPE.Injury, -injuryRelief);
                healed++;
            }
            if (!IsTrueDead(carried))
            {
                HostApi.ApplyStatus(carried, CharacterAfflictions.STATUSTYPE.Injury, -injuryRelief);
                healed++;
            }

            if (healed > 0)
                Plugin.Log.LogInfo($"[RollOfTheScout] 温暖臂膀：{Nick(firefighter)} 背起 {Nick(carried)}，"
                    + $"为 {healed} 人各 -{injuryRelief * 100f:0.#} 损伤。");
        }

        /// <summary>
        /// 检测「清醒→昏迷」的转变：仅在房间内存在消防员时进行。
        /// 记下每名角色本轮是否昏迷；上一轮清醒、本轮昏迷的角色交给 OnPlayerDowned。
        /// 首次见到的角色只登记，不算转变。
        /// </summary>
        private void PollDownedTransitions(List<Character> characters)
        {
            // With no firefighter in the room the whole poll is skipped and _wasDowned is not
            // updated. When a firefighter appears later, a stored false for someone now downed is
            // reported as a fresh transition.
            if (!_ledger.HasClassInRoom(ClassType.Firefighter)) return;
            List<Character> drops = null;
            foreach (Character c in characters)
            {
                PhotonView photonView = c.photonView;
                // Characters without a photon view or an owner are neither tracked nor reported.
                if (photonView == null || photonView.Owner == null) continue;
                string id = _ledger.IdOf(c);
                if (string.IsNullOrEmpty(id)) continue;
                bool downed    = IsDowned(c);
                // Example with polls false, true, true: only the second poll reports. A character
                // first seen already downed has no entry, so it is only recorded.
                if (_wasDowned.TryGetValue(id, out bool was) && !was && downed) (drops ?? (drops = new List<Character>())).Add(c);
                _wasDowned[id] = downed;
            }

            // Transitions are collected first, so every character's new state is stored before any
            // rescue is scheduled.
            if (drops == null) return;
            foreach (Character c in drops) OnPlayerDowned(characters, c);
        }

        /// <summary>把名称表按首次出现的顺序合并计数：出现多次的写成「名称×次数」。</summary>
        private static List<string> ItemCounts(List<string> names)
        {
            // Example: ["a","b","a"] becomes ["a×2","b"], keeping the order in which names first
            // appear.
            List<string> order = new List<string>();
            Dictionary<string, int> counts = new Dictionary<string, int>();
            foreach (string name in names)
            {
                if (!counts.ContainsKey(name))
                {
                    counts[name] = 0;
                    order.Add(name);
                }
                counts[name]++;
            }
            List<string> result = new List<string>();
            foreach (string name in order)
                result.Add(counts[name] > 1 ? $"{name}×{counts[name]}" : name);
            return result;
        }

        /// <summary>提示某玩家分到的职业。</summary>
        private void NotifyAssignment(Character character, ClassType type)
        {
            ShowToast(Nick(character) + " 的职业：" + ClassLedger.Describe(type));
        }

        /// <summary>角色所属玩家的昵称；取不到时返回 "?"。</summary>
        private static string Nick(Character character)
        {
            // Missing character, view or owner all yield "?".
            Photon.Realtime.Player owner = character != null && character.photonView != null ? character.photonView.Owner : null;
            if (owner == null) return "?";
            return owner.NickName;
        }

        /// <summary>按职业施加开局状态（诅咒 / 石化 / 额外体力）。</summary>
        private void ApplyInitialStatuses(Character character, ClassType type)
        {
            // Class types without a case receive no starting status. Leader is the only case that
            // also adds starting extra stamina.
            switch (type)
            {
                case ClassType.Leader:
                {
                    float curse = ModConfig.Leader.InitCurseAmount.Value;
                    float petrify = ModConfig.Leader.InitPetrifyAmount.Value;
                    float stamina = ModConfig.Leader.InitExtraStamina.Value;
                    GrantInitialCurse(character, curse);
                    GrantInitialPetrify(character, petrify);
                    if (stamina != 0f) HostApi.BoostExtraStamina(character, stamina);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 宿命：{Nick(character)} 诅咒+{curse}，石化+{petrify}，额外体力+{stamina}");
                    break;
                }
                case ClassType.Logistician:
                {
                    float curse = ModConfig.Logistician.InitCurseAmount.Value;
                    float petrify = ModConfig.Logistician.InitPetrifyAmount.Value;
                    GrantInitialCurse(character, curse);
                    GrantInitialPetrify(character, petrify);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 积损：{Nick(character)} 诅咒+{curse}，石化+{petrify}");
                    break;
                }
                case ClassType.Necromancer:
                {
                    float curse = ModConfig.Necromancer.InitCurseAmount.Value;
                    GrantInitialCurse(character, curse);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 骸骨：{Nick(character)} 诅咒+{curse}");
                    break;
                }
                case ClassType.Challenger:
                {
                    float curse = ModConfig.Challenger.InitCurseAmount.Value;
                    float petrify = ModConfig.Challenger.InitPetrifyAmount.Value;
                    GrantInitialCurse(character, curse);
                    GrantInitialPetrify(character, petrify);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 极限：{Nick(character)} 诅咒+{curse}，石化+{petrify}");
                    break;
                }
                case ClassType.Pacifist:
                {
                    float curse = ModConfig.Pacifist.InitCurseAmount.Value;
                    GrantInitialCurse(character, curse);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 和平？：{Nick(character)} 诅咒+{curse}");
                    break;
                }
                case ClassType.Narcissist:
                {
                    float curse = ModConfig.Narcissist.RefinedInitCurse.Value;
                    GrantInitialCurse(character, curse);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 精致：{Nick(character)} 诅咒+{curse}");
                    break;
                }
                case ClassType.Band:
                {
                    float curse = ModConfig.Band.FrailInitCurse.Value;
                    GrantInitialCurse(character, curse);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 体弱：{Nick(character)} 诅咒+{curse}");
                    break;
                }
                case ClassType.MilesSoul:
                {
                    float curse = ModConfig.MilesSoul.InitCurse.Value;
                    GrantInitialCurse(character, curse);
                    // The initial curse is written as an absolute value. The per-level curse is
                    // then added through ApplyStatus, and RecordMilesCurse is called after each
                    // step.
                    RecordMilesCurse(character, curse);
                    float perLevel = ModConfig.MilesSoul.CursePerLevel.Value;
                    // The per-level curse is added only when _pendingNewLevel is false, the
                    // per-level amount is positive and MilesNoCurseLevel returns false.
                    if (!_pendingNewLevel && perLevel > 0f && !MilesNoCurseLevel())
                    {
                        HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Curse, perLevel);
                        RecordMilesCurse(character);
                        Plugin.Log.LogInfo($"[RollOfTheScout] 众魂阻挠：{Nick(character)} 转职 / 中途加入成为残魂，补发本层诅咒 +{perLevel * 100f:0.#}。");
                    }
                    Plugin.Log.LogInfo($"[RollOfTheScout] 受诅残魂：{Nick(character)} 诅咒+{curse * 100f:0.#}（已记录为保护基准）");
                    break;
                }
            }
        }

        /// <summary>
        /// 开局诅咒：把诅咒直接写成绝对值，并登记目标值、2 秒后的首次补写检查与 20 秒的截止时间。
        /// </summary>
        private void GrantInitialCurse(Character character, float curse)
        {
            // A curse of 0 or less, or a null character, writes nothing and records nothing.
            if (curse <= 0f || character == null) return;
            HostApi.SetStatusAbsolute(character, CharacterAfflictions.STATUSTYPE.Curse, curse);
            string id = _ledger.IdOf(character);
            // Without an ID the curse is still written, but no recheck record is kept.
            if (string.IsNullOrEmpty(id)) return;
            // Calling again for the same ID replaces the record and restarts both times. Example
            // at t=100: the deadline becomes t=120, and the first check comes after the recheck
            // delay.
            _initialCurse[id] = new InitialCurseGrant
            {
                Target = curse,
                NextCheck = Time.time + InitialCurseRecheckDelay,
                Deadline = Time.time + 20f
            };
        }

    }
}
