/*
 * Keeps the per-round record of which class each player holds, keyed by a string identity worked
 * out from the character's PhotonView rather than by the view itself. IdOf turns a character into
 * that identity: it checks candidates against claims held by other players who are still active,
 * then caches the result per view. Assign, TryReassign and ForceAssign write the registry, each
 * using the enabled flags, weights and min/max quotas read from ModConfig. GetClass serves reads
 * through a per-view cache that every write clears. Clear resets all four dictionaries together,
 * so identities and claims are rebuilt from scratch afterwards.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace RollOfTheScout
{
    /// <summary>
    /// 职业登记：按玩家的稳定标识记录职业，负责名额核算、分配、重抽与强制设置。
    /// </summary>
    public sealed class ClassLedger
    {
        /// <summary>登记在册的玩家数。</summary>
        public int Count => _byId.Count;


        /// <summary>
        /// Wipes the registry and every cache together; leaving _idByView or _claimById behind
        /// would let the next round reuse identities and claims that belong to views from the
        /// previous round.
        /// </summary>
        public void Clear()
        {
            // The authoritative id-to-class registry; Count and the quota checks read it, so after
            // this line every class count is zero.
            _byId.Clear();
            _idByView.Clear();
            _classByView.Clear();
            // Claims go too, so after a Clear any candidate id is free again for whichever
            // character asks for it first.
            _claimById.Clear();
        }

        /// <summary>按标识读取职业。</summary>
        public bool TryGet(string id, out ClassType type)
        {
            // The out value is set to None before the lookup, so a caller that ignores the return
            // value still reads None when the id is missing or unregistered.
            type = ClassType.None;
            // The empty check runs before the lookup because Dictionary throws on a null key, and
            // IdOf returns null whenever it cannot resolve a character.
            return !string.IsNullOrEmpty(id) && _byId.TryGetValue(id, out type);
        }

        /// <summary>
        /// 取角色的<b>稳定标识</b>。结果按 <see cref="PhotonView"/> 缓存；
        /// 候选标识已被房间里仍有效的别的持有者占住时取下一个。
        /// </summary>
        public string IdOf(Character character)
        {
            if (character == null)
            {
                return null;
            }

            // The view is both the cache key and the source of the claim key, so a character
            // without one cannot get an id at all.
            PhotonView view = character.photonView;
            if (view == null)
            {
                return null;
            }

            // 同一 PhotonView 的稳定标识不会变，直接走缓存。
            if (_idByView.TryGetValue(view, out string cached))
            {
                // A cache hit returns at once, without checking claims again; the id picked the
                // first time stays fixed for that view until Clear.
                return cached;
            }

            // Builds the in-round claim key: the owner's actor number when the view has an owner,
            // otherwise the negated view id. For example, actor 3 gives 3, and an ownerless view
            // 1001 gives -1001. Keeping the two cases on opposite signs is what lets IsClaimActive
            // tell them apart.
            int claimKey = view.Owner != null ? view.Owner.ActorNumber : -view.ViewID;

            // 逐个候选取；已被仍然有效的别的持有者占住就取下一个。
            List<string> candidates = new List<string>(4);
            // The candidate list comes from HostApi in its own order; the loop below takes the
            // first usable entry, so earlier candidates win whenever they are free.
            HostApi.FillStableIdCandidates(character, candidates);
            if (candidates.Count == 0)
            {
                // With no candidates at all the method returns null without caching anything, so a
                // later call for the same view tries again.
                return null;
            }

            string id = null;
            for (int i = 0; i < candidates.Count; i++)
            {
                string candidate = candidates[i];
                // A candidate is skipped only when all three hold: it is already claimed, the
                // claim belongs to a different key, and that holder is still active. A stale
                // claim, or the character's own earlier claim, does not block it. For example, if
                // "x" is held by actor 5 and actor 5 is still in the room, actor 3 moves on to the
                // next candidate.
                if (_claimById.TryGetValue(candidate, out int holder) && holder != claimKey && IsClaimActive(holder))
                {
                    continue;
                }

                id = candidate;
                break;
            }

            // 候选全被占用时退回每局标识（玩家号或视图号）。
            if (string.IsNullOrEmpty(id))
            {
                // Fallback when every candidate is taken by another active holder: "a:" plus the
                // actor number, or "v:" plus the view id. These ids are unique within the round,
                // but they are not checked against _claimById.
                id = view.Owner != null ? "a:" + view.Owner.ActorNumber : "v:" + view.ViewID;
            }

            // Caches the id for this view and writes the claim under this character's key. A claim
            // already under that id is replaced, so from now on other characters skip it while
            // this key stays active.
            _idByView[view] = id;
            _claimById[id] = claimKey;
            // With several candidates the log lists all of them, which shows why the chosen one
            // won when an earlier one was taken.
            if (candidates.Count > 1)
            {
                Plugin.Log.LogInfo($"[ClassLedger] 稳定标识：{Nick(character)} → {id}（候选：{string.Join(" | ", candidates)}）");
            }
            else
            {
                Plugin.Log.LogInfo($"[ClassLedger] 稳定标识：{Nick(character)} → {id}");
            }

            return id;
        }

        /// <summary>登记键是否仍有效：0 视为有效；正数为玩家号，不在当前房间即失效；负数为视图号，视图不存在即失效。</summary>
        private static bool IsClaimActive(int claimKey)
        {
            // Key 0 fits neither sign, so it counts as active and permanently blocks its candidate
            // for other keys.
            if (claimKey == 0)
            {
                return true;
            }

            if (claimKey > 0)
            {
                // Positive keys are actor numbers: the claim lasts while that actor is in the
                // current room. With no current room, the claim is kept rather than dropped.
                Room room = PhotonNetwork.CurrentRoom;
                return room == null || room.GetPlayer(claimKey) != null;
            }

            // Negative keys are negated view ids, so the sign is flipped back before the lookup;
            // the claim lasts as long as that view still exists.
            return PhotonView.Find(-claimKey) != null;
        }

        /// <summary>解析角色的职业，结果按视图缓存。</summary>
        public ClassType GetClass(Character character)
        {
            if (character == null)
            {
                return ClassType.None;
            }

            PhotonView view = character.photonView;
            if (view == null)
            {
                return ClassType.None;
            }

            // Cached answers include None, so a character with no registered class costs one
            // dictionary lookup per call until the next write clears the cache.
            if (_classByView.TryGetValue(view, out ClassType hit))
            {
                return hit;
            }

            // Resolves through IdOf, which may itself cache an id and write a claim; TryGet
            // accepts a null id and yields None.
            ClassType type = TryGet(IdOf(character), out ClassType resolved) ? resolved : ClassType.None;
            // The result is cached even when it is None; Assign, TryReassign, ForceAssign and
            // Clear all empty this cache, so a stale None cannot outlive a change to the registry.
            _classByView[view] = type;
            return type;
        }

        /// <summary>本局状态里是否已经分配了某个职业。</summary>
        public bool HasClassInRoom(ClassType type)
        {
            // Linear scan over every registered id. Entries leave _byId only through Clear, so an
            // id assigned earlier in the round still counts here.
            foreach (KeyValuePair<string, ClassType> entry in _byId)
            {
                if (entry.Value == type)
                {
                    return true;
                }
            }

            return false;
        }

        // ------------------------------------------------------------------
        // 名额（容量 / 最小 / 最大 / 强制 / 满员）
        // ------------------------------------------------------------------

        /// <summary>
        /// 本局总容量 = 所有已启用职业「最大名额数」之和。
        /// 任一启用职业「最大名额数 ≤ 0」即视为没有上限，返回 <see cref="int.MaxValue"/>。
        /// </summary>
        public int TotalCapacity()
        {
            // Sums MaxOf over the enabled classes in the same order that GetEnabledClasses uses.
            // For example, Explorer max 2 plus Doctor max 1 gives 3. If a third enabled class has
            // max 0, the method returns int.MaxValue at once and skips the rest of the list.
            int sum = 0;

            if (ModConfig.Explorer.Enabled.Value)
            {
                int max = MaxOf(ClassType.Explorer);
                // MaxOf already clamps negatives to 0, so this test really means the setting is 0
                // or below, which is read as unlimited.
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Leader.Enabled.Value)
            {
                int max = MaxOf(ClassType.Leader);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Logistician.Enabled.Value)
            {
                int max = MaxOf(ClassType.Logistician);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Doctor.Enabled.Value)
            {
                int max = MaxOf(ClassType.Doctor);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Assassin.Enabled.Value)
            {
                int max = MaxOf(ClassType.Assassin);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Pandora.Enabled.Value)
            {
                int max = MaxOf(ClassType.Pandora);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Necromancer.Enabled.Value)
            {
                int max = MaxOf(ClassType.Necromancer);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.M.Enabled.Value)
            {
                int max = MaxOf(ClassType.M);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Savage.Enabled.Value)
            {
                int max = MaxOf(ClassType.Savage);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Scout.Enabled.Value)
            {
                int max = MaxOf(ClassType.Scout);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.StandardBearer.Enabled.Value)
            {
                int max = MaxOf(ClassType.StandardBearer);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Dancer.Enabled.Value)
            {
                int max = MaxOf(ClassType.Dancer);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Daihao.Enabled.Value)
            {
                int max = MaxOf(ClassType.Daihao);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Saint.Enabled.Value)
            {
                int max = MaxOf(ClassType.Saint);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Mage.Enabled.Value)
            {
                int max = MaxOf(ClassType.Mage);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Challenger.Enabled.Value)
            {
                int max = MaxOf(ClassType.Challenger);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.MasterChef.Enabled.Value)
            {
                int max = MaxOf(ClassType.MasterChef);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Cook.Enabled.Value)
            {
                int max = MaxOf(ClassType.Cook);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Pacifist.Enabled.Value)
            {
                int max = MaxOf(ClassType.Pacifist);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Hamster.Enabled.Value)
            {
                int max = MaxOf(ClassType.Hamster);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Firefighter.Enabled.Value)
            {
                int max = MaxOf(ClassType.Firefighter);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Narcissist.Enabled.Value)
            {
                int max = MaxOf(ClassType.Narcissist);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.LoneWolf.Enabled.Value)
            {
                int max = MaxOf(ClassType.LoneWolf);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Gunner.Enabled.Value)
            {
                int max = MaxOf(ClassType.Gunner);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Band.Enabled.Value)
            {
                int max = MaxOf(ClassType.Band);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            // MilesSoul counts toward capacity whenever its Enabled flag is on; the BeachOnly
            // check that GetEnabledClasses applies is not consulted here.
            if (ModConfig.MilesSoul.Enabled.Value)
            {
                int max = MaxOf(ClassType.MilesSoul);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Qu.Enabled.Value)
            {
                int max = MaxOf(ClassType.Qu);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Astronaut.Enabled.Value)
            {
                int max = MaxOf(ClassType.Astronaut);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Langwang.Enabled.Value)
            {
                int max = MaxOf(ClassType.Langwang);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            if (ModConfig.Programmer.Enabled.Value)
            {
                int max = MaxOf(ClassType.Programmer);
                if (max <= 0)
                {
                    return int.MaxValue;
                }

                sum += max;
            }

            // Only reached when every enabled class has a positive cap. If none are enabled the
            // sum is 0, so IsFull is true even for an empty registry.
            return sum;
        }

        /// <summary>本局名额已用光 = 已分配人数 ≥ 总容量。</summary>
        public bool IsFull() => Count >= TotalCapacity();

        /// <summary>为一名新玩家分配职业。返回 <see cref="ClassType.None"/> 表示本次不上职业（满员或未启用）。</summary>
        public ClassType Assign(Character character)
        {
            // Resolving the id first also records this character's claim, even if no class ends up
            // being assigned.
            string id = IdOf(character);
            if (string.IsNullOrEmpty(id))
            {
                return ClassType.None;
            }

            // Rebuilt on every call, so config changes and the MilesSoul beach state apply to the
            // very next assignment.
            List<ClassType> enabled = GetEnabledClasses();
            if (enabled.Count == 0)
            {
                return ClassType.None;
            }

            // RandomAssign picks between the weighted, minimum-first picker and the fixed-order
            // picker. Both return None only when every enabled class is at its cap.
            ClassType chosen = ModConfig.General.RandomAssign.Value ? PickByWeight(enabled) : PickInOrder(enabled);
            if (chosen == ClassType.None)
            {
                Plugin.Log.LogInfo($"[ClassLedger] 所有职业名额已满，{Nick(character)} 本次不分配职业。");
                return ClassType.None;
            }

            // Overwrites any class the id already had. The pickers count the id's existing entry
            // too, so a re-assignment sees its own old class as occupied.
            _byId[id] = chosen;
            // Clears the whole view cache, not just this view's entry, because other views can map
            // to the same id.
            _classByView.Clear();
            Plugin.Log.LogInfo($"[ClassLedger] 分配职业：{Nick(character)} → {Describe(chosen)}");
            return chosen;
        }

        /// <summary>
        /// 按当前配置重抽一次职业，原职业不进入候选池。
        /// 受「最大名额数」约束：当前人数已达上限的职业不进入候选池。
        /// </summary>
        public bool TryReassign(Character character, out ClassType oldType, out ClassType newType)
        {
            // Both out values start as None, so every false return leaves them in a defined state.
            oldType = ClassType.None;
            newType = ClassType.None;
            string id = IdOf(character);
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            // Only an id that already has a class can be re-rolled; oldType then holds that class
            // for the caller.
            if (!_byId.TryGetValue(id, out oldType))
            {
                return false;
            }

            List<ClassType> pool = new List<ClassType>();
            // Builds the pool from scratch: the current class is left out, and so is any class at
            // its cap. This path ignores the RandomAssign switch and the minimum quotas and always
            // draws by weight.
            foreach (ClassType enabled in GetEnabledClasses())
            {
                if (enabled == oldType)
                {
                    continue;
                }

                // The counts still include this player under the old class, which is excluded
                // above anyway, so the caps here are judged against everyone else.
                if (IsCapped(enabled, CountOf(enabled)))
                {
                    continue;
                }

                pool.Add(enabled);
            }

            if (pool.Count == 0)
            {
                return false;
            }

            // The pool is non-empty at this point, and WeightedPick always returns one of its
            // members, falling back to a uniform draw when every weight is zero.
            newType = WeightedPick(pool);
            if (newType == ClassType.None)
            {
                return false;
            }

            // The registry changes only after a pick succeeds, so every false return leaves the
            // old class in place.
            _byId[id] = newType;
            _classByView.Clear();
            return true;
        }

        /// <summary>强制把玩家的职业设置为给定值；返回是否实际改动。</summary>
        public bool ForceAssign(Character character, ClassType type)
        {
            // None is refused, so ForceAssign cannot be used to strip a class; removing one
            // happens only through Clear.
            if (type == ClassType.None)
            {
                return false;
            }

            string id = IdOf(character);
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            // Reports no change when the class is already the same, which lets callers skip
            // follow-up work. Otherwise the write goes ahead without looking at enabled flags or
            // caps.
            if (_byId.TryGetValue(id, out ClassType current) && current == type)
            {
                return false;
            }

            // A forced class can push a class past its cap; after that, CountOf reports the larger
            // number, and IsCapped keeps that class out of later picks.
            _byId[id] = type;
            _classByView.Clear();
            return true;
        }

        // ------------------------------------------------------------------
        // 内部工具
        // ------------------------------------------------------------------

        /// <summary>日志用的方便标识（仅诊断，不用作字典键）。</summary>
        private static string Nick(Character character)
        {
            // Every link in the chain is null-checked, so logging works for any character and
            // prints "?" when there is no owner.
            return character != null && character.photonView != null && character.photonView.Owner != null
                ? $"{character.photonView.Owner.NickName}(#{character.photonView.Owner.ActorNumber})"
                : "?";
        }

        /// <summary>
        /// Returns the enabled classes in a fixed order. That order decides the result in
        /// PickInOrder, the order of buckets in WeightedPick, and the order TotalCapacity walks.
        /// </summary>
        private static List<ClassType> GetEnabledClasses()
        {
            List<ClassType> list = new List<ClassType>();

            if (ModConfig.Explorer.Enabled.Value)
            {
                list.Add(ClassType.Explorer);
            }

            if (ModConfig.Leader.Enabled.Value)
            {
                list.Add(ClassType.Leader);
            }

            if (ModConfig.Logistician.Enabled.Value)
            {
                list.Add(ClassType.Logistician);
            }

            if (ModConfig.Doctor.Enabled.Value)
            {
                list.Add(ClassType.Doctor);
            }

            if (ModConfig.Assassin.Enabled.Value)
            {
                list.Add(ClassType.Assassin);
            }

            if (ModConfig.Pandora.Enabled.Value)
            {
                list.Add(ClassType.Pandora);
            }

            if (ModConfig.Necromancer.Enabled.Value)
            {
                list.Add(ClassType.Necromancer);
            }

            if (ModConfig.M.Enabled.Value)
            {
                list.Add(ClassType.M);
            }

            if (ModConfig.Savage.Enabled.Value)
            {
                list.Add(ClassType.Savage);
            }

            if (ModConfig.Scout.Enabled.Value)
            {
                list.Add(ClassType.Scout);
            }

            if (ModConfig.StandardBearer.Enabled.Value)
            {
                list.Add(ClassType.StandardBearer);
            }

            if (ModConfig.Dancer.Enabled.Value)
            {
                list.Add(ClassType.Dancer);
            }

            if (ModConfig.Daihao.Enabled.Value)
            {
                list.Add(ClassType.Daihao);
            }

            if (ModConfig.Saint.Enabled.Value)
            {
                list.Add(ClassType.Saint);
            }

            if (ModConfig.Mage.Enabled.Value)
            {
                list.Add(ClassType.Mage);
            }

            if (ModConfig.Challenger.Enabled.Value)
            {
                list.Add(ClassType.Challenger);
            }

            if (ModConfig.MasterChef.Enabled.Value)
            {
                list.Add(ClassType.MasterChef);
            }

            if (ModConfig.Cook.Enabled.Value)
            {
                list.Add(ClassType.Cook);
            }

            if (ModConfig.Pacifist.Enabled.Value)
            {
                list.Add(ClassType.Pacifist);
            }

            if (ModConfig.Hamster.Enabled.Value)
            {
                list.Add(ClassType.Hamster);
            }

            if (ModConfig.Firefighter.Enabled.Value)
            {
                list.Add(ClassType.Firefighter);
            }

            if (ModConfig.Narcissist.Enabled.Value)
            {
                list.Add(ClassType.Narcissist);
            }

            if (ModConfig.LoneWolf.Enabled.Value)
            {
                list.Add(ClassType.LoneWolf);
            }

            if (ModConfig.Gunner.Enabled.Value)
            {
                list.Add(ClassType.Gunner);
            }

            if (ModConfig.Band.Enabled.Value)
            {
                list.Add(ClassType.Band);
            }

            // MilesSoul needs both its Enabled flag and MilesSoulSelectableNow; with BeachOnly
            // set, it drops out of the list once HostClassManager reports the beach is passed.
            if (ModConfig.MilesSoul.Enabled.Value && MilesSoulSelectableNow())
            {
                list.Add(ClassType.MilesSoul);
            }

            if (ModConfig.Qu.Enabled.Value)
            {
                list.Add(ClassType.Qu);
            }

            if (ModConfig.Astronaut.Enabled.Value)
            {
                list.Add(ClassType.Astronaut);
            }

            if (ModConfig.Langwang.Enabled.Value)
            {
                list.Add(ClassType.Langwang);
            }

            if (ModConfig.Programmer.Enabled.Value)
            {
                list.Add(ClassType.Programmer);
            }

            return list;
        }

        /// <summary>勾选了 BeachOnly 时，只在尚未越过海滩时可选。</summary>
        private static bool MilesSoulSelectableNow() =>
            !ModConfig.MilesSoul.BeachOnly.Value || !HostClassManager.MilesPastBeach();

        /// <summary>本局当前已赋到某职业的玩家数。</summary>
        private int CountOf(ClassType type)
        {
            // Counts across every registered id with a single pass, so each call is linear in the
            // number of registered players.
            int n = 0;
            foreach (KeyValuePair<string, ClassType> entry in _byId)
            {
                if (entry.Value == type)
                {
                    n++;
                }
            }

            return n;
        }

        /// <summary>该职业是否已达「最大名额数」。最大名额数 ≤ 0 = 没有上限。</summary>
        private static bool IsCapped(ClassType type, int current)
        {
            // A max of 0 means no cap, so IsCapped is always false for it. For example, with max 2
            // and current 2 the class is capped; with max 2 and current 1 it is not.
            int max = MaxOf(type);
            return max > 0 && current >= max;
        }

        /// <summary>
        /// 按权重随机选一个职业：先把人数尚未达到「最小名额数」的职业放进候选池，
        /// 没有这样的职业时退回任意启用职业。
        /// <b>已达「最大名额数」的职业绝不进入候选池</b>；
        /// 全满时返回 <see cref="ClassType.None"/>，调用方据此不上职业。
        /// </summary>
        private ClassType PickByWeight(List<ClassType> enabled)
        {
            // 第一步：先补「最小名额数」
            List<ClassType> lackMin = new List<ClassType>();
            // First pass: collects the classes still below their minimum. Capped classes are left
            // out even below their minimum, which can happen when the configured minimum is higher
            // than the maximum.
            foreach (ClassType type in enabled)
            {
                int current = CountOf(type);
                // With min 2, max 1 and a count of 1, the class is below its minimum but capped,
                // so it is not collected here.
                if (current < MinOf(type) && !IsCapped(type, current))
                {
                    lackMin.Add(type);
                }
            }

            // Classes short of their minimum take priority. Only when none are short does every
            // enabled class compete. For example, if Doctor has min 1 and count 0, Doctor is the
            // only choice until someone holds it.
            List<ClassType> pool = lackMin.Count > 0 ? lackMin : enabled;

            // 第二步：剔除已达最大名额数的职业；池子被剔空则整体返回 None。
            List<ClassType> usable = new List<ClassType>();
            // Second pass: removes capped classes. The lackMin pool is already free of them, so
            // this filter only bites when the pool fell back to the enabled list.
            foreach (ClassType type in pool)
            {
                if (!IsCapped(type, CountOf(type)))
                {
                    usable.Add(type);
                }
            }

            // An empty result means every enabled class is at its cap; Assign treats None as the
            // signal to assign nothing.
            if (usable.Count == 0)
            {
                return ClassType.None;
            }

            return WeightedPick(usable);
        }

        /// <summary>
        /// 按启用顺序取第一个尚未达到「最大名额数」的职业，忽略权重与最小名额数。
        /// </summary>
        private ClassType PickInOrder(List<ClassType> enabled)
        {
            // Returns the first class in enabled order that still has room. Weights and minimums
            // play no part, so earlier classes fill up before later ones get anyone.
            foreach (ClassType type in enabled)
            {
                if (!IsCapped(type, CountOf(type)))
                {
                    return type;
                }
            }

            return ClassType.None;
        }

        /// <summary>
        /// Weighted draw over the pool. Each class gets a bucket as wide as its weight, laid out in
        /// pool order, and a random integer in [0, total) picks a bucket. A class with weight 0 has
        /// an empty bucket and is never chosen while any other class has weight.
        /// </summary>
        private ClassType WeightedPick(List<ClassType> pool)
        {
            int total = 0;
            foreach (ClassType type in pool)
            {
                total += WeightOf(type);
            }

            // When every weight is zero, the draw falls back to picking uniformly from the whole
            // pool, so an all-zero config still yields a class instead of None.
            if (total <= 0)
            {
                return pool[UnityEngine.Random.Range(0, pool.Count)];
            }

            // The integer overload of UnityEngine.Random.Range excludes its upper bound, so r runs
            // from 0 to total minus 1.
            int r = UnityEngine.Random.Range(0, total);
            int acc = 0;
            foreach (ClassType type in pool)
            {
                // Worked example: Doctor weight 3 and Scout weight 1 give a total of 4. An r of 0,
                // 1 or 2 falls below acc 3 and picks Doctor; an r of 3 reaches acc 4 and picks
                // Scout.
                acc += WeightOf(type);
                if (r < acc)
                {
                    return type;
                }
            }

            return pool[pool.Count - 1];
        }

        /// <summary>
        /// Reads the configured weight per class and clamps negatives to 0, so a negative weight
        /// behaves like 0. None and any class without a case also get 0.
        /// </summary>
        private static int WeightOf(ClassType type)
        {
            switch (type)
            {
                case ClassType.Explorer: return Mathf.Max(0, ModConfig.Explorer.Weight.Value);
                case ClassType.Leader: return Mathf.Max(0, ModConfig.Leader.Weight.Value);
                case ClassType.Logistician: return Mathf.Max(0, ModConfig.Logistician.Weight.Value);
                case ClassType.Doctor: return Mathf.Max(0, ModConfig.Doctor.Weight.Value);
                case ClassType.Assassin: return Mathf.Max(0, ModConfig.Assassin.Weight.Value);
                case ClassType.Pandora: return Mathf.Max(0, ModConfig.Pandora.Weight.Value);
                case ClassType.Necromancer: return Mathf.Max(0, ModConfig.Necromancer.Weight.Value);
                case ClassType.M: return Mathf.Max(0, ModConfig.M.Weight.Value);
                case ClassType.Savage: return Mathf.Max(0, ModConfig.Savage.Weight.Value);
                case ClassType.Scout: return Mathf.Max(0, ModConfig.Scout.Weight.Value);
                case ClassType.StandardBearer: return Mathf.Max(0, ModConfig.StandardBearer.Weight.Value);
                case ClassType.Dancer: return Mathf.Max(0, ModConfig.Dancer.Weight.Value);
                case ClassType.Daihao: return Mathf.Max(0, ModConfig.Daihao.Weight.Value);
                case ClassType.Saint: return Mathf.Max(0, ModConfig.Saint.Weight.Value);
                case ClassType.Mage: return Mathf.Max(0, ModConfig.Mage.Weight.Value);
                case ClassType.Challenger: return Mathf.Max(0, ModConfig.Challenger.Weight.Value);
                case ClassType.MasterChef: return Mathf.Max(0, ModConfig.MasterChef.Weight.Value);
                case ClassType.Cook: return Mathf.Max(0, ModConfig.Cook.Weight.Value);
                case ClassType.Pacifist: return Mathf.Max(0, ModConfig.Pacifist.Weight.Value);
                case ClassType.Hamster: return Mathf.Max(0, ModConfig.Hamster.Weight.Value);
                case ClassType.Firefighter: return Mathf.Max(0, ModConfig.Firefighter.Weight.Value);
                case ClassType.Narcissist: return Mathf.Max(0, ModConfig.Narcissist.Weight.Value);
                case ClassType.LoneWolf: return Mathf.Max(0, ModConfig.LoneWolf.Weight.Value);
                case ClassType.Gunner: return Mathf.Max(0, ModConfig.Gunner.Weight.Value);
                case ClassType.Band: return Mathf.Max(0, ModConfig.Band.Weight.Value);
                case ClassType.MilesSoul: return Mathf.Max(0, ModConfig.MilesSoul.Weight.Value);
                case ClassType.Qu: return Mathf.Max(0, ModConfig.Qu.Weight.Value);
                case ClassType.Astronaut: return Mathf.Max(0, ModConfig.Astronaut.Weight.Value);
                case ClassType.Langwang: return Mathf.Max(0, ModConfig.Langwang.Weight.Value);
                case ClassType.Programmer: return Mathf.Max(0, ModConfig.Programmer.Weight.Value);
                default: return 0;
            }
        }

        /// <summary>本局某职业的「最大名额数」。≤0 表示不限额。</summary>
        private static int MaxOf(ClassType type)
        {
            // Reads the per-class maximum and clamps negatives to 0, so every "no cap" test
            // elsewhere only ever sees 0. Unlisted classes get 0, which means uncapped.
            switch (type)
            {
                case ClassType.Explorer: return Mathf.Max(0, ModConfig.Explorer.MaxPlayers.Value);
                case ClassType.Leader: return Mathf.Max(0, ModConfig.Leader.MaxPlayers.Value);
                case ClassType.Logistician: return Mathf.Max(0, ModConfig.Logistician.MaxPlayers.Value);
                case ClassType.Doctor: return Mathf.Max(0, ModConfig.Doctor.MaxPlayers.Value);
                case ClassType.Assassin: return Mathf.Max(0, ModConfig.Assassin.MaxPlayers.Value);
                case ClassType.Pandora: return Mathf.Max(0, ModConfig.Pandora.MaxPlayers.Value);
                case ClassType.Necromancer: return Mathf.Max(0, ModConfig.Necromancer.MaxPlayers.Value);
                case ClassType.M: return Mathf.Max(0, ModConfig.M.MaxPlayers.Value);
                case ClassType.Savage: return Mathf.Max(0, ModConfig.Savage.MaxPlayers.Value);
                case ClassType.Scout: return Mathf.Max(0, ModConfig.Scout.MaxPlayers.Value);
                case ClassType.StandardBearer: return Mathf.Max(0, ModConfig.StandardBearer.MaxPlayers.Value);
                case ClassType.Dancer: return Mathf.Max(0, ModConfig.Dancer.MaxPlayers.Value);
                case ClassType.Daihao: return Mathf.Max(0, ModConfig.Daihao.MaxPlayers.Value);
                case ClassType.Saint: return Mathf.Max(0, ModConfig.Saint.MaxPlayers.Value);
                case ClassType.Mage: return Mathf.Max(0, ModConfig.Mage.MaxPlayers.Value);
                case ClassType.Challenger: return Mathf.Max(0, ModConfig.Challenger.MaxPlayers.Value);
                case ClassType.MasterChef: return Mathf.Max(0, ModConfig.MasterChef.MaxPlayers.Value);
                case ClassType.Cook: return Mathf.Max(0, ModConfig.Cook.MaxPlayers.Value);
                case ClassType.Pacifist: return Mathf.Max(0, ModConfig.Pacifist.MaxPlayers.Value);
                case ClassType.Hamster: return Mathf.Max(0, ModConfig.Hamster.MaxPlayers.Value);
                case ClassType.Firefighter: return Mathf.Max(0, ModConfig.Firefighter.MaxPlayers.Value);
                case ClassType.Narcissist: return Mathf.Max(0, ModConfig.Narcissist.MaxPlayers.Value);
                case ClassType.LoneWolf: return Mathf.Max(0, ModConfig.LoneWolf.MaxPlayers.Value);
                case ClassType.Gunner: return Mathf.Max(0, ModConfig.Gunner.MaxPlayers.Value);
                case ClassType.Band: return Mathf.Max(0, ModConfig.Band.MaxPlayers.Value);
                case ClassType.MilesSoul: return Mathf.Max(0, ModConfig.MilesSoul.MaxPlayers.Value);
                case ClassType.Qu: return Mathf.Max(0, ModConfig.Qu.MaxPlayers.Value);
                case ClassType.Astronaut: return Mathf.Max(0, ModConfig.Astronaut.MaxPlayers.Value);
                case ClassType.Langwang: return Mathf.Max(0, ModConfig.Langwang.MaxPlayers.Value);
                case ClassType.Programmer: return Mathf.Max(0, ModConfig.Programmer.MaxPlayers.Value);
                default: return 0;
            }
        }

        /// <summary>本局某职业的「最小名额数」。</summary>
        private static int MinOf(ClassType type)
        {
            // Reads the per-class minimum, clamped to 0. A minimum of 0 never puts a class into
            // PickByWeight's minimum pool, since the count can never be below 0.
            switch (type)
            {
                case ClassType.Explorer: return Mathf.Max(0, ModConfig.Explorer.MinPlayers.Value);
                case ClassType.Leader: return Mathf.Max(0, ModConfig.Leader.MinPlayers.Value);
                case ClassType.Logistician: return Mathf.Max(0, ModConfig.Logistician.MinPlayers.Value);
                case ClassType.Doctor: return Mathf.Max(0, ModConfig.Doctor.MinPlayers.Value);
                case ClassType.Assassin: return Mathf.Max(0, ModConfig.Assassin.MinPlayers.Value);
                case ClassType.Pandora: return Mathf.Max(0, ModConfig.Pandora.MinPlayers.Value);
                case ClassType.Necromancer: return Mathf.Max(0, ModConfig.Necromancer.MinPlayers.Value);
                case ClassType.M: return Mathf.Max(0, ModConfig.M.MinPlayers.Value);
                case ClassType.Savage: return Mathf.Max(0, ModConfig.Savage.MinPlayers.Value);
                case ClassType.Scout: return Mathf.Max(0, ModConfig.Scout.MinPlayers.Value);
                case ClassType.StandardBearer: return Mathf.Max(0, ModConfig.StandardBearer.MinPlayers.Value);
                case ClassType.Dancer: return Mathf.Max(0, ModConfig.Dancer.MinPlayers.Value);
                case ClassType.Daihao: return Mathf.Max(0, ModConfig.Daihao.MinPlayers.Value);
                case ClassType.Saint: return Mathf.Max(0, ModConfig.Saint.MinPlayers.Value);
                case ClassType.Mage: return Mathf.Max(0, ModConfig.Mage.MinPlayers.Value);
                case ClassType.Challenger: return Mathf.Max(0, ModConfig.Challenger.MinPlayers.Value);
                case ClassType.MasterChef: return Mathf.Max(0, ModConfig.MasterChef.MinPlayers.Value);
                case ClassType.Cook: return Mathf.Max(0, ModConfig.Cook.MinPlayers.Value);
                case ClassType.Pacifist: return Mathf.Max(0, ModConfig.Pacifist.MinPlayers.Value);
                case ClassType.Hamster: return Mathf.Max(0, ModConfig.Hamster.MinPlayers.Value);
                case ClassType.Firefighter: return Mathf.Max(0, ModConfig.Firefighter.MinPlayers.Value);
                case ClassType.Narcissist: return Mathf.Max(0, ModConfig.Narcissist.MinPlayers.Value);
                case ClassType.LoneWolf: return Mathf.Max(0, ModConfig.LoneWolf.MinPlayers.Value);
                case ClassType.Gunner: return Mathf.Max(0, ModConfig.Gunner.MinPlayers.Value);
                case ClassType.Band: return Mathf.Max(0, ModConfig.Band.MinPlayers.Value);
                case ClassType.MilesSoul: return Mathf.Max(0, ModConfig.MilesSoul.MinPlayers.Value);
                case ClassType.Qu: return Mathf.Max(0, ModConfig.Qu.MinPlayers.Value);
                case ClassType.Astronaut: return Mathf.Max(0, ModConfig.Astronaut.MinPlayers.Value);
                case ClassType.Langwang: return Mathf.Max(0, ModConfig.Langwang.MinPlayers.Value);
                case ClassType.Programmer: return Mathf.Max(0, ModConfig.Programmer.MinPlayers.Value);
                default: return 0;
            }
        }

        /// <summary>
        /// Maps a class to the display name used in log lines. None and any value without a case
        /// fall through to the no-class label.
        /// </summary>
        public static string Describe(ClassType type)
        {
            switch (type)
            {
                case ClassType.Explorer: return "先驱";
                case ClassType.Leader: return "领袖";
                case ClassType.Logistician: return "后勤";
                case ClassType.Doctor: return "医生";
                case ClassType.Assassin: return "刺客";
                case ClassType.Pandora: return "潘多拉之子";
                case ClassType.Necromancer: return "死灵法师";
                case ClassType.M: return "M";
                case ClassType.Savage: return "野人";
                case ClassType.Scout: return "童军";
                case ClassType.StandardBearer: return "旗手";
                case ClassType.Dancer: return "舞王";
                case ClassType.Daihao: return "待皓";
                case ClassType.Saint: return "圣人";
                case ClassType.Mage: return "法师";
                case ClassType.Challenger: return "挑战者";
                case ClassType.MasterChef: return "特级厨师";
                case ClassType.Cook: return "炊事员";
                case ClassType.Pacifist: return "和平主义者";
                case ClassType.Hamster: return "仓鼠";
                case ClassType.Firefighter: return "救火队员";
                case ClassType.Narcissist: return "自恋狂";
                case ClassType.LoneWolf: return "独狼";
                case ClassType.Gunner: return "炮手";
                case ClassType.Band: return "乐队成员";
                case ClassType.MilesSoul: return "迈尔斯残魂";
                case ClassType.Qu: return "区";
                case ClassType.Astronaut: return "太空人";
                case ClassType.Langwang: return "榔王";
                case ClassType.Programmer: return "程序员";
                default: return "无职业";
            }
        }

        /// <summary>玩家「稳定标识」→ 职业。这才是权威登记。</summary>
        private readonly Dictionary<string, ClassType> _byId = new Dictionary<string, ClassType>();

        /// <summary>角色视图 → 稳定标识（只是缓存）。</summary>
        private readonly Dictionary<PhotonView, string> _idByView = new Dictionary<PhotonView, string>();

        /// <summary>
        /// 稳定标识 → <b>当前</b>持有它的那个玩家的本局内键（Photon 玩家号，没有玩家时为负的视图号）。
        /// </summary>
        private readonly Dictionary<string, int> _claimById = new Dictionary<string, int>();

        /// <summary>角色视图 → 职业缓存；登记改动时清空。</summary>
        private readonly Dictionary<PhotonView, ClassType> _classByView = new Dictionary<PhotonView, ClassType>();
    }
}
