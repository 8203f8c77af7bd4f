/*
 * Runs the host-side effects of the Astronaut, Langwang and Programmer classes, through per-frame
 * tick methods and through item pickup and item consumption hooks. Each periodic effect adds
 * Time.deltaTime to its own timer field, fires when the configured interval is reached, and then
 * resets that timer to zero. Per-character state lives in dictionaries keyed by the id from
 * _ledger: status snapshots, duplicate-report guard times, berry streaks and last-berry times.
 * Programmer copies are created by TickProgrammerCopy, reapplied by the refresh and timer ticks,
 * and torn down through ClearProgrammerCopies. Name lists from config are parsed into sets, and a
 * set is rebuilt only when the raw config string changes.
 */
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace RollOfTheScout
{
    /// <summary>
    /// 房主端职业效果管理器。
    /// </summary>
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        // ========================= 每帧驱动 =========================

        private void TickAstronaut(List<Character> characters)
        {
            // Both Astronaut effects use the same frame delta, so their timers advance together.
            var dt = Time.deltaTime;

            // 轻飘飘：周期性 tie 气球
            _astronautBalloonTimer += dt;
            float interval = ModConfig.Astronaut.FloatIntervalSeconds.Value;
            int balloons = Mathf.Max(0, ModConfig.Astronaut.FloatBalloonsPerTick.Value);
            // A non-positive interval or balloon count disables the effect. The timer still grows
            // while it is disabled, so turning the effect back on fires it on the next frame.
            if (interval > 0f && balloons > 0 && _astronautBalloonTimer >= interval)
            {
                // Resetting to zero drops any overshoot. With a 10 s interval, a timer that
                // reaches 10.02 fires now, and the next fire comes a full 10 s later.
                _astronautBalloonTimer = 0f;
                foreach (var c in characters)
                {
                    // Every living Astronaut gets the same number of balloons on the same frame.
                    if (_ledger.GetClass(c) == ClassType.Astronaut && !IsDead(c))
                        TieBalloons(c, balloons, "轻飘飘");
                }
            }

            // NASA：周期性降低炎热 / 寒冷
            _nasaTimer += dt;
            interval = ModConfig.Astronaut.NasaIntervalSeconds.Value;
            if (interval > 0f && _nasaTimer >= interval)
            {
                _nasaTimer = 0f;
                float hotRed = ModConfig.Astronaut.NasaHotReduce.Value;
                float coldRed = ModConfig.Astronaut.NasaColdReduce.Value;
                // When both reductions are zero, the per-character loop is skipped entirely.
                if (hotRed != 0f || coldRed != 0f)
                {
                    foreach (var c in characters)
                    {
                        if (_ledger.GetClass(c) == ClassType.Astronaut && !IsDead(c))
                        {
                            // Mathf.Abs makes the config sign irrelevant: 0.05 and -0.05 both
                            // lower the status by 0.05.
                            HostApi.ApplyStatusPair(c,
                                CharacterAfflictions.STATUSTYPE.Hot, -Mathf.Abs(hotRed),
                                CharacterAfflictions.STATUSTYPE.Cold, -Mathf.Abs(coldRed));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// NASA：对比每个角色上一次记录的状态值，
        /// Astronaut 角色的任一状态上升时额外追加固定点数。
        /// </summary>
        private void PollAstronautExtraStatus(List<Character> characters)
        {
            float extra = ModConfig.Astronaut.NasaExtraBonus.Value;
            // A disabled bonus returns before any snapshot is touched, so the snapshots go stale
            // while it is off.
            if (extra <= 0f) return;

            foreach (var c in characters)
            {
                if (c == null) continue;
                string id = _ledger.IdOf(c);
                if (string.IsNullOrEmpty(id)) continue;
                // Non-Astronauts are tracked too, so their baseline stays current. If one becomes
                // an Astronaut, only rises after that point earn the bonus.
                bool isAstronaut = _ledger.GetClass(c) == ClassType.Astronaut;
                // A missing, null or wrong-length snapshot is rebuilt from the current values and
                // the character is skipped for this pass. A character's first observation
                // therefore never triggers a bonus.
                if (!_nasaBonusSnapshot.TryGetValue(id, out var snap)
                    || snap == null
                    || snap.Length != NasaBonusTypes.Length)
                {
                    snap = new float[NasaBonusTypes.Length];
                    for (int i = 0; i < NasaBonusTypes.Length; i++)
                        snap[i] = HostApi.GetStatus(c, NasaBonusTypes[i]);
                    _nasaBonusSnapshot[id] = snap;
                    continue;
                }

                for (int i = 0; i < NasaBonusTypes.Length; i++)
                {
                    // Each status is compared with its own stored value, and any positive change
                    // counts as a rise.
                    float now = HostApi.GetStatus(c, NasaBonusTypes[i]);
                    float delta = now - snap[i];
                    if (isAstronaut && delta > 0f)
                    {
                        // A fixed amount is added on top of each rise; it is not scaled by the
                        // size of the rise.
                        HostApi.ApplyStatus(c, NasaBonusTypes[i], extra);
                        // The baseline includes the bonus so the next poll does not read the bonus
                        // as a new rise. Example: Poison goes 0.10→0.20 with an extra of 0.05. The
                        // bonus is applied and the snapshot becomes 0.25, so a later reading of
                        // 0.25 gives a delta of 0 and no second bonus.
                        snap[i] = now + extra;
                        Plugin.Log.LogInfo(
                            $"[RollOfTheScout] NASA：{Nick(c)} 获得「{NasaBonusTypes[i]}」{delta * 100f:0.#} 点，" +
                            $"额外追加 {extra * 100f:0.#} 点。");
                    }
                    else
                    {
                        // Falls, unchanged values and any change on a non-Astronaut only move the
                        // baseline.
                        snap[i] = now;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true to tell the caller that the original pickup is suppressed and the item
        /// vanishes; false lets the normal pickup go ahead. The balloon rule is checked before the
        /// fly conversion.
        /// </summary>
        public bool OnAstronautPickup(Item item, Character character)
        {
            if (!_inRun) return false;
            if (item == null || character == null) return false;
            if (_ledger.GetClass(character) != ClassType.Astronaut) return false;

            string prefab = PrefabNameOf(item);

            // 转化 2：拾取气球 / 气球花束直接消失
            if (ModConfig.Astronaut.FloatPickupDisappear.Value
                && (prefab == ItemNames.Balloon || prefab == ItemNames.BalloonBunch))
            {
                Plugin.Log.LogInfo("[RollOfTheScout] 轻飘飘：" + Nick(character) + " 拾取的 " + prefab + " 直接消失。");
                // Balloons vanish with nothing given in return, and this takes priority over the
                // conversion roll.
                return true;
            }

            // 转化 1：拾取物 → 航天员系列
            if (!ModConfig.Astronaut.FlyEnabled.Value) return false;
            // An empty or unresolved prefab name counts as blacklisted, so unnamed items are never
            // converted.
            if (IsFlyBlacklisted(prefab)) return false;
            // Food items only skip conversion when FlyIncludeFood is off; otherwise they convert
            // like anything else.
            if (!ModConfig.Astronaut.FlyIncludeFood.Value && IsFoodItem(item)) return false;

            // Both chances are clamped to [0,1] and tested against one shared roll as cumulative
            // bands. With 0.2 and 0.3, a roll below 0.2 gives a rocketpack, a roll in 0.2–0.5
            // gives a jetpack, and anything higher leaves the pickup alone. With 0.7 and 0.7, the
            // jetpack only gets the remaining 0.3.
            float rpChance = Mathf.Clamp01(ModConfig.Astronaut.FlyRocketpackChance.Value);
            float jpChance = Mathf.Clamp01(ModConfig.Astronaut.FlyJetpackChance.Value);
            if (rpChance <= 0f && jpChance <= 0f) return false;

            float roll = UnityEngine.Random.value;
            string target;
            if (rpChance > 0f && roll < rpChance)
                target = ItemNames.Rocketpack;
            else if (jpChance > 0f && roll < rpChance + jpChance)
                target = ItemNames.Jetpack;
            else
                return false;

            var spawned = HostApi.SpawnItemAtFeet(character, target);
            // If spawning fails, returning false keeps the original pickup, so the player does not
            // lose both items.
            if (spawned == null)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 飞起来：" + Nick(character) + " 拾取的 " + prefab +
                    " 本应变为 " + target + "，但脚下生成失败，保持原样。");
                return false;
            }

            Plugin.Log.LogInfo("[RollOfTheScout] 飞起来：" + Nick(character) + " 拾取的 " + prefab +
                " 变为 " + target + "，已在脚下生成。");
            return true; // 阻止原拾取，原物品消失
        }

        /// <summary>
        /// The parsed set is rebuilt only when the config string differs from the last one seen.
        /// </summary>
        private bool IsFlyBlacklisted(string prefabName)
        {
            // Unlike NameListContains, an empty name returns true here, which blocks conversion.
            if (string.IsNullOrEmpty(prefabName)) return true;
            string raw = ModConfig.Astronaut.FlyBlacklist.Value;
            if (raw != _flyBlacklistRaw)
            {
                _flyBlacklistRaw = raw;
                _flyBlacklist.Clear();
                foreach (var name in WeightedPicker.ParseList(raw)) _flyBlacklist.Add(name);
            }
            return _flyBlacklist.Contains(prefabName);
        }

        /// <summary>按预制体名判断是否命中某个逗号/换行分隔的名单。</summary>
        private static bool NameListContains(string raw, ref string cacheRaw,
            HashSet<string> cacheSet, string prefabName)
        {
            // An empty name or an empty list never matches, and the cache is left untouched in
            // that case.
            if (string.IsNullOrEmpty(prefabName)) return false;
            if (string.IsNullOrEmpty(raw)) return false;
            // cacheRaw is passed by ref so the caller's field records the parsed string. Each list
            // needs its own raw/set pair, or two lists would keep overwriting each other's cache.
            if (raw != cacheRaw)
            {
                cacheRaw = raw;
                cacheSet.Clear();
                foreach (var name in WeightedPicker.ParseList(raw)) cacheSet.Add(name);
            }
            return cacheSet.Contains(prefabName);
        }

        private static string PrefabNameOf(Item item)
        {
            // The name comes from the ItemDatabase entry for the item's itemID. If the lookup
            // fails or throws, the error is logged and the scene object's name is used instead.
            if (item == null) return null;
            try
            {
                if (ItemDatabase.TryGetItem(item.itemID, out var prefab) && prefab != null)
                    return prefab.gameObject.name;
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 读取物品预制体名时异常：" + ex.Message);
            }
            // 回退：场景实例名（通常也等于预制体名）
            return item.gameObject.name;
        }

        /// <summary>判断一个物品是否「食物」类（用于拾取物转化的食物开关）。
        /// 按物品标签或 Consumable 数据条目判断；不识别的一律当非食物。</summary>
        private static bool IsFoodItem(Item item)
        {
            // Any read failure is logged and the item is treated as non-food.
            if (item == null) return false;
            try
            {
                var tags = item.itemTags;
                // Any one of the three tags is enough to count as food.
                if (tags.HasFlag(Item.ItemTags.Beachfood)
                    || tags.HasFlag(Item.ItemTags.Mushroom)
                    || tags.HasFlag(Item.ItemTags.Berry))
                    return true;

                // Items with a Consumable entry of at least 1 also count, even without those tags.
                var consumable = item.GetData<IntItemData>(DataEntryKey.Consumable);
                if (consumable != null && consumable.Value >= 1)
                    return true;
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 飞起来·读取物品标签时异常：" + ex.Message);
            }
            return false;
        }

        /// <summary>判断物品是否属于「可安全食用」：浆果，或带 Consumable 且 >=1。</summary>
        private static bool IsAllowedSpaceFood(Item item)
        {
            // Beachfood and Mushroom are not accepted here, so those items count as food for the
            // pickup switch but still poison an Astronaut who eats them.
            if (item == null) return false;
            try
            {
                if (item.itemTags.HasFlag(Item.ItemTags.Berry))
                    return true;

                var consumable = item.GetData<IntItemData>(DataEntryKey.Consumable);
                if (consumable != null && consumable.Value >= 1)
                    return true;
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 太空食品安全·读取物品标签时异常：" + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// 转化 3：航天员消耗「非太空食品」物品时触发中毒。
        /// 以下任一成立即免疫：
        /// 1. 预制体名在名单 FoodSafetyBlacklist 中；
        /// 2. 物品的 ItemTags 包含 Berry；
        /// 3. 物品存在 Consumable 数据条目且值 ≥ 1。
        /// </summary>
        public void OnAstronautItemConsumed(Item item, Character character)
        {
            // Cheap gates come first, and a non-positive poison amount disables the whole check.
            if (!_inRun) return;
            if (item == null || character == null) return;
            if (_ledger.GetClass(character) != ClassType.Astronaut) return;
            float poison = ModConfig.Astronaut.FoodSafetyPoison.Value;
            if (poison <= 0f) return;

            // An item matched by prefab name in FoodSafetyBlacklist is exempt from poison.
            string prefab = PrefabNameOf(item);

            // 名单精确匹配：命中则免疫。
            if (NameListContains(ModConfig.Astronaut.FoodSafetyBlacklist.Value,
                    ref _spaceFoodBlacklistRaw, _spaceFoodBlacklist, prefab))
                return;

            // 允许条件判定：浆果 / Consumable≥1，任一成立即免疫。
            if (IsAllowedSpaceFood(item)) return;

            // 幂等守卫：同一 0.5s 窗口内的重复消耗上报不再重复惩罚。
            string id = _ledger.IdOf(character);
            // Without an id there is no guard, so every report poisons. The guard is only set once
            // the item is known to be penalised, so exempt items never open a window.
            if (!string.IsNullOrEmpty(id))
            {
                float guardUntil;
                if (_astronautEatGuardUntil.TryGetValue(id, out guardUntil)
                    && Time.time < guardUntil) return;
                // A second report for the same character inside the window is dropped.
                _astronautEatGuardUntil[id] = Time.time + AstronautEatDedupWindow;
            }

            // Poison is added once per accepted report.
            HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Poison, poison);
            Plugin.Log.LogInfo(
                $"[RollOfTheScout] 太空食品安全：{Nick(character)} 食用了不符合条件的食物（{prefab}），中毒+{poison * 100f:0.#}");
        }

        /// <summary>
        /// Shares the raw-string caching scheme of the other lists. An empty name is never a berry.
        /// </summary>
        private bool IsLiBerry(string prefabName)
        {
            if (string.IsNullOrEmpty(prefabName)) return false;
            string raw = ModConfig.Langwang.BerryItems.Value;
            if (raw != _langwangBerryRaw)
            {
                _langwangBerryRaw = raw;
                _langwangBerryItems.Clear();
                foreach (var name in WeightedPicker.ParseList(raw)) _langwangBerryItems.Add(name);
            }
            return _langwangBerryItems.Contains(prefabName);
        }

        private void GrantLangwangBerry(Character langwang)
        {
            // The pool holds at most two entries. An empty name or a non-positive weight excludes
            // that colour, and with both excluded nothing is granted.
            var pool = new List<WeightedItem>(2);
            string green = ModConfig.Langwang.GreenBerryItem.Value;
            string yellow = ModConfig.Langwang.YellowBerryItem.Value;
            int greenW = Mathf.Max(0, ModConfig.Langwang.GreenBerryWeight.Value);
            int yellowW = Mathf.Max(0, ModConfig.Langwang.YellowBerryWeight.Value);
            if (!string.IsNullOrEmpty(green) && greenW > 0) pool.Add(new WeightedItem(green, greenW));
            if (!string.IsNullOrEmpty(yellow) && yellowW > 0) pool.Add(new WeightedItem(yellow, yellowW));
            if (pool.Count == 0) return;

            string pick = WeightedPicker.Pick(pool);
            if (string.IsNullOrEmpty(pick)) return;

            ItemSlot slot;
            // When the item cannot be placed in an inventory slot, it is spawned at the
            // character's feet instead.
            if (HostApi.GiveItemToInventorySlots(langwang, pick, out slot))
            {
                Plugin.Log.LogInfo("[RollOfTheScout] 精品大果：" + Nick(langwang) + " 获得 1 个 " + pick + "。");
            }
            else
            {
                // 物品栏满 → 直接在脚下生成，兜底保证能力可用
                HostApi.SpawnItemAtFeet(langwang, pick);
                Plugin.Log.LogInfo("[RollOfTheScout] 精品大果：" + Nick(langwang) + " 物品栏已满，" + pick + " 改在脚下生成。");
            }
        }

        /// <summary>
        /// The berry grant follows the same timer pattern as the Astronaut ticks.
        /// </summary>
        private void TickLangwang(List<Character> characters)
        {
            var dt = Time.deltaTime;

            // 被动：周期性发 1 个浆果（绿荔莓 / 黄荔莓随机）
            _langwangBerryTimer += dt;
            float berryInterval = ModConfig.Langwang.BerryIntervalSeconds.Value;
            if (berryInterval > 0f && _langwangBerryTimer >= berryInterval)
            {
                _langwangBerryTimer = 0f;
                foreach (var c in characters)
                {
                    if (_ledger.GetClass(c) == ClassType.Langwang && !IsDead(c))
                        GrantLangwangBerry(c);
                }
            }

            // 上瘾：周期检查「距上次吃荔莓」>= 阈值 才加困倦
            _langwangAddictionTimer += dt;
            float tick = ModConfig.Langwang.AddictionTickInterval.Value;
            float gap = ModConfig.Langwang.AddictionNoBerryInterval.Value;
            float drowsy = ModConfig.Langwang.AddictionDrowsyPerTick.Value;
            // The tick interval, the no-berry gap and the drowsy amount must all be positive for
            // addiction to run.
            if (tick > 0f && gap > 0f && drowsy > 0f && _langwangAddictionTimer >= tick)
            {
                _langwangAddictionTimer = 0f;
                foreach (var c in characters)
                {
                    if (_ledger.GetClass(c) != ClassType.Langwang || IsDead(c)) continue;
                    string id = _ledger.IdOf(c);
                    if (string.IsNullOrEmpty(id)) continue;
                    float last;
                    // The first time a character is seen, the clock starts instead of penalising,
                    // so a new Langwang gets a full gap before drowsiness. With a gap of 60 and a
                    // tick of 10, every tick from 60 s onward adds drowsiness until a berry is
                    // eaten.
                    if (!_langwangLastBerryAt.TryGetValue(id, out last))
                    {
                        // 首次 tick 记录计时起点
                        _langwangLastBerryAt[id] = Time.time;
                        continue;
                    }
                    // The penalty repeats on every tick while the gap is exceeded; only eating a
                    // berry resets `last`.
                    if (Time.time - last >= gap)
                    {
                        HostApi.ApplyStatus(c, CharacterAfflictions.STATUSTYPE.Drowsy, drowsy);
                        Plugin.Log.LogInfo(
                            $"[RollOfTheScout] 上瘾：{Nick(c)} 已 {Time.time - last:0.#} 秒未食用荔莓，困倦+{drowsy * 100f:0.#}");
                    }
                }
            }
        }

        /// <summary>荔颗 / 榔王 食物摄入监听。</summary>
        public void OnLangwangItemConsumed(Item item, Character character)
        {
            if (!_inRun) return;
            if (item == null || character == null) return;
            var klass = _ledger.GetClass(character);
            string id = _ledger.IdOf(character);
            string prefab = PrefabNameOf(item);
            // Berry membership is resolved before the class branch, because both branches need it.
            bool isBerry = IsLiBerry(prefab);

            // 幂等守卫：同一 0.5s 窗口内的重复消耗上报不再重复奖惩。
            if (!string.IsNullOrEmpty(id))
            {
                float guardUntil;
                if (_langwangEatGuardUntil.TryGetValue(id, out guardUntil)
                    && Time.time < guardUntil)
                    return;
                _langwangEatGuardUntil[id] = Time.time + LangwangEatDedupWindow;
            }

            // Langwang path: a berry resets addiction and may give a bonus; any other food adds
            // drowsiness. In both cases the fibrosis injury is checked afterwards.
            if (klass == ClassType.Langwang)
            {
                if (isBerry)
                {
                    // 榔王食用荔莓：清空上瘾计时 + 按颜色给加成
                    if (!string.IsNullOrEmpty(id)) _langwangLastBerryAt[id] = Time.time;
                    // The colour is matched by exact prefab name. A listed berry that is neither
                    // the green nor the yellow item still resets the addiction clock but grants no
                    // bonus.
                    if (prefab == ModConfig.Langwang.GreenBerryItem.Value)
                        GrantSprint(character, "精品大果·青荔莓", false, -1f);
                    else if (prefab == ModConfig.Langwang.YellowBerryItem.Value)
                        GrantInfiniteStamina(character, "精品大果·黄荔莓");
                }
                else
                {
                    // 非荔莓：+困倦
                    float drowsy = ModConfig.Langwang.AddictionDrowsyPerEat.Value;
                    if (drowsy > 0f)
                    {
                        HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Drowsy, drowsy);
                        Plugin.Log.LogInfo("[RollOfTheScout] 上瘾：" + Nick(character) + " 食用非荔莓食物（" + prefab + "），困倦+" + (drowsy * 100f).ToString("0.#"));
                    }
                }

                // 纤维化：名单外的任何物品 → +损伤（isBerry 不影响）
                float damage = ModConfig.Langwang.FibrosisInjuryPerEat.Value;
                // Fibrosis ignores isBerry, so berries also cause injury unless they are named in
                // FibrosisBlacklist.
                if (damage > 0f && !NameListContains(ModConfig.Langwang.FibrosisBlacklist.Value,
                        ref _fibrosisBlacklistRaw, _fibrosisBlacklist, prefab))
                {
                    HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Injury, damage);
                    Plugin.Log.LogInfo("[RollOfTheScout] 纤维化：" + Nick(character) + " 食用物品（" + prefab + "），损伤+" + (damage * 100f).ToString("0.#"));
                }
                // Returning here means a Langwang never builds a conversion streak.
                return;
            }

            // 非榔王：维护荔莓连吃计数 / 推进转化
            if (string.IsNullOrEmpty(id)) return;
            // A berry extends the streak; any non-berry food resets it to zero.
            if (isBerry)
            {
                int streak;
                _langwangBerryStreak.TryGetValue(id, out streak);
                streak += 1;
                _langwangBerryStreak[id] = streak;
                TryLangwangConversion(character, id, streak);
            }
            else
            {
                _langwangBerryStreak[id] = 0;
            }
        }

        private void TryLangwangConversion(Character target, string id, int streak)
        {
            if (!ModConfig.Langwang.ConvertEnabled.Value) return;
            int threshold = ModConfig.Langwang.ConvertStreak.Value;
            // The streak must exceed the threshold, not just reach it: with a threshold of 3,
            // conversion happens on the fourth consecutive berry. A threshold of zero or less
            // disables conversion.
            if (threshold <= 0 || streak <= threshold) return;
            if (_ledger.GetClass(target) == ClassType.Langwang) return; // 榔王食用荔莓不计入此循环
            // Conversion only happens when some character already holds the Langwang class.
            if (!_ledger.HasClassInRoom(ClassType.Langwang)) return;   // 场上需先有一个榔王

            // The old class is read before ForceAssign, so ApplyClassChange and the messages see
            // the previous class.
            var oldClass = _ledger.GetClass(target);
            // If the assignment fails, the streak is kept, so the next berry retries the
            // conversion.
            if (!_ledger.ForceAssign(target, ClassType.Langwang)) return;
            _langwangBerryStreak[id] = 0;
            ApplyClassChange(target, id, oldClass, ClassType.Langwang);
            Plugin.Log.LogInfo(
                $"[RollOfTheScout] 没吃的赶紧戒：{Nick(target)} 连续食用荔莓 {streak} 次（>{threshold}），" +
                "职业 " + ClassLedger.Describe(oldClass) + " → 榔王。");
            ShowToast(Nick(target) + " 没吃的赶紧戒：" + ClassLedger.Describe(oldClass) + " → 榔王");
        }

        // ---------------- 程序员 / Programmer ----------------

        private void TickProgrammer(List<Character> characters)
        {
            // Order matters. Copy may clear and rebuild _programmerCopies, then Refresh removes
            // copies whose target is no longer valid, and only then do the Timers reapply the
            // entries that remain.
            float dt = Time.deltaTime;
            TickProgrammerBug(characters, dt);
            TickProgrammerNight(characters, dt);
            TickProgrammerClean(characters, dt);
            TickProgrammerCopy(characters, dt);
            TickProgrammerCopyRefresh();
            TickProgrammerCopyTimers();
        }

        private void TickProgrammerBug(List<Character> characters, float dt)
        {
            float interval = ModConfig.Programmer.BugIntervalSeconds.Value;
            // Unlike the Astronaut timers, a disabled interval resets the timer, so re-enabling
            // waits a full interval.
            if (interval <= 0f) { _programmerBugTimer = 0f; return; }
            _programmerBugTimer += dt;
            if (_programmerBugTimer < interval) return;
            _programmerBugTimer = 0f;
            foreach (var c in characters)
            {
                if (_ledger.GetClass(c) == ClassType.Programmer && !IsDead(c))
                    GrantProgrammerBug(c);
            }
        }

        // BUG 发虫（物品栏满则本次跳过）
        private void GrantProgrammerBug(Character programmer)
        {
            // Each insect is included only when its item name is non-blank. Weights are passed on
            // unclamped, unlike the Langwang pool.
            string tick = ModConfig.Programmer.BugTickItem.Value;
            string scorpion = ModConfig.Programmer.BugScorpionItem.Value;
            string worm = ModConfig.Programmer.BugWormItem.Value;
            var pool = new List<WeightedItem>(3);
            if (!string.IsNullOrWhiteSpace(tick)) pool.Add(new WeightedItem(tick, ModConfig.Programmer.BugTickWeight.Value));
            if (!string.IsNullOrWhiteSpace(scorpion)) pool.Add(new WeightedItem(scorpion, ModConfig.Programmer.BugScorpionWeight.Value));
            if (!string.IsNullOrWhiteSpace(worm)) pool.Add(new WeightedItem(worm, ModConfig.Programmer.BugWormWeight.Value));

            string pick = WeightedPicker.Pick(pool);
            if (string.IsNullOrEmpty(pick)) return;

            // The item is picked before the slot check so that a skipped grant can still log which
            // insect was dropped.
            if (!HostApi.HasEmptyItemSlot(programmer))
            {
                Plugin.Log.LogInfo("[RollOfTheScout] BUG：" + Nick(programmer) + " 物品栏已满，本次昆虫（" + pick + "）不发放。");
                return;
            }

            ItemSlot slot;
            if (!HostApi.GiveItemToInventorySlots(programmer, pick, out slot))
            {
                Plugin.Log.LogInfo("[RollOfTheScout] BUG：" + Nick(programmer) + " 发放 " + pick + " 失败。");
                return;
            }

            // 毒虫/蝎子 → 按配置中毒。
            float poison = 0f;
            // Poison is applied only after a successful grant. The worm carries none, and if two
            // config names are equal the tick branch wins.
            if (pick == tick) poison = ModConfig.Programmer.BugTickPoison.Value;
            else if (pick == scorpion) poison = ModConfig.Programmer.BugScorpionPoison.Value;
            // Any non-zero value is applied as given, so a negative value lowers poison.
            if (poison != 0f) HostApi.ApplyStatus(programmer, CharacterAfflictions.STATUSTYPE.Poison, poison);

            Plugin.Log.LogInfo("[RollOfTheScout] BUG：" + Nick(programmer) + " 获得 " + pick + (poison != 0f ? "，中毒+" + (poison * 100f).ToString("0.#") : ""));
        }

        private void TickProgrammerNight(List<Character> characters, float dt)
        {
            if (!ModConfig.Programmer.NightOwlEnabled.Value) { _programmerNightTimer = 0f; return; }
            float interval = ModConfig.Programmer.NightOwlIntervalSeconds.Value;
            if (interval <= 0f) { _programmerNightTimer = 0f; return; }
            _programmerNightTimer += dt;
            // The timer resets before the day check, so an interval that ends in daytime is used
            // up with no effect.
            if (_programmerNightTimer < interval) return;
            _programmerNightTimer = 0f;

            var dayNightManager = DayNightManager.instance;
            // An isDay value below 0.5 counts as night, and a missing manager skips the grant.
            if (dayNightManager == null || dayNightManager.isDay >= 0.5f) return;
            foreach (var c in characters)
            {
                if (_ledger.GetClass(c) == ClassType.Programmer && !IsDead(c))
                    GrantSprint(c, "熬夜", false, -1f);
            }
        }

        private void TickProgrammerClean(List<Character> characters, float dt)
        {
            if (!ModConfig.Programmer.CheatEnabled.Value)
            {
                _programmerCleanTimer = 0f;
                return;
            }

            float interval = ModConfig.Programmer.CheatCleanIntervalSeconds.Value;
            // The amount is made positive with Mathf.Abs and then applied as a reduction.
            float amount = Mathf.Abs(ModConfig.Programmer.CheatCleanAmount.Value);
            if (interval <= 0f || amount <= 0f)
            {
                _programmerCleanTimer = 0f;
                return;
            }

            _programmerCleanTimer += dt;
            if (_programmerCleanTimer < interval) return;
            _programmerCleanTimer = 0f;

            // A negative radius is clamped to zero before the proximity check.
            float radius = Mathf.Max(0f, ModConfig.Programmer.CheatSoloRadius.Value);
            var statuses = GetProgrammerStatusTypes();
            if (statuses.Count == 0) return;

            foreach (var c in characters)
            {
                if (_ledger.GetClass(c) != ClassType.Programmer || IsDead(c)) continue;
                if (HasOtherPlayerWithin(c, radius)) continue;

                var candidates = new List<CharacterAfflictions.STATUSTYPE>();
                foreach (var status in statuses)
                {
                    // Only statuses currently above zero are eligible. Example: Poison at 0.3 and
                    // Cold at 0 leaves only Poison to be reduced.
                    if (HostApi.GetStatus(c, status) > 0f) candidates.Add(status);
                }
                if (candidates.Count == 0) continue;

                // One eligible status is chosen uniformly at random per Programmer per interval.
                var picked = candidates[UnityEngine.Random.Range(0, candidates.Count)];
                HostApi.ApplyStatus(c, picked, -amount);
                Plugin.Log.LogInfo(
                    $"[RollOfTheScout] 开挂·无队友：{Nick(c)} 半径 {radius:0.#} 米内无其他玩家，" +
                    $"随机削减「{picked}」{amount * 100f:0.#} 点。");
            }
        }

        private void TickProgrammerCopy(List<Character> characters, float dt)
        {
            if (!ModConfig.Programmer.CheatEnabled.Value ||
                !ModConfig.Programmer.CheatCopyEnabled.Value)
            {
                // Turning the feature off tears down any live copies immediately.
                if (_programmerCopies.Count > 0)
                    ClearProgrammerCopies("开挂·复制已关闭");
                _programmerCopyTimer = 0f;
                return;
            }

            float interval = ModConfig.Programmer.CheatCopyIntervalSeconds.Value;
            if (interval <= 0f)
            {
                if (_programmerCopies.Count > 0)
                    ClearProgrammerCopies("开挂·复制已关闭");
                _programmerCopyTimer = 0f;
                return;
            }

            _programmerCopyTimer += dt;
            if (_programmerCopyTimer < interval) return;
            _programmerCopyTimer = 0f;
            // Every cycle first clears all copies, so a copy lasts at most until the next check,
            // and a Programmer that no longer qualifies simply loses it.
            ClearProgrammerCopies("开挂·复制·下一次检测");

            var statuses = GetProgrammerStatusTypes();
            foreach (var programmer in characters)
            {
                if (_ledger.GetClass(programmer) != ClassType.Programmer || IsDead(programmer)) continue;
                string programmerId = _ledger.IdOf(programmer);
                if (string.IsNullOrEmpty(programmerId)) continue;
                // Only Programmers with no negative status and no insect in their inventory can
                // copy.
                if (HasAnyNegativeStatus(programmer, statuses)) continue;
                if (HasProgrammerInsect(programmer))
                {
                    Plugin.Log.LogInfo(
                        "[RollOfTheScout] 开挂·复制：" + Nick(programmer) +
                        " 物品栏中仍持有昆虫，本周期不复制职业效果。");
                    continue;
                }

                var sources = new List<Character>();
                foreach (var source in characters)
                {
                    // Sources are other living characters with a photonView whose class has at
                    // least one copyable effect.
                    if (source == null || source == programmer || source.photonView == null || IsDead(source)) continue;
                    var candidateClass = _ledger.GetClass(source);
                    if (candidateClass != ClassType.None &&
                        candidateClass != ClassType.Programmer &&
                        HasObtainableProgrammerCopyEffect(candidateClass))
                        sources.Add(source);
                }
                if (sources.Count == 0) continue;

                var sourceCharacter = sources[UnityEngine.Random.Range(0, sources.Count)];
                var sourceClass = _ledger.GetClass(sourceCharacter);
                if (sourceClass == ClassType.None) continue;

                string effectName = PickProgrammerCopyEffect(sourceClass);
                if (string.IsNullOrEmpty(effectName)) continue;

                // 效果种类
                string refreshKind = ProgrammerCopyRefreshKind(sourceClass, effectName);
                // A negative duration becomes zero, and zero turns off timed refresh.
                float duration = Mathf.Max(0f, ModConfig.Programmer.CheatCopyDurationSeconds.Value);
                // With no tick interval, NextTickAt becomes float.MaxValue so the timer pass never
                // fires. A RefreshUntil of -1 marks the copy as having no refresh window.
                float tick = ProgrammerCopyTimerInterval(sourceClass, effectName);
                var copy = new ProgrammerCopy
                {
                    SourceClass = sourceClass,
                    Effect = effectName,
                    Target = programmer,
                    Interval = tick,
                    NextTickAt = tick > 0f ? Time.time + tick : float.MaxValue,
                    RefreshUntil = duration > 0f ? Time.time + duration : -1f,
                    RefreshKind = refreshKind,
                    NextReapplyAt = Time.time + ProgrammerCopyRefreshCadence(refreshKind)
                };

                // Keyed by the Programmer's id, so a Programmer holds at most one copy.
                _programmerCopies[programmerId] = copy;
                // The effect is applied right away; refreshes and ticks only repeat it.
                ApplyProgrammerCopyEffect(programmer, copy);

                Plugin.Log.LogInfo(
                    "[RollOfTheScout] 开挂·复制：" + Nick(programmer) +
                    " 无任何负面状态，复制在场玩家 " + Nick(sourceCharacter) +
                    " 的职业「" + ClassLedger.Describe(sourceClass) + "」随机效果【" + effectName + "】，" +
                    "立即给予并持续到下一次检测。");
                if (ModConfig.Programmer.CheatCopyNotify.Value)
                    ShowToast("【开挂】：程序员 " + Nick(programmer) + " 获得“" + ClassLedger.Describe(sourceClass) + "”【" + effectName + "】效果");
            }
        }

        private void TickProgrammerCopyRefresh()
        {
            if (_programmerCopies.Count == 0) return;

            float now = Time.time;
            List<string> remove = null;
            foreach (var pair in _programmerCopies)
            {
                var copy = pair.Value;
                var programmer = copy.Target;
                // 目标失效则清理。
                if (programmer == null || programmer.photonView == null ||
                    _ledger.GetClass(programmer) != ClassType.Programmer || IsDead(programmer))
                {
                    CleanupProgrammerCopy(copy, "目标失效");
                    remove ??= new List<string>();
                    remove.Add(pair.Key);
                    continue;
                }

                // A refresh is skipped when the copy has no refresh kind, no duration, an expired
                // window, or is not yet due. Example: a copy made at t=100 with a 20 s duration
                // reapplies at every cadence step until t=120.
                if (copy.RefreshKind == null || copy.RefreshUntil <= 0f ||
                    now >= copy.RefreshUntil || now < copy.NextReapplyAt) continue;

                // The write to NextReapplyAt reaches the stored entry only if ProgrammerCopy is a
                // reference type; as a struct it would only change the local copy.
                copy.NextReapplyAt = now + ProgrammerCopyRefreshCadence(copy.RefreshKind);
                ApplyProgrammerCopyEffect(programmer, copy);
            }

            if (remove != null)
                foreach (var id in remove) _programmerCopies.Remove(id);
        }

        private void TickProgrammerCopyTimers()
        {
            if (_programmerCopies.Count == 0) return;

            float now = Time.time;
            foreach (var pair in _programmerCopies)
            {
                var copy = pair.Value;
                // Only interval-based copies without a refresh kind are ticked here, so the two
                // kinds of reapplication never overlap.
                if (copy.Interval <= 0f || copy.RefreshKind != null) continue;

                var programmer = copy.Target;
                // Class and death are not checked here, because the refresh pass just before has
                // already removed entries with invalid targets.
                if (programmer == null || programmer.photonView == null) continue;
                if (now < copy.NextTickAt) continue;

                copy.NextTickAt = now + copy.Interval;
                ApplyProgrammerCopyEffect(programmer, copy);
            }
        }

        private void ClearProgrammerCopies(string reason)
        {
            if (_programmerCopies.Count == 0) return;
            foreach (var pair in _programmerCopies)
                CleanupProgrammerCopy(pair.Value, reason);
            _programmerCopies.Clear();
        }
    }
}
