/*
 * Runs, on the host, the flag-planting blessing that hands every living character a random set of
 * distinct buffs, and the mage's magic scroll loop. TickMageEffects is the per-frame driver: it
 * hands out scrolls on a timer, then fires due entries in _magePending, then pulses
 * _mageContinuous. OnMageScrollConsumed feeds _magePending: a human mage gets one weighted effect
 * after an optional delay, while a skeleton mage starts a chain that re-queues itself with a
 * shared Used list until the chance roll fails or its pool runs out. Timed area effects (净化, 治愈,
 * 反重) add to _mageContinuous and are pulsed by TickMageContinuous until their EndAt.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ExitGames.Client.Photon;
using HarmonyLib;
using Zorro.Core;

namespace RollOfTheScout
{
    /// <summary>
    /// 房主端逻辑：执旗的插旗祝福，以及法师魔法卷轴的自动发放与随机效果（人类形态与骷髅法师的黑魔法连锁）。
    /// </summary>
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        // ─── 执旗 ───
        private void ApplyFlagBearerEffects(Character planter)
        {
            // Clamps the configured range so each living character gets at least one effect; a
            // configured minimum of 0 or less becomes 1.
            int min = Mathf.Max(1, ModConfig.StandardBearer.EffectCountMin.Value);
            // If the configured maximum is below the minimum it is raised to it, so min 3 with max
            // 2 gives a fixed count of 3.
            int max = Mathf.Max(min, ModConfig.StandardBearer.EffectCountMax.Value);
            List<Character> active = HostApi.GetActiveCharacters();
            int affected = 0;
            foreach (Character ch in active)
            {
                if (ch == null || ch.photonView == null || IsDead(ch)) continue;
                // The int overload of Random.Range excludes its upper bound, hence max + 1; with
                // min 1 and max 3 the count is 1, 2 or 3, rolled again for each character.
                int count = UnityEngine.Random.Range(min, max + 1);
                // Each character draws separately, so two players can end up with different
                // blessings.
                List<string> picks = PickDistinctFlagEffects(count);
                foreach (string effect in picks) ApplyFlagEffect(ch, effect);
                affected++;
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 执旗：{Nick(planter)} 的插旗祝福已结算，作用 {affected} 名存活玩家" +
                               $"（每人随机 {min}~{max} 种效果）。");
        }

        /// <summary>从三种效果里无放回抽取 count 种（count 超过可用效果数时能抽多少是多少）。</summary>
        private static List<string> PickDistinctFlagEffects(int count)
        {
            var result = new List<string>();
            if (count <= 0) return result;
            // Entries are rebuilt on every call so that weight changes in the config take effect
            // on the next planting.
            var pool = new List<WeightedItem>
            {
                new WeightedItem("无限体力", ModConfig.StandardBearer.StaminaWeight.Value),
                new WeightedItem("加速", ModConfig.StandardBearer.SprintWeight.Value),
                new WeightedItem("无敌", ModConfig.StandardBearer.InvincibleWeight.Value),
            };
            // Zero or negative weights drop out here, so they can never be drawn and do not count
            // toward the cap below.
            pool.RemoveAll(w => w.Weight <= 0);
            if (pool.Count == 0)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 执旗：三种祝福权重都为 0，本次不施加任何效果。");
                return result;
            }
            // Caps the draws at the pool size: asking for 3 with only two positive weights yields
            // 2 effects, not a repeat.
            int take = Mathf.Min(count, pool.Count);
            for (int i = 0; i < take; i++)
            {
                string picked = WeightedPicker.Pick(pool);
                // An empty pick ends the loop early and returns whatever was drawn so far.
                if (string.IsNullOrEmpty(picked)) break;
                result.Add(picked);
                // The effect name is stored in the PrefabName field of WeightedItem, so matching
                // on it removes the drawn entry.
                pool.RemoveAll(w => w.PrefabName == picked);   // 抽完即移除，保证不重复
            }
            return result;
        }

        /// <summary>
        /// Maps a drawn blessing name to its grant; the case strings must match the names built in
        /// PickDistinctFlagEffects exactly, or the effect is silently skipped.
        /// </summary>
        private void ApplyFlagEffect(Character character, string effect)
        {
            switch (effect)
            {
                case "无限体力":
                    GrantInfiniteStamina(character, "执旗");
                    break;
                case "加速":
                    GrantSprint(character, "执旗", clearDrowsyAfter: true, ModConfig.StandardBearer.SprintDrowsyClearAmount.Value);
                    break;
                case "无敌":
                    FeedTransientItem(character, ItemNames.FortifiedMilk, "执旗");
                    break;
            }
        }

        /// <summary>临时生成 prefab 交给角色使用（食、饮、读等）；约 1 秒后销毁生成物。</summary>
        private void FeedTransientItem(Character character, string prefabName, string reason)
        {
            // The spawned object is a real networked item that the character consumes, so its own
            // use effect is what grants the buff.
            GameObject spawned = HostApi.SpawnTransientItem(prefabName);
            if (spawned == null)
            {
                Plugin.Log.LogWarning($"[RollOfTheScout] {reason}：生成 {prefabName} 失败，{Nick(character)} 未获得该效果。");
                return;
            }
            Item item = spawned.GetComponent<Item>();
            // A spawned object with no Item component is removed over the network right away,
            // since there is nothing to feed and it would otherwise be left in the scene.
            if (item == null) { PhotonNetwork.Destroy(spawned); return; }
            character.FeedItem(item);
            // Destruction is deferred by 1 second through the coroutine rather than done at once,
            // leaving the item in place while FeedItem is handled.
            StartCoroutine(DestroyAfter(spawned, 1f));
            Plugin.Log.LogInfo($"[RollOfTheScout] {reason}：{Nick(character)} 获得 {prefabName}。");
        }

        // ─── 法师 ───
        /// <summary>旅途中每隔若干秒向每个法师发放一份魔法卷轴。</summary>
        private void TickMageEffects(List<Character> characters)
        {
            // 魔法卷轴 自动发放
            float dt = Time.deltaTime;
            // Read every frame, so changing the interval in the config takes effect without
            // restarting the run.
            float interval = ModConfig.Mage.ScrollIntervalSeconds.Value;
            // A zero or negative interval turns scroll delivery off and keeps the timer at 0, so
            // turning it back on starts a fresh full interval.
            if (interval <= 0f) { _mageScrollTimer = 0f; }
            else
            {
                // Accumulates frame time; with a 30 second interval and 0.02 second frames the
                // scrolls go out on roughly the 1500th frame.
                _mageScrollTimer += dt;
                if (_mageScrollTimer >= interval)
                {
                    // Resetting to 0 rather than subtracting the interval drops any overshoot, so
                    // delivery never catches up in bursts after a long frame.
                    _mageScrollTimer = 0f;
                    foreach (Character ch in characters)
                    {
                        // Only living characters recorded as Mage in the ledger receive a scroll;
                        // dead mages miss that round and wait for the next interval.
                        if (_ledger.GetClass(ch) == ClassType.Mage && !IsDead(ch)) GiveMageItem(ch, ModConfig.Mage.ScrollItem.Value);
                    }
                }
            }
            // 法师被动 触发
            if (_magePending.Count > 0)
            {
                float now = Time.time;
                // Walks backwards so RemoveAt does not shift entries that are still to be visited.
                // A chain step appends its successor at the end, beyond i, so the new entry is
                // never handled in the same frame.
                for (int i = _magePending.Count - 1; i >= 0; i--)
                {
                    MagePending p = _magePending[i];
                    // Entries whose character is gone are dropped without firing.
                    if (p.Mage == null || p.Mage.photonView == null) { _magePending.RemoveAt(i); continue; }
                    // Entries that are not yet due stay in the list and are checked again next
                    // frame.
                    if (now < p.ApplyAt) continue;
                    // Removed before it fires, so each entry fires at most once even if the effect
                    // below adds new entries.
                    _magePending.RemoveAt(i);
                    if (IsDead(p.Mage)) continue;
                    // Skeleton entries carry the chain state in the entry itself; human entries
                    // need only the mage.
                    if (p.Skeleton) ApplyMageSkeletonChainStep(p);
                    else ApplyMageHumanEffect(p.Mage);
                }
            }
            // 法师持续性效果 更新
            TickMageContinuous();
        }

        /// <summary>每帧推进法师的持续性效果（每秒一拍的净化/治愈、周期性的反重力场）。</summary>
        private void TickMageContinuous()
        {
            // Cheap early exit for the common frame where no timed effect is active.
            if (_mageContinuous.Count == 0) return;
            float now = Time.time;
            for (int i = _mageContinuous.Count - 1; i >= 0; i--)
            {
                MageContinuous c = _mageContinuous[i];
                // A dead or missing caster ends the whole effect for everyone, because each pulse
                // is centred on the caster's current position.
                if (c.Mage == null || c.Mage.photonView == null || IsDead(c.Mage)) { _mageContinuous.RemoveAt(i); continue; }
                // The expiry check comes before the tick check, so a pulse due exactly at EndAt is
                // not applied.
                if (now >= c.EndAt) { _mageContinuous.RemoveAt(i); continue; }
                if (now < c.NextTickAt) continue;
                // Schedules from the current time, not from the previous tick, so a late frame
                // delays later pulses rather than firing extra ones. The 0.1 second floor turns an
                // interval of 0.05 into 0.1.
                c.NextTickAt = now + Mathf.Max(0.1f, c.Interval);
                ApplyMageContinuousTick(c);
            }
        }

        /// <summary>应用一次法师持续性效果的脉冲：“净化”/“治愈”是每拍清除 Amount 等量负面状态；
        /// “反重”是每拍在目标脚下生成一个反重力诅咒场。</summary>
        private void ApplyMageContinuousTick(MageContinuous c)
        {
            switch (c.Kind)
            {
                case "净化":
                {
                    // The radius is measured from the caster on each pulse, so targets change as
                    // players move.
                    List<Character> targets = HostApi.GetCharactersInRadius(c.Mage.Center, c.Radius);
                    int cleansed = 0;
                    foreach (Character t in targets)
                    {
                        if (t == null || t.photonView == null) continue;
                        if (!c.IncludeSelf && t == c.Mage) continue;
                        if (IsDead(t)) continue;
                        if (_ledger.GetClass(t) == ClassType.MilesSoul)
                        {
                            string targetId = _ledger.IdOf(t);
                            if (!string.IsNullOrEmpty(targetId))
                            {
                                // A MilesSoul target gets its curse-allow window stretched to one
                                // second past the end of this cleanse. Max keeps a longer window
                                // if one is already set. TryGetValue leaves current at 0 when there
                                // is no entry, so the new value is simply until.
                                float until = c.EndAt + 1f;
                                _milesCurseAllowUntil.TryGetValue(targetId, out float current);
                                _milesCurseAllowUntil[targetId] = Mathf.Max(current, until);
                            }
                        }
                        // Builds a full-length delta array that is zero everywhere except the
                        // curable indices, so one call sends the reduction for every listed status
                        // at once.
                        float[] values = new float[HostApi.StatusArrayLength];
                        // With Amount 0.05 each curable status gets -0.05, which the log prints as
                        // -5.
                        foreach (int i in MageCurableIndices) values[i] = -c.Amount;
                        HostApi.SendStatuses(t, values);
                        cleansed++;
                    }
                    Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·净化：{Nick(c.Mage)} 为半径 {c.Radius:0.#} 米内 {cleansed} 名玩家清除负面状态 -{c.Amount * 100f:0.#}。");
                    break;
                }
                case "治愈":
                {
                    List<Character> targets = HostApi.GetCharactersInRadius(c.Mage.Center, c.Radius);
                    int healed = 0;
                    foreach (Character t in targets)
                    {
                        if (t == null || t.photonView == null) continue;
                        if (!c.IncludeSelf && t == c.Mage) continue;
                        if (IsDead(t)) continue;
                        // Only the Injury status is reduced here, by Amount on each pulse.
                        HostApi.ApplyStatus(t, CharacterAfflictions.STATUSTYPE.Injury, -c.Amount);
                        healed++;
                    }
                    Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·治愈：{Nick(c.Mage)} 为半径 {c.Radius:0.#} 米内 {healed} 名玩家清除损伤 -{c.Amount * 100f:0.#}。");
                    break;
                }
                case "反重":
                {
                    // An empty prefab name skips the pulse entirely, though the effect stays in
                    // the list until EndAt.
                    if (string.IsNullOrEmpty(c.Item)) break;
                    List<Character> targets = HostApi.GetCharactersInRadius(c.Mage.Center, c.Radius);
                    int spawned = 0;
                    foreach (Character t in targets)
                    {
                        if (t == null || t.photonView == null) continue;
                        if (!c.IncludeSelf && t == c.Mage) continue;
                        if (IsDead(t)) continue;
                        // Each pulse spawns a new field per target, 0.6 below their centre, so a
                        // 10 second duration at 2 second intervals gives about 6 fields per player
                        // who stays in range.
                        SpawnMageAntiSphere(t.Center + Vector3.down * 0.6f, c.Item);
                        spawned++;
                    }
                    Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·反重：{Nick(c.Mage)} 为半径 {c.Radius:0.#} 米内 {spawned} 名玩家脚下生成反重力场（{c.Item}）。");
                    break;
                }
            }
        }

        /// <summary>
        /// Reacts to any consumed item but acts only during a run, only for characters recorded as
        /// Mage, and only when the item's database prototype has the configured scroll name.
        /// </summary>
        private void OnMageScrollConsumed(Character character, Item item)
        {
            if (!_inRun) return;
            if (character == null || item == null) return;
            if (_ledger.GetClass(character) != ClassType.Mage) return;
            string scrollItem = ModConfig.Mage.ScrollItem.Value;   // "" = 关闭魔法卷轴
            if (string.IsNullOrEmpty(scrollItem)) return;
            // Looks the item up by itemID and compares the prototype's GameObject name, so a
            // spawned copy whose name differs from the prefab still matches.
            if (!ItemDatabase.TryGetItem(item.itemID, out Item proto) || proto == null) return;
            // An empty config value returned above, so this comparison never runs against an empty
            // string.
            if (proto.gameObject.name != scrollItem) return;   // 非魔法卷轴：不触发

            if (IsSkeleton(character))
            {
                // 黑魔法：骷髅法师即刻获得《诅咒》，之后进入连锁触发：每隔若干秒
                // 触发一个黑魔法效果，按概率继续下一个、否则终止。
                float curse = ModConfig.Mage.SkeletonCurse.Value;
                // A curse of exactly 0 skips the status call; negative values are still applied.
                if (curse != 0f)
                {
                    HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Curse, curse);
                }
                // The first chain step is queued with ApplyAt now rather than run inline, so it
                // fires on the next TickMageEffects pass. Starting with an empty Used list lets
                // every later step in this chain share and extend it.
                _magePending.Add(new MagePending
                {
                    Mage = character,
                    ApplyAt = Time.time,
                    Skeleton = true,
                    Used = new List<string>(),
                });

                Plugin.Log.LogInfo($"[RollOfTheScout] 黑魔法：骷髅法师 {Nick(character)} 打开卷轴，诅咒+{curse * 100f:0.#}，" +
                                   $"开始连锁触发（继续概率 {ModConfig.Mage.ChainChance.Value * 100f:0.#}%，" +
                                   $"间隔 {ModConfig.Mage.ChainIntervalSeconds.Value:0.#} 秒）。");
                return;
            }

            // Human mages pay a petrify cost up front, before the random effect is known.
            float petrify = ModConfig.Mage.HumanPetrify.Value;
            if (petrify != 0f)
            {
                HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Petrify, petrify);
            }
            // Negative delays are treated as 0.
            float delay = Mathf.Max(0f, ModConfig.Mage.HumanDelaySeconds.Value);
            if (delay <= 0f)
            {
                // With no delay the effect fires inside this call instead of waiting for the next
                // tick.
                ApplyMageHumanEffect(character);
            }
            else
            {
                // Skeleton defaults to false, so TickMageEffects routes this entry to
                // ApplyMageHumanEffect.
                _magePending.Add(new MagePending { Mage = character, ApplyAt = Time.time + delay });
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴：{Nick(character)} 打开卷轴，石化+{petrify * 100f:0.#}，{delay:0.#} 秒后触发随机效果。");
        }

        /// <summary>法师（人类形态）的随机 9 效果池（配置权重）。</summary>
        private static List<WeightedItem> BuildMageHumanPool()
        {
            // Built fresh on each trigger so config weight changes apply at once; the names here
            // must match the cases in ApplyMageHumanEffect.
            return new List<WeightedItem>
            {
                new WeightedItem("强化",  ModConfig.Mage.WeightBuff.Value),
                new WeightedItem("激化",  ModConfig.Mage.WeightStamina.Value),
                new WeightedItem("固化",  ModConfig.Mage.WeightInvincible.Value),
                new WeightedItem("点化",  ModConfig.Mage.WeightEnlighten.Value),
                new WeightedItem("净化",  ModConfig.Mage.WeightCleanse.Value),
                new WeightedItem("治愈",  ModConfig.Mage.WeightHeal.Value),
                new WeightedItem("反重",  ModConfig.Mage.WeightAntiGrav.Value),
                new WeightedItem("传送",  ModConfig.Mage.WeightTeleport.Value),
                new WeightedItem("苏生",  ModConfig.Mage.WeightRevive.Value),
            };
        }

        /// <summary>骷髅法师（黑魔法）的随机 8 效果池（配置权重）。</summary>
        private static List<WeightedItem> BuildMageSkeletonPool()
        {
            // Built fresh on each chain step; the names must match the cases in
            // ApplyMageSkeletonEffect, and Used stores these same strings.
            return new List<WeightedItem>
            {
                new WeightedItem("血祭",  ModConfig.Mage.WeightBlood.Value),
                new WeightedItem("献祭",  ModConfig.Mage.WeightSacrifice.Value),
                new WeightedItem("易位",  ModConfig.Mage.WeightSwap.Value),
                new WeightedItem("天灾",  ModConfig.Mage.WeightDisaster.Value),
                new WeightedItem("虫灾",  ModConfig.Mage.WeightPlague.Value),
                new WeightedItem("尸变",  ModConfig.Mage.WeightCorpse.Value),
                new WeightedItem("还魂",  ModConfig.Mage.WeightRevenant.Value),
                new WeightedItem("反噬",  ModConfig.Mage.WeightBacklash.Value),
            };
        }

        /// <summary>处理骷髅法师（黑魔法）的一次连锁：从其卡池中随机触发一个未用过的黑魔法，再按概率继续触发下一个（直到卡池用尽或概率结束）。</summary>
        private void ApplyMageSkeletonChainStep(MagePending pending)
        {
            Character mage = pending.Mage;
            if (mage == null || mage.photonView == null) return;
            if (IsDead(mage)) return;

            // 随机触发一个黑魔法（排除权重为 0 / 当前已用列表中的）
            List<WeightedItem> pool = BuildMageSkeletonPool();
            // Disabled effects are removed first, so a chain can trigger at most as many effects
            // as have positive weight, up to 8.
            pool.RemoveAll(w => w.Weight <= 0);
            if (pending.Used != null && pending.Used.Count > 0)
            {
                // Removes effects already fired in this chain, so no effect repeats within one
                // chain.
                pool.RemoveAll(w => pending.Used.Contains(w.PrefabName));
            }
            if (pool.Count == 0)
            {
                Plugin.Log.LogInfo($"[RollOfTheScout] 黑魔法：{Nick(mage)} 无更多可触发效果，连锁结束。");
                return;
            }
            string effect = WeightedPicker.Pick(pool);
            if (string.IsNullOrEmpty(effect)) return;
            // Used is normally set by OnMageScrollConsumed; creating it here keeps the step
            // working if an entry arrives without one.
            if (pending.Used == null) pending.Used = new List<string>();
            pending.Used.Add(effect);
            // Counts the effects fired so far in this chain, this one included, since the list is
            // shared by every step.
            int triggerCount = pending.Used.Count;
            Plugin.Log.LogInfo($"[RollOfTheScout] 黑魔法：{Nick(mage)} 触发第 {triggerCount} 个效果【{effect}】。");
            if (ModConfig.General.MageEffectNotify.Value) ShowToast($"法师·黑魔法：{Nick(mage)} 触发第 {triggerCount} 个【{effect}】");
            ApplyMageSkeletonEffect(mage, effect);

            // 概率判定：触发"下一个"
            float chance = Mathf.Clamp01(ModConfig.Mage.ChainChance.Value);
            // Clamp01 maps a configured 1.5 to 1, so the chain then continues until the pool is
            // empty and the next step logs the end; a chance of 0 or less always stops after this
            // step.
            if (chance > 0f && UnityEngine.Random.value < chance)
            {
                float interval = Mathf.Max(0f, ModConfig.Mage.ChainIntervalSeconds.Value);
                // The successor reuses the same Used list, which is what makes the exclusion above
                // span the whole chain. An interval of 0 still waits until the next frame.
                _magePending.Add(new MagePending { Mage = mage, ApplyAt = Time.time + interval, Skeleton = true, Used = pending.Used });   // 共享同一 Used 列表
                Plugin.Log.LogInfo($"[RollOfTheScout] 黑魔法：{Nick(mage)} 判定继续连锁（概率 {chance * 100f:0.#}%），{interval:0.#} 秒后触发下一个。");
            }
            else
            {
                Plugin.Log.LogInfo($"[RollOfTheScout] 黑魔法：{Nick(mage)} 连锁结束（本次共触发 {triggerCount} 个效果）。");
            }
        }

        /// <summary>应用一次法师人类形态的随机效果（统一的 9 效果池）。</summary>
        private void ApplyMageHumanEffect(Character mage)
        {
            if (mage == null || mage.photonView == null) return;
            if (IsDead(mage)) return;
            // Disabled effects are removed so that only positive weights can be drawn.
            List<WeightedItem> pool = BuildMageHumanPool();
            pool.RemoveAll(w => w.Weight <= 0);
            if (pool.Count == 0)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 魔法卷轴：9 种效果权重全为 0，本次不触发任何效果。");
                return;
            }
            string effect = WeightedPicker.Pick(pool);
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴：{Nick(mage)} 触发【{effect}】。");
            if (ModConfig.General.MageEffectNotify.Value) ShowToast($"法师·魔法卷轴：{Nick(mage)} 触发【{effect}】");
            switch (effect)
            {
                case "强化": DoMageBuff(mage); break;
                case "激化": DoMageStamina(mage); break;
                case "固化": DoMageInvincible(mage); break;
                case "点化": DoMageEnlighten(mage); break;
                case "净化": DoMageCleanse(mage); break;
                case "治愈": DoMageHeal(mage); break;
                case "反重": DoMageAntiGrav(mage); break;
                case "传送": DoMageTeleport(mage); break;
                case "苏生": DoMageRevive(mage); break;
            }
        }

        // ── 法师（人类形态）随机效果 ──
        private void DoMageBuff(Character mage)
        {
            float r = ModConfig.Mage.BuffRadius.Value;
            int n = 0;
            // The caster is not excluded here, so a mage inside its own radius is sped up too.
            foreach (Character t in HostApi.GetCharactersInRadius(mage.Center, r))
            {
                if (t == null || t.photonView == null || IsDead(t)) continue;
                GrantSprint(t, "魔法卷轴·强化", clearDrowsyAfter: true);
                n++;
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·强化：{Nick(mage)} 为半径 {r:0.#} 米内 {n} 名玩家施加加速。");
        }

        private void DoMageStamina(Character mage)
        {
            float r = ModConfig.Mage.StaminaRadius.Value;
            int n = 0;
            foreach (Character t in HostApi.GetCharactersInRadius(mage.Center, r))
            {
                if (t == null || t.photonView == null || IsDead(t)) continue;
                GrantInfiniteStamina(t, "魔法卷轴·激化");
                n++;
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·激化：{Nick(mage)} 为半径 {r:0.#} 米内 {n} 名玩家施加无限体力。");
        }

        private void DoMageInvincible(Character mage)
        {
            float r = ModConfig.Mage.InvincibleRadius.Value;
            int n = 0;
            foreach (Character t in HostApi.GetCharactersInRadius(mage.Center, r))
            {
                if (t == null || t.photonView == null || IsDead(t)) continue;
                // Each target is fed its own transient item, so the spawn and the one-second
                // cleanup happen once per player in range.
                FeedTransientItem(t, ItemNames.FortifiedMilk, "魔法卷轴·固化");
                n++;
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·固化：{Nick(mage)} 为半径 {r:0.#} 米内 {n} 名玩家施加无敌。");
        }

        private void DoMageEnlighten(Character mage)
        {
            float r = ModConfig.Mage.EnlightenRadius.Value;
            float amt = ModConfig.Mage.EnlightenStamina.Value;
            // Only an amount of exactly 0 skips the effect; negative values are passed through to
            // BoostExtraStamina.
            if (amt == 0f) return;
            int n = 0;
            foreach (Character t in HostApi.GetCharactersInRadius(mage.Center, r))
            {
                if (t == null || t.photonView == null) continue;
                if (t == mage) continue;   // 不作用于法师自己
                if (IsDead(t)) continue;
                HostApi.BoostExtraStamina(t, amt);
                n++;
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·点化：{Nick(mage)} 为半径 {r:0.#} 米内 {n} 名玩家额外体力+{amt * 100f:0.#}。");
        }

        private void DoMageCleanse(Character mage)
        {
            // 持续 CleanseDuration 秒的净化：立刻作用一次，之后每秒对半径内玩家（含施法者）清除一份负面状态。
            float duration = ModConfig.Mage.CleanseDuration.Value;
            float amt = ModConfig.Mage.CleansePerSecond.Value;
            // Both the duration and the per-second amount must be positive, or nothing is queued.
            if (duration <= 0f || amt <= 0f) return;
            float now = Time.time;
            // NextTickAt equal to now means the first pulse comes on the next TickMageContinuous
            // pass; when this is reached from a pending entry it lands in the same frame, since
            // TickMageContinuous runs after the pending loop.
            _mageContinuous.Add(new MageContinuous
            {
                Mage = mage,
                Kind = "净化",
                Radius = ModConfig.Mage.CleanseRadius.Value,
                IncludeSelf = true,   // 净化也作用于施法者自己
                Amount = amt,
                Interval = 1f,   // 每秒
                NextTickAt = now,   // 立刻作用一次
                EndAt = now + duration,
            });
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·净化：{Nick(mage)} 触发持续 {duration:0.#} 秒的净化（每秒 -{amt * 100f:0.#}）。");
        }

        private void DoMageHeal(Character mage)
        {
            // 持续 HealDuration 秒的治愈：立刻作用一次，之后每秒为半径内玩家（含施法者）清除一份损伤。
            float duration = ModConfig.Mage.HealDuration.Value;
            float amt = ModConfig.Mage.HealPerSecond.Value;
            // Same rule as cleanse: a non-positive duration or amount disables the heal.
            if (duration <= 0f || amt <= 0f) return;
            float now = Time.time;
            _mageContinuous.Add(new MageContinuous
            {
                Mage = mage,
                Kind = "治愈",
                Radius = ModConfig.Mage.HealRadius.Value,
                IncludeSelf = true,   // 治愈也作用于施法者自己
                Amount = amt,
                Interval = 1f,   // 每秒
                NextTickAt = now,   // 立刻作用一次
                EndAt = now + duration,
            });
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·治愈：{Nick(mage)} 触发持续 {duration:0.#} 秒的治愈（每秒 -{amt * 100f:0.#}）。");
        }

        private void DoMageAntiGrav(Character mage)
        {
            // 持续 AntiGravDuration 秒的反重力：立刻作用一次，之后每隔 AntiGravInterval 秒
            // 在半径内每名玩家（含施法者）脚下 0.6 米处生成一个反重力场。
            float duration = ModConfig.Mage.AntiGravDuration.Value;
            float interval = ModConfig.Mage.AntiGravInterval.Value;
            string item = ModConfig.Mage.AntiGravPrefab.Value;
            // The interval must be positive here too, although TickMageContinuous would floor it
            // at 0.1 anyway.
            if (duration <= 0f || interval <= 0f || string.IsNullOrEmpty(item)) return;
            float now = Time.time;
            _mageContinuous.Add(new MageContinuous
            {
                Mage = mage,
                Kind = "反重",
                Radius = ModConfig.Mage.AntiGravRadius.Value,
                IncludeSelf = true,
                Interval = interval,
                Item = item,
                NextTickAt = now,
                EndAt = now + duration,
            });
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·反重：{Nick(mage)} 触发持续 {duration:0.#} 秒、每 {interval:0.#} 秒生成反重力场（{item}）。");
        }

        private void DoMageTeleport(Character mage)
        {
            // 将施法者附近一定范围内的玩家传送到一名距施法者至少 TeleportMinDistance 米的随机玩家处。
            // 用 “WarpPlayerRPC(pos,true)” 广播给各端。
            float r = ModConfig.Mage.TeleportRadius.Value;
            float minDist = ModConfig.Mage.TeleportMinDistance.Value;
            // The destination is chosen before anyone moves, so the target's position is read only
            // once.
            Character targetPlayer = PickRandomFarPlayer(mage, minDist);
            if (targetPlayer == null)
            {
                Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·传送：{Nick(mage)} 附近没有 {minDist:0.#} 米外的玩家，本次不传送。");
                return;
            }
            // Every warped player is sent to the same point, the target's centre at this moment.
            Vector3 pos = targetPlayer.Center;
            int moved = 0;
            foreach (Character t in HostApi.GetCharactersInRadius(mage.Center, r))
            {
                if (t == null || t.photonView == null) continue;
                if (IsDead(t)) continue;
                // The RPC goes to all clients with the position and a true flag, so each client
                // applies the same warp.
                t.photonView.RPC("WarpPlayerRPC", RpcTarget.All, pos, true);
                moved++;
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·传送：{Nick(mage)} 将半径 {r:0.#} 米内 {moved} 名玩家传送至 {Nick(targetPlayer)} 处。");
        }

        private void DoMageRevive(Character mage)
        {
            // 苏生：随机复活一名可复活的玩家；若无人可复活，则清除自身全部负面状态（不屈）。
            List<Character> deads = CollectRevivable(mage);
            // When no one can be revived the scroll is not wasted: the caster's own negative
            // statuses are cleared instead.
            if (deads.Count == 0)
            {
                HostApi.ClearAllNegativeStatuses(mage);
                Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·苏生：{Nick(mage)} 没有可复活的玩家，改为清除自身全部负面状态（不屈）。");
                return;
            }
            // Uniform choice among the revivable characters; the int Range excludes its upper
            // bound, so every index is reachable.
            Character d = deads[UnityEngine.Random.Range(0, deads.Count)];
            ReviveNear(mage, d, false);
            Plugin.Log.LogInfo($"[RollOfTheScout] 魔法卷轴·苏生：{Nick(mage)} 复活了 {Nick(d)}。");
        }

        // ── 法师（黑魔法）随机效果 ──
        private void ApplyMageSkeletonEffect(Character mage, string effect)
        {
            // Names not listed here do nothing; the pool in BuildMageSkeletonPool is the only
            // source of these strings.
            switch (effect)
            {
                case "血祭": DoMageBlood(mage); break;
                case "献祭": DoMageSacrifice(mage); break;
                case "易位": DoMageSwap(mage); break;
                case "天灾": DoMageDisaster(mage); break;
                case "虫灾": DoMagePlague(mage); break;
                case "尸变": DoMageCorpse(mage); break;
                case "还魂": DoMageRevenant(mage); break;
                case "反噬": DoMageBacklash(mage); break;
            }
        }

        /// <summary>血祭：对范围内存活的人类玩家施加《损伤》、额外体力与加速；施法者按受影响人数追加《诅咒》与额外体力，并获得加速与无敌。</summary>
        private void DoMageBlood(Character mage)
        {
            // Skeletons and dead or dying characters are skipped, so only living humans in range
            // pay the injury cost.
            float r = ModConfig.Mage.BloodRadius.Value;
            float injury = ModConfig.Mage.BloodInjury.Value;
            float stamina = ModConfig.Mage.BloodStamina.Value;
            int n = 0;
            foreach (Character t in HostApi.GetCharactersInRadius(mage.Center, r))
            {
                if (t == null || t.photonView == null) continue;
                // The check does not exclude the caster by identity; a skeleton caster is left out
                // because it is a skeleton.
                if (IsSkeleton(t)) continue;   // 排除骷髅
                if (IsDead(t)) continue;   // 排除死亡/濒死
                if (injury != 0f) HostApi.ApplyStatus(t, CharacterAfflictions.STATUSTYPE.Injury, injury);
                if (stamina != 0f) HostApi.BoostExtraStamina(t, stamina);
                GrantSprint(t, "黑魔法·血祭", clearDrowsyAfter: false);
                n++;
            }
            // The caster's cost and gain scale with the number hit: a per-target curse of 0.05
            // with 3 targets gives 0.15, logged as +15. With no targets both are 0 and skipped,
            // but sprint and the fortified milk are still granted.
            float selfCurse = ModConfig.Mage.BloodSelfCursePerTarget.Value * n;
            float selfStamina = ModConfig.Mage.BloodSelfStaminaPerTarget.Value * n;
            // 作用于自身（施法者）
            if (selfCurse != 0f) HostApi.ApplyStatus(mage, CharacterAfflictions.STATUSTYPE.Curse, selfCurse);
            if (selfStamina != 0f) HostApi.BoostExtraStamina(mage, selfStamina);
            GrantSprint(mage, "黑魔法·血祭", clearDrowsyAfter: false);
            FeedTransientItem(mage, ItemNames.FortifiedMilk, "黑魔法·血祭");
            Plugin.Log.LogInfo($"[RollOfTheScout] 黑魔法·血祭：{Nick(mage)} 影响 {n} 名人类玩家，自身诅咒+{selfCurse * 100f:0.#}、体力+{selfStamina * 100f:0.#}。");
        }

        /// <summary>献祭：让范围内随机一名其他存活玩家使用配置的物品；施法者自身获得加速、无限体力、无敌，并追加《诅咒》。</summary>
        private void DoMageSacrifice(Character mage)
        {
            float r = ModConfig.Mage.SacrificeRadius.Value;
            string deathItem = ModConfig.Mage.SacrificeItem.Value;
            float selfCurse = ModConfig.Mage.SacrificeSelfCurse.Value;
            // Only other living characters can be chosen; the caster is never the victim.
            List<Character> aliveIn = new List<Character>();
            foreach (Character t in HostApi.GetCharactersInRadius(mage.Center, r))
            {
                if (t == null || t.photonView == null) continue;
                if (t == mage) continue;
                if (IsDead(t)) continue;
                aliveIn.Add(t);
            }
            // With no candidate or an empty item name only the log line changes; the caster's
            // buffs and curse below apply either way.
            if (aliveIn.Count > 0 && !string.IsNullOrEmpty(deathItem))
            {
                Character victim = aliveIn[UnityEngine.Random.Range(0, aliveIn.Count)];
                FeedTransientItem(victim, deathItem, "黑魔法·献祭");
                Plugin.Log.LogInfo($"[RollOfTheScout] 黑魔法·献祭：{Nick(mage)} 使 {Nick(victim)} 被使用 {deathItem}。");
            }
            else Plugin.Log.LogInfo($"[RollOfTheScout] 黑魔法·献祭：{Nick(mage)} 半径 {r:0.#} 米内没有可献祭的玩家。");
            // The caster's rewards come even when no one was sacrificed.
            GrantSprint(mage, "黑魔法·献祭", clearDrowsyAfter: false);   // 施法者自身
            GrantInfiniteStamina(mage, "黑魔法·献祭");   // 施法者自身
            FeedTransientItem(mage, ItemNames.FortifiedMilk, "黑魔法·献祭");   // 施法者自身
            // 作用于自身（施法者）
            if (selfCurse != 0f) HostApi.ApplyStatus(mage, CharacterAfflictions.STATUSTYPE.Curse, selfCurse);
        }
    }
}
