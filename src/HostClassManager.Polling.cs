/*
 * Runs host-side checks on each character's death, revive and status changes, and applies
 * class-based reactions to them. PollClosedLoop is throttled by an accumulated timer. It compares
 * each ledger id's current true-dead and skeleton state with the _wasDead and _wasSkeleton
 * dictionaries, and on a change it dispatches the matching reactions. Leader morale is applied
 * before that per-character pass and reverted after it. For inheriting classes, curse and petrify
 * are stored at death and restored on revive; petrify is then re-applied through _petrifyRestores
 * ticks until it holds or times out. GrantSprint and GrantInfiniteStamina feed a spawned item and
 * register watches, which the two Update*Watches methods advance on every call.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using Peak.Afflictions;
using UnityEngine;

namespace RollOfTheScout;

public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
{
    /// <summary>
    /// Does nothing until the accumulated frame time reaches the configured interval, then runs one
    /// full poll over the given characters.
    /// </summary>
    private void PollClosedLoop(List<Character> characters)
    {
        _pollTimer += Time.deltaTime;
        // The interval is floored at 0.1 s, so a configured 0.05 still polls at most ten times per
        // second.
        float interval = Mathf.Max(0.1f, ModConfig.General.PollInterval.Value);
        if (_pollTimer < interval)
        {
            return;
        }

        // The timer is reset rather than decremented, so leftover time is dropped and the real
        // period can exceed the interval by up to one frame.
        _pollTimer = 0f;
        // Class presence is read once per poll, so every reaction in this poll gates on room
        // membership as it stood at its start.
        bool hasDoctor = _ledger.HasClassInRoom(ClassType.Doctor);
        bool hasNecromancer = _ledger.HasClassInRoom(ClassType.Necromancer);
        bool hasFirefighter = _ledger.HasClassInRoom(ClassType.Firefighter);
        bool hasM = _ledger.HasClassInRoom(ClassType.M);
        bool hasGunner = _ledger.HasClassInRoom(ClassType.Gunner);
        bool hasMiles = _ledger.HasClassInRoom(ClassType.MilesSoul);
        bool hasAstronaut = _ledger.HasClassInRoom(ClassType.Astronaut);
        // The first pass only collects Leader transitions. The lists are allocated lazily, so a
        // poll with no leader change allocates nothing.
        List<Character> leadersDied = null;
        List<Character> leadersRevived = null;
        foreach (Character character in characters)
        {
            PhotonView photonView = character.photonView;
            if (photonView != null && photonView.Owner != null)
            {
                string id = _ledger.IdOf(character);
                // Requires an existing _wasDead entry, so a character's first sighting never
                // counts as a transition. This pass reads _wasDead before the second pass
                // overwrites it.
                if (!string.IsNullOrEmpty(id) && _wasDead.TryGetValue(id, out bool wasDead) && _ledger.GetClass(character) == ClassType.Leader)
                {
                    bool isDead = IsTrueDead(character);
                    if (!wasDead && isDead)
                    {
                        if (leadersDied == null)
                        {
                            leadersDied = new List<Character>();
                        }
                        leadersDied.Add(character);
                    }
                    else if (wasDead && !isDead)
                    {
                        if (leadersRevived == null)
                        {
                            leadersRevived = new List<Character>();
                        }
                        leadersRevived.Add(character);
                    }
                }
            }
        }

        // Each dying leader calls ApplyMorale, which starts by clearing the morale records. If two
        // leaders die in one poll, the records kept belong to the last one in the list.
        if (leadersDied != null)
        {
            foreach (Character leader in leadersDied)
            {
                ApplyMorale(leader);
            }
        }

        // The second pass handles every character with an owned view and a ledger id, firing death
        // and revive reactions and then updating the stored state.
        foreach (Character character in characters)
        {
            PhotonView view = character.photonView;
            if (view == null || view.Owner == null)
            {
                continue;
            }

            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id))
            {
                continue;
            }

            bool isDead = IsTrueDead(character);
            // A missing entry reads as false for both the dead and skeleton flags.
            bool wasDeadBefore = _wasDead.TryGetValue(id, out bool storedDead) && storedDead;
            bool isSkeleton = IsSkeleton(character);
            bool wasSkeletonBefore = _wasSkeleton.TryGetValue(id, out bool storedSkeleton) && storedSkeleton;
            // Reactions fire only for ids seen in an earlier poll; the first poll for an id just
            // seeds its state below.
            if (_wasDead.ContainsKey(id))
            {
                if (!wasDeadBefore && isDead)
                {
                    if (hasDoctor)
                    {
                        ApplyEmpathy(character);
                    }

                    if (hasNecromancer)
                    {
                        ApplyNecromancerDeath();
                    }

                    if (hasFirefighter)
                    {
                        // The skeleton flag from before or after the death is passed on, so a
                        // character who was or became a skeleton does not trigger firefighter
                        // duty.
                        ApplyFirefighterDuty(wasSkeletonBefore || isSkeleton);
                    }

                    if (hasMiles)
                    {
                        ApplyMilesDeath();
                    }

                    if (_ledger.GetClass(character) == ClassType.Qu)
                    {
                        SpawnQuCookedWorm(character);
                    }

                    // Capture runs after the class reactions above, so any curse those reactions
                    // just applied to this character is included in the stored death values.
                    CaptureOnDeath(character);
                }
                else if (wasDeadBefore && !isDead)
                {
                    if (hasNecromancer)
                    {
                        ApplyNecromancerRevive(IsSkeleton(character));
                    }

                    // For non-inheriting classes this returns at once. For inheritors it consumes
                    // the stored death values and schedules the petrify restore.
                    RestoreOnRevive(character);
                }
            }

            // State is written for every valid character on every poll, including first sightings,
            // which is what arms the transition checks for the next poll.
            _wasDead[id] = isDead;
            _wasSkeleton[id] = isSkeleton;
            // The restore and curse-grant ticks run only at poll rate, so their timers are
            // effectively rounded up to the poll interval.
            TickPetrifyRestore(character, id);
            TickInitialCurseGrant(character, id);
        }

        // Reverting after the second pass means RevertMorale only lowers stored death values that
        // are still present. Death entries consumed by RestoreOnRevive in this same poll are
        // already gone.
        if (leadersRevived != null)
        {
            foreach (Character leader in leadersRevived)
            {
                RevertMorale(leader);
            }
        }

        if (hasM)
        {
            PollSuffer(characters);
        }

        if (hasGunner)
        {
            PollGunnerInjury(characters);
        }

        if (hasAstronaut)
        {
            PollAstronautExtraStatus(characters);
        }

        // Every Doctor other than the one who died takes Injury. A positive cooldown is tracked
        // per doctor id. For example, with a 30 s cooldown and a death at t=100, a second death at
        // t=120 is skipped for that doctor, and one at t=131 hits again.
        void ApplyEmpathy(Character dead)
        {
            float damage = ModConfig.Doctor.EmpathyDamage.Value;
            float cooldown = ModConfig.Doctor.EmpathyCooldown.Value;
            foreach (Character doctor in characters)
            {
                if (doctor != dead && _ledger.GetClass(doctor) == ClassType.Doctor)
                {
                    string doctorId = _ledger.IdOf(doctor);
                    // A doctor with an empty id never gets a cooldown recorded, so that doctor
                    // takes damage on every death.
                    if (cooldown > 0f && !string.IsNullOrEmpty(doctorId) && _empathyCooldownUntil.TryGetValue(doctorId, out var until) && Time.time < until)
                    {
                        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 共情：{0} 处于冷却中（剩 {1:0.#}s），本次不再受到损伤。", Nick(doctor), until - Time.time));
                    }
                    else
                    {
                        HostApi.ApplyStatus(doctor, CharacterAfflictions.STATUSTYPE.Injury, damage);
                        if (cooldown > 0f && !string.IsNullOrEmpty(doctorId))
                        {
                            _empathyCooldownUntil[doctorId] = Time.time + cooldown;
                        }

                        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 共情：{0} 因队友死亡 +{1} 损伤", Nick(doctor), damage));
                    }
                }
            }
        }

        // No character is excluded, so a necromancer who is the one dying also receives these
        // effects. Curse is reduced by applying a negative amount. A zero config value skips its
        // effect, and the log scales values by 100.
        void ApplyNecromancerDeath()
        {
            float curseReduce = ModConfig.Necromancer.DeathCurseReduce.Value;
            float extraStamina = ModConfig.Necromancer.DeathExtraStamina.Value;
            foreach (Character necromancer in characters)
            {
                if (_ledger.GetClass(necromancer) != ClassType.Necromancer)
                {
                    continue;
                }

                if (curseReduce != 0f)
                {
                    HostApi.ApplyStatus(necromancer, CharacterAfflictions.STATUSTYPE.Curse, -curseReduce);
                }

                if (extraStamina != 0f)
                {
                    HostApi.BoostExtraStamina(necromancer, extraStamina);
                }

                Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 亡灵：{0} 因有玩家死亡 诅咒-{1:0.#}、额外体力+{2:0.#}", Nick(necromancer), curseReduce * 100f, extraStamina * 100f));
            }
        }

        // Skeleton deaths are ignored. Each firefighter's cooldown is recorded before the petrify
        // is applied, and it is only tracked when the cooldown is positive.
        void ApplyFirefighterDuty(bool wasSkeleton)
        {
            if (wasSkeleton)
            {
                return;
            }

            float petrify = ModConfig.Firefighter.DutyPetrify.Value;
            // The negated comparison also rejects NaN, not just zero or negative amounts.
            if (!(petrify <= 0f))
            {
                float cooldown = ModConfig.Firefighter.DutyCooldownSeconds.Value;
                foreach (Character firefighter in characters)
                {
                    if (_ledger.GetClass(firefighter) != ClassType.Firefighter)
                    {
                        continue;
                    }

                    string firefighterId = _ledger.IdOf(firefighter);
                    if (string.IsNullOrEmpty(firefighterId))
                    {
                        continue;
                    }

                    // A firefighter still inside the cooldown window is skipped silently, with no
                    // log line.
                    if (cooldown > 0f && _dutyCooldownUntil.TryGetValue(firefighterId, out var until) && Time.time < until)
                    {
                        continue;
                    }

                    if (cooldown > 0f)
                    {
                        _dutyCooldownUntil[firefighterId] = Time.time + cooldown;
                    }

                    HostApi.ApplyStatus(firefighter, CharacterAfflictions.STATUSTYPE.Petrify, petrify);
                    Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 尽职尽责：{0} 因有人类玩家死亡 石化+{1:0.#}", Nick(firefighter), petrify * 100f));
                }
            }
        }

        // The curse amount depends on whether the revived character is now a skeleton. Its sign is
        // kept as configured, and only an exact zero skips it.
        void ApplyNecromancerRevive(bool asSkeleton)
        {
            float curse = (asSkeleton ? ModConfig.Necromancer.ReviveSkeletonCurse.Value : ModConfig.Necromancer.ReviveHumanCurse.Value);
            if (curse == 0f)
            {
                return;
            }

            foreach (Character necromancer in characters)
            {
                if (_ledger.GetClass(necromancer) == ClassType.Necromancer)
                {
                    HostApi.ApplyStatus(necromancer, CharacterAfflictions.STATUSTYPE.Curse, curse);
                    // The "+0.#;-0.#;0" format prints an explicit sign, so a negative configured
                    // curse shows as a reduction.
                    Plugin.Log.LogInfo("[RollOfTheScout] 亡灵：" + Nick(necromancer) + " 因有玩家复活为" + (asSkeleton ? "骷髅" : "人类") + " " + string.Format("诅咒{0:+0.#;-0.#;0}", curse * 100f));
                }
            }
        }

        // Runs only when MilesRuleZeroUnlocked returns true and the configured injury is positive;
        // NaN is rejected by the negated check.
        void ApplyMilesDeath()
        {
            if (MilesRuleZeroUnlocked())
            {
                float injury = ModConfig.MilesSoul.RuleZeroDeathInjury.Value;
                if (!(injury <= 0f))
                {
                    foreach (Character miles in characters)
                    {
                        if (_ledger.GetClass(miles) == ClassType.MilesSoul)
                        {
                            HostApi.ApplyStatus(miles, CharacterAfflictions.STATUSTYPE.Injury, injury);
                            Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 零号守则：{0} 因有玩家死亡 损伤+{1:0.#}", Nick(miles), injury * 100f));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any listed status exceeds StatusPresenceEpsilon. A null character,
    /// null array or empty array gives false.
    /// </summary>
    private static bool HasAnyStatus(Character character, CharacterAfflictions.STATUSTYPE[] types)
    {
        if (character == null || types == null)
        {
            return false;
        }

        for (int i = 0; i < types.Length; i++)
        {
            if (HostApi.GetStatus(character, types[i]) > StatusPresenceEpsilon)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Keeps a per-id snapshot of the SufferTypes statuses for every character, not only
    /// ClassType.M. Only status increases since the last poll are summed, and only ClassType.M
    /// characters receive the bonus. For example, Injury 0.1→0.3 and Drowsy 0.2→0.1 with multiplier
    /// 0.5 give gained 0.2 and bonus 0.1.
    /// </summary>
    private void PollSuffer(List<Character> characters)
    {
        float multiplier = ModConfig.M.SufferMultiplier.Value;
        foreach (Character character in characters)
        {
            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id))
            {
                continue;
            }

            bool isM = _ledger.GetClass(character) == ClassType.M;
            // A missing, null or wrong-length snapshot is rebuilt from current values and the
            // character is skipped, so statuses gained before the first sighting never count.
            if (!_sufferSnapshot.TryGetValue(id, out var snapshot) || snapshot == null || snapshot.Length != SufferTypes.Length)
            {
                snapshot = new float[SufferTypes.Length];
                for (int i = 0; i < SufferTypes.Length; i++)
                {
                    snapshot[i] = HostApi.GetStatus(character, SufferTypes[i]);
                }

                _sufferSnapshot[id] = snapshot;
                continue;
            }

            float gained = 0f;
            for (int j = 0; j < SufferTypes.Length; j++)
            {
                float status = HostApi.GetStatus(character, SufferTypes[j]);
                float delta = status - snapshot[j];
                if (delta > 0f)
                {
                    gained += delta;
                }

                // The snapshot advances even for decreases, so a later rise is measured from the
                // lowered value.
                snapshot[j] = status;
            }

            if (isM && multiplier > 0f && gained > 0f)
            {
                float bonus = gained * multiplier;
                HostApi.BoostExtraStamina(character, bonus);
                Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 享受：{0} 受到负面状态 额外体力+{1:0.#}", Nick(character), bonus * 100f));
            }
        }
    }

    /// <summary>
    /// Clears all negative statuses once per id when the character is fully passed out but not
    /// dead. The id is marked used before clearing, so a later call in the same state goes to the
    /// used branch.
    /// </summary>
    private void TryUnbroken(Character explorer, string id)
    {
        if (_unbrokenUsed.Contains(id))
        {
            // _unbrokenSkipLogged.Add returns true only the first time, so the "already used"
            // message is logged once per id.
            if (explorer.data != null && explorer.data.fullyPassedOut && !explorer.data.dead && _unbrokenSkipLogged.Add(id))
            {
                Plugin.Log.LogInfo("[RollOfTheScout] 不屈：" + Nick(explorer) + " 本局已用过，不再触发（[" + id + "]）。");
            }

            return;
        }

        CharacterData data = explorer.data;
        if (data == null || data.dead || !data.fullyPassedOut)
        {
            return;
        }

        _unbrokenUsed.Add(id);
        HostApi.ClearAllNegativeStatuses(explorer);
        Plugin.Log.LogInfo("[RollOfTheScout] 不屈：" + Nick(explorer) + " 昏迷 → 已清除全部负面状态（本局限一次，已用掉，[" + id + "]）；" + string.Format("本局已用掉不屈的玩家数：{0}。", _unbrokenUsed.Count));
    }

    /// <summary>
    /// Penalizes every active, non-dead character other than the leader. Curse and petrify values
    /// are recorded before being raised, but only when their amounts are positive. Extra stamina
    /// applies whenever nonzero and is never recorded or reverted. Characters with an empty id get
    /// nothing.
    /// </summary>
    private void ApplyMorale(Character leader)
    {
        float curseAmount = ModConfig.Leader.MoraleCurseAmount.Value;
        float extraStamina = ModConfig.Leader.MoraleExtraStamina.Value;
        float petrifyAmount = ModConfig.Leader.MoralePetrifyAmount.Value;
        // Clearing first means only the most recent ApplyMorale call's targets can be reverted.
        _moraleTargets.Clear();
        _moraleCurseBefore.Clear();
        _moralePetrifyBefore.Clear();
        foreach (Character activeCharacter in HostApi.GetActiveCharacters())
        {
            if (activeCharacter == leader || IsDead(activeCharacter))
            {
                continue;
            }

            string id = _ledger.IdOf(activeCharacter);
            if (!string.IsNullOrEmpty(id))
            {
                if (curseAmount > 0f)
                {
                    _moraleCurseBefore[id] = HostApi.GetStatus(activeCharacter, CharacterAfflictions.STATUSTYPE.Curse);
                }

                if (petrifyAmount > 0f)
                {
                    _moralePetrifyBefore[id] = HostApi.GetPetrify(activeCharacter);
                }

                if (curseAmount > 0f)
                {
                    HostApi.ApplyStatus(activeCharacter, CharacterAfflictions.STATUSTYPE.Curse, curseAmount);
                }

                if (extraStamina != 0f)
                {
                    HostApi.BoostExtraStamina(activeCharacter, extraStamina);
                }

                if (petrifyAmount > 0f)
                {
                    HostApi.ApplyStatus(activeCharacter, CharacterAfflictions.STATUSTYPE.Petrify, petrifyAmount);
                }

                // Passing -1 as the clear amount makes GrantSprint fall back to the configured
                // Explorer drowsy clear amount.
                GrantSprint(activeCharacter, "士气", clearDrowsyAfter: true, -1f);
                _moraleTargets.Add(id);
            }
        }

        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 士气：领袖 {0} 死亡，{1} 名存活玩家受罚。", Nick(leader), _moraleTargets.Count));
    }

    /// <summary>
    /// Removes at most the morale amount of curse and petrify each target gained since ApplyMorale,
    /// and never removes more than that gain. Only targets still active are touched. The leader
    /// argument is used only for the log.
    /// </summary>
    private void RevertMorale(Character leader)
    {
        if (_moraleTargets.Count == 0)
        {
            return;
        }

        float curseAmount = ModConfig.Leader.MoraleCurseAmount.Value;
        float petrifyAmount = ModConfig.Leader.MoralePetrifyAmount.Value;
        int restoredCount = 0;
        float curseTotal = 0f;
        int petrifyTotal = 0;
        foreach (Character activeCharacter in HostApi.GetActiveCharacters())
        {
            string id = _ledger.IdOf(activeCharacter);
            if (string.IsNullOrEmpty(id) || !_moraleTargets.Contains(id))
            {
                continue;
            }

            float curseDelta = 0f;
            if (curseAmount > 0f && _moraleCurseBefore.TryGetValue(id, out var curseBefore))
            {
                float curseNow = HostApi.GetStatus(activeCharacter, CharacterAfflictions.STATUSTYPE.Curse);
                // For example, with an amount of 0.2 and a before-value of 0.1: now 0.25 gives
                // −0.15, now 0.4 clamps to −0.2, and now 0.05 clamps to 0, which reverts nothing.
                curseDelta = Mathf.Clamp(curseBefore - curseNow, -curseAmount, 0f);
                // Reverts smaller than 0.025 are dropped and count as zero in the totals.
                if (curseDelta <= -0.025f)
                {
                    HostApi.ApplyStatus(activeCharacter, CharacterAfflictions.STATUSTYPE.Curse, curseDelta);
                }
                else
                {
                    curseDelta = 0f;
                }
            }

            int petrifyDelta = 0;
            if (petrifyAmount > 0f && _moralePetrifyBefore.TryGetValue(id, out var petrifyBefore))
            {
                int petrify = HostApi.GetPetrify(activeCharacter);
                // The float amount is scaled by 100 into the integer units GetPetrify returns, so
                // 0.15 caps the revert at 15.
                int maxPetrify = Mathf.RoundToInt(petrifyAmount * 100f);
                petrifyDelta = Mathf.Clamp(petrifyBefore - petrify, -maxPetrify, 0);
                if (petrifyDelta < 0)
                {
                    HostApi.SetPetrify(activeCharacter, petrify + petrifyDelta);
                }
                else
                {
                    petrifyDelta = 0;
                }
            }

            // Every recorded target still active is counted as restored, even when both deltas end
            // up zero.
            restoredCount++;
            curseTotal += curseDelta;
            petrifyTotal += petrifyDelta;
            // Targets that died after the penalty keep their stored death values, and these are
            // lowered by the same delta so a later revive does not restore the morale penalty.
            // Both are floored at zero.
            if (curseDelta < 0f && _deathCurse.TryGetValue(id, out var deathCurse))
            {
                _deathCurse[id] = Mathf.Max(0f, deathCurse + curseDelta);
            }

            if (petrifyDelta < 0 && _deathPetrify.TryGetValue(id, out var deathPetrify))
            {
                _deathPetrify[id] = Mathf.Max(0, deathPetrify + petrifyDelta);
            }
        }

        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 士气：领袖 {0} 复活，{1} 名玩家恢复", Nick(leader), restoredCount) + string.Format("（实际回退 诅咒 {0:0.#}、石化 {1}）。", curseTotal * 100f, petrifyTotal));
        // Records are cleared after reverting, so a second leader revive with no new deaths
        // returns early.
        _moraleTargets.Clear();
        _moraleCurseBefore.Clear();
        _moralePetrifyBefore.Clear();
    }

    /// <summary>
    /// Only Leader, Logistician and Challenger keep status across death and revive.
    /// </summary>
    private static bool InheritsStatusOnRevive(ClassType type)
    {
        if (type != ClassType.Leader && type != ClassType.Logistician)
        {
            return type == ClassType.Challenger;
        }

        return true;
    }

    /// <summary>
    /// Overwrites any earlier capture for the id. The reason text is only used in the log, which
    /// lets the same capture serve both the poll and NotifyBeforeRevive.
    /// </summary>
    private void CaptureOnDeath(Character character, string reason = "死亡记录")
    {
        if (!InheritsStatusOnRevive(_ledger.GetClass(character)))
        {
            return;
        }

        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        float curse = HostApi.GetStatus(character, CharacterAfflictions.STATUSTYPE.Curse);
        int petrify = HostApi.GetPetrify(character);
        _deathCurse[id] = curse;
        _deathPetrify[id] = petrify;
        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] {0}：{1} 诅咒 {2:0.#}、石化 {3}（复活后继承）。", reason, Nick(character), curse * 100f, petrify));
    }

    /// <summary>
    /// Consumes the stored entries, so whichever path runs first (the poll's revive branch or
    /// NotifyAfterRevive) restores, and the second finds nothing.
    /// </summary>
    private void RestoreOnRevive(Character character)
    {
        ClassType classType = _ledger.GetClass(character);
        if (!InheritsStatusOnRevive(classType))
        {
            return;
        }

        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id) || !_deathCurse.TryGetValue(id, out var deathCurse))
        {
            return;
        }

        // If no petrify entry exists, deathPetrify stays 0, which makes a Leader's target 0.
        _deathPetrify.TryGetValue(id, out var deathPetrify);
        _deathCurse.Remove(id);
        _deathPetrify.Remove(id);
        // A Challenger always returns to a fixed configured curse. Other inheritors return to the
        // curse stored at death, applied as a delta from the current value.
        float targetCurse = ((classType == ClassType.Challenger) ? ModConfig.Challenger.ReviveCurseFixed.Value : deathCurse);
        float curseDelta = targetCurse - HostApi.GetStatus(character, CharacterAfflictions.STATUSTYPE.Curse);
        if (!Mathf.Approximately(curseDelta, 0f))
        {
            HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Curse, curseDelta);
        }

        int targetPetrify;
        if (classType == ClassType.Leader)
        {
            // For example, a Leader who died with petrify 60 and a cap of 40 returns at 40; one
            // who died at 25 returns at 25.
            targetPetrify = Mathf.Min(deathPetrify, Mathf.Clamp(ModConfig.Leader.RevivePetrifyCap.Value, 0, 100));
        }
        else if (classType == ClassType.Challenger)
        {
            // The Challenger setting is a fraction scaled by 100 and rounded, while the
            // Logistician setting is used directly as an integer. Both are clamped to 0–100.
            targetPetrify = Mathf.Clamp(Mathf.RoundToInt(ModConfig.Challenger.RevivePetrifyFixed.Value * 100f), 0, 100);
        }
        else
        {
            targetPetrify = Mathf.Clamp(ModConfig.Logistician.RevivePetrifyFixed.Value, 0, 100);
        }

        // Petrify is not set here. The restore is scheduled, and TickPetrifyRestore first writes
        // it once PetrifyRecheckDelay has passed, giving up at PetrifyRestoreTimeout.
        _petrifyRestores[id] = new PetrifyRestore
        {
            Target = targetPetrify,
            NextCheck = Time.time + PetrifyRecheckDelay,
            Deadline = Time.time + PetrifyRestoreTimeout
        };
        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 复活继承：{0} 诅咒恢复至 {1:0.#}（{2:+0.#;-0.#;0}）、", Nick(character), targetCurse * 100f, curseDelta * 100f) + string.Format("石化目标 {0}（死亡时 {1}）。", targetPetrify, deathPetrify));
    }

    /// <summary>
    /// Lets code outside the poll capture status just before a revive. It acts only on the master
    /// client during a run, and it overwrites the capture taken at death.
    /// </summary>
    public void NotifyBeforeRevive(Character character)
    {
        if (!PhotonNetwork.IsMasterClient || !_inRun || character == null)
        {
            return;
        }

        CaptureOnDeath(character, "复活前记录");
    }

    /// <summary>
    /// Lets code outside the poll restore status right after a revive, under the same master-client
    /// and in-run guard.
    /// </summary>
    public void NotifyAfterRevive(Character character)
    {
        if (!PhotonNetwork.IsMasterClient || !_inRun || character == null)
        {
            return;
        }

        RestoreOnRevive(character);
    }

    /// <summary>
    /// Drives one scheduled petrify restore: it drops the restore if the character is dead or gone,
    /// and finishes once petrify is at or above the target. Otherwise it sets petrify at each
    /// NextCheck until the deadline. For example, with target 40 and current 0 at the check, it
    /// sets 40; the next tick reading 40 logs the correction and removes the entry.
    /// </summary>
    private void TickPetrifyRestore(Character character, string id)
    {
        if (!_petrifyRestores.TryGetValue(id, out var restore))
        {
            return;
        }

        if (character == null || IsTrueDead(character))
        {
            _petrifyRestores.Remove(id);
            return;
        }

        int petrify = HostApi.GetPetrify(character);
        // A current value above the target also finishes the restore, so this only ever raises
        // petrify and never lowers it.
        if (petrify >= restore.Target)
        {
            if (restore.Applied > 0)
            {
                Plugin.Log.LogInfo(string.Format("[RollOfTheScout] {0}：{1} 石化已校正为 {2}（目标 {3}）。", restore.Reason, Nick(character), petrify, restore.Target));
            }

            _petrifyRestores.Remove(id);
        }
        else if (!(Time.time < restore.Deadline))
        {
            Plugin.Log.LogWarning(string.Format("[RollOfTheScout] {0}：{1} 石化校正超时（当前 {2} / 目标 {3}）。", restore.Reason, Nick(character), petrify, restore.Target));
            _petrifyRestores.Remove(id);
        }
        else if (!(Time.time < restore.NextCheck))
        {
            HostApi.SetPetrify(character, restore.Target);
            restore.Applied++;
            restore.NextCheck = Time.time + PetrifyRecheckDelay;
            if (restore.Applied == 1)
            {
                Plugin.Log.LogInfo(string.Format("[RollOfTheScout] {0}：{1} 石化 {2} → 设为 {3}。", restore.Reason, Nick(character), petrify, restore.Target));
            }
        }
    }

    /// <summary>
    /// Feeds a freshly spawned energy drink to the character, then destroys the item one second
    /// later. A negative clearAmount means the configured Explorer amount is used. When asked, it
    /// registers a watch that clears drowsiness once the FasterBoi affliction ends.
    /// </summary>
    private void GrantSprint(Character character, string reason, bool clearDrowsyAfter = false, float clearAmount = -1f)
    {
        float clearDrowsy = ((clearAmount >= 0f) ? clearAmount : ModConfig.Explorer.DrowsyClearAmount.Value);
        GameObject spawned = HostApi.SpawnTransientItem(ItemNames.EnergyDrink);
        if (spawned == null)
        {
            Plugin.Log.LogWarning("[RollOfTheScout] " + reason + "：生成能量饮料失败，" + Nick(character) + " 未获得加速。");
            return;
        }

        Item item = spawned.GetComponent<Item>();
        if (item == null)
        {
            // A spawned object without an Item component is destroyed at once and nothing is
            // granted.
            PhotonNetwork.Destroy(spawned);
            return;
        }

        character.FeedItem(item);
        StartCoroutine(DestroyAfter(spawned, 1f));
        if (clearDrowsyAfter && clearDrowsy > 0f)
        {
            RegisterEffectWatch(character, reason, Affliction.AfflictionType.FasterBoi, "加速", clearDrowsy);
        }

        Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：" + Nick(character) + " 获得加速（能量饮料）。");
    }

    /// <summary>
    /// Feeds a spawned Lollipop in the same way as GrantSprint. A stamina watch is stored per id
    /// only when the configured clear amount is positive, and a repeat grant replaces the existing
    /// watch, restarting its phases.
    /// </summary>
    private void GrantInfiniteStamina(Character character, string reason)
    {
        GameObject spawned = HostApi.SpawnTransientItem(ItemNames.Lollipop);
        if (spawned == null)
        {
            Plugin.Log.LogWarning("[RollOfTheScout] " + reason + "：生成 Lollipop 失败，" + Nick(character) + " 未获得无限体力。");
            return;
        }

        Item item = spawned.GetComponent<Item>();
        if (item == null)
        {
            PhotonNetwork.Destroy(spawned);
            return;
        }

        character.FeedItem(item);
        StartCoroutine(DestroyAfter(spawned, 1f));
        if (ModConfig.StandardBearer.StaminaDrowsyClearAmount.Value > 0f)
        {
            string id = _ledger.IdOf(character);
            if (!string.IsNullOrEmpty(id))
            {
                _staminaDrowsyWatches[id] = new StaminaDrowsyWatch
                {
                    Character = character,
                    Reason = reason
                };
            }
        }

        Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：" + Nick(character) + " 获得无限体力（Lollipop）。");
    }

    /// <summary>
    /// The key combines the id and the affliction type's integer value. Re-registering the same
    /// type replaces and resets that watch, while watches for different types on one character
    /// coexist.
    /// </summary>
    private void RegisterEffectWatch(Character character, string reason, Affliction.AfflictionType type, string label, float clearAmount)
    {
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        string key = id + "|" + ((int)type).ToString();
        _sprintWatches[key] = new SprintWatch
        {
            Character = character,
            Reason = reason,
            AfflictionType = type,
            EffectLabel = label,
            ClearDrowsyAmount = clearAmount
        };
    }

    /// <summary>
    /// Advances each sprint watch by the frame time. Until the affliction is seen, it waits up to
    /// SprintApplyTimeout. After it is seen, Elapsed restarts and the watch waits for the
    /// affliction to end, up to SprintEndTimeout, then lowers Drowsy.
    /// </summary>
    private void UpdateSprintWatches()
    {
        if (_sprintWatches.Count == 0)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        List<string> finished = null;
        // Finished keys are collected and removed after the loop, because removing from a
        // Dictionary while enumerating it throws.
        foreach (KeyValuePair<string, SprintWatch> entry in _sprintWatches)
        {
            SprintWatch watch = entry.Value;
            watch.Elapsed += deltaTime;
            Character character = watch.Character;
            if (character == null || character.photonView == null)
            {
                if (finished == null)
                {
                    finished = new List<string>();
                }

                finished.Add(entry.Key);
                continue;
            }

            bool active = HasAffliction(character, watch.AfflictionType);
            float clearDrowsyAmount = watch.ClearDrowsyAmount;
            // An empty label falls back to the default text used in the log messages.
            string label = (string.IsNullOrEmpty(watch.EffectLabel) ? "加速" : watch.EffectLabel);
            if (!watch.Seen)
            {
                if (active)
                {
                    watch.Seen = true;
                    watch.Elapsed = 0f;
                    continue;
                }

                if (watch.Elapsed >= SprintApplyTimeout)
                {
                    Plugin.Log.LogWarning("[RollOfTheScout] " + watch.Reason + "：未观察到 " + Nick(character) + " 的" + label + "生效，跳过困倦清除。");
                    if (finished == null)
                    {
                        finished = new List<string>();
                    }

                    finished.Add(entry.Key);
                }

                continue;
            }

            // Once seen, a false reading counts as the effect ending. The drowsy clear happens on
            // the first poll after that, not at the exact end.
            if (!active)
            {
                if (clearDrowsyAmount > 0f)
                {
                    HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Drowsy, -clearDrowsyAmount);
                }

                Plugin.Log.LogInfo(string.Format("[RollOfTheScout] {0}：{1} {2}结束（实测持续约 {3:0.#} 秒），", watch.Reason, Nick(character), label, watch.Elapsed) + string.Format("已清除困倦 {0:0.#} 点。", clearDrowsyAmount * 100f));
                if (finished == null)
                {
                    finished = new List<string>();
                }

                finished.Add(entry.Key);
            }
            else if (watch.Elapsed >= SprintEndTimeout)
            {
                Plugin.Log.LogWarning(string.Format("[RollOfTheScout] {0}：{1} 的{2}监听超时（{3:0} 秒），放弃困倦清除。", watch.Reason, Nick(character), label, SprintEndTimeout));
                if (finished == null)
                {
                    finished = new List<string>();
                }

                finished.Add(entry.Key);
            }
        }

        if (finished != null)
        {
            foreach (string item in finished)
            {
                _sprintWatches.Remove(item);
            }
        }
    }

    /// <summary>
    /// Missing refs or afflictions read as not present. For a watch already past appearance, this
    /// counts as the effect having ended.
    /// </summary>
    private static bool HasAffliction(Character character, Affliction.AfflictionType type)
    {
        if (character == null || character.refs == null)
        {
            return false;
        }

        CharacterAfflictions afflictions = character.refs.afflictions;
        if (afflictions == null)
        {
            return false;
        }

        return afflictions.HasAfflictionType(type, out _);
    }

    /// <summary>
    /// Runs each stamina watch through four phases: stamina appears, stamina ends, the
    /// drowsy-over-time affliction appears, and that affliction ends. Elapsed is reset when stamina
    /// appears, so StaminaEndTimeout and the logged duration count from then. PhaseElapsed times
    /// the two drowsy phases. The clear amount is read from config on each call, not stored in the
    /// watch.
    /// </summary>
    private void UpdateStaminaDrowsyWatches()
    {
        if (_staminaDrowsyWatches.Count == 0)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        float clearAmount = ModConfig.StandardBearer.StaminaDrowsyClearAmount.Value;
        List<string> finished = null;
        foreach (KeyValuePair<string, StaminaDrowsyWatch> entry in _staminaDrowsyWatches)
        {
            StaminaDrowsyWatch watch = entry.Value;
            watch.Elapsed += deltaTime;
            watch.PhaseElapsed += deltaTime;
            Character character = watch.Character;
            if (character == null || character.photonView == null)
            {
                if (finished == null)
                {
                    finished = new List<string>();
                }

                finished.Add(entry.Key);
                continue;
            }

            // An empty reason falls back to the default text used in the logs.
            string reason = (string.IsNullOrEmpty(watch.Reason) ? "执旗" : watch.Reason);
            bool done = false;
            switch (watch.Phase)
            {
                case StaminaDrowsyPhase.WaitStamina:
                    if (HasAffliction(character, Affliction.AfflictionType.InfiniteStamina))
                    {
                        watch.Phase = StaminaDrowsyPhase.WaitStaminaEnd;
                        watch.Elapsed = 0f;
                        watch.PhaseElapsed = 0f;
                    }
                    else if (watch.Elapsed >= StaminaApplyTimeout)
                    {
                        Plugin.Log.LogWarning("[RollOfTheScout] " + reason + "：未观察到 " + Nick(character) + " 的无限体力生效，跳过困倦清除。");
                        done = true;
                    }

                    break;
                case StaminaDrowsyPhase.WaitStaminaEnd:
                    if (!HasAffliction(character, Affliction.AfflictionType.InfiniteStamina))
                    {
                        watch.Phase = StaminaDrowsyPhase.WaitDrowsyAppear;
                        watch.PhaseElapsed = 0f;
                        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] {0}：{1} 无限体力结束（实测持续约 {2:0.#} 秒），开始等待其后续困倦叠加结束。", reason, Nick(character), watch.Elapsed));
                    }
                    else if (watch.Elapsed >= StaminaEndTimeout)
                    {
                        Plugin.Log.LogWarning(string.Format("[RollOfTheScout] {0}：{1} 的无限体力监听超时（{2:0} 秒），放弃困倦清除。", reason, Nick(character), StaminaEndTimeout));
                        done = true;
                    }

                    break;
                case StaminaDrowsyPhase.WaitDrowsyAppear:
                    if (HasAffliction(character, Affliction.AfflictionType.AdjustDrowsyOverTime))
                    {
                        watch.Phase = StaminaDrowsyPhase.WaitDrowsyEnd;
                        watch.PhaseElapsed = 0f;
                    }
                    else if (watch.PhaseElapsed >= DrowsyAppearTimeout)
                    {
                        // If no drowsy-over-time affliction appears in time, the watch ends
                        // silently without clearing.
                        done = true;
                    }

                    break;
                case StaminaDrowsyPhase.WaitDrowsyEnd:
                    if (!HasAffliction(character, Affliction.AfflictionType.AdjustDrowsyOverTime))
                    {
                        if (clearAmount > 0f)
                        {
                            HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Drowsy, -clearAmount);
                        }

                        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] {0}：{1} 无限体力·持续困倦结束，已清除困倦 {2:0.#} 点。", reason, Nick(character), clearAmount * 100f));
                        done = true;
                    }
                    else if (watch.PhaseElapsed >= DrowsyEndTimeout)
                    {
                        if (clearAmount > 0f)
                        {
                            HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Drowsy, -clearAmount);
                        }

                        Plugin.Log.LogWarning(string.Format("[RollOfTheScout] {0}：{1} 的持续困倦监听超时（{2:0} 秒），已兜底清除困倦 {3:0.#} 点。", reason, Nick(character), DrowsyEndTimeout, clearAmount * 100f));
                        done = true;
                    }

                    break;
            }

            if (done)
            {
                if (finished == null)
                {
                    finished = new List<string>();
                }

                finished.Add(entry.Key);
            }
        }

        if (finished != null)
        {
            foreach (string item in finished)
            {
                _staminaDrowsyWatches.Remove(item);
            }
        }
    }

    /// <summary>
    /// The null check uses Unity's overloaded equality, so an object already destroyed during the
    /// wait is skipped.
    /// </summary>
    private static IEnumerator DestroyAfter(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (go != null)
        {
            PhotonNetwork.Destroy(go);
        }
    }
}
