/*
 * Sets up and tears down the host's per-run class state and hands out each class's starting and
 * per-level items, driven by calls that pass in the current character list. BeginRun zeroes every
 * timer and empties the per-character collections and the toast and class-list UI state. EndRun
 * resets the remote class snapshot, then does a full cleanup once per run, including reverting
 * avatars and clearing the ledger. EnsureAssignments gives unassigned characters a class through
 * the ledger and holds back joiners who are still dead, and UpdateJoinSoulSettle releases them
 * after they stay alive long enough. The item methods key their progress by ledger id in shared
 * sets (_initialApplied, _initialGrantPlan, _initialAttempts for starting items, _levelGranted and
 * _levelGrantAttempts for per-level items) and retry on later calls, most of them up to
 * MaxGrantAttempts.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace RollOfTheScout;

public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
{
    /// <summary>
    /// Starts a run from a clean slate: every timer goes back to zero and every per-character
    /// collection is emptied, so no cooldown, snapshot or grant record carries over from the run
    /// before. The character list is used only for the count in the log. _ledger and _wasDead are
    /// not touched here; EndRun empties them.
    /// </summary>
    private void BeginRun(List<Character> characters)
    {
        // _inRun is what lets EndRun do its full cleanup. With it false, EndRun resets only the
        // remote snapshot fields. _pendingNewLevel is set so the first level of the run is handled
        // as new.
        _inRun = true;
        _pendingNewLevel = true;
        // Re-arms the one-time exception log in EnsureAssignments, so each run can report one
        // assignment error.
        _assignErrorLogged = false;

        // 计时器
        _pollTimer = 0f;
        _inspireTimer = 0f;
        _inspireDrowsyTimer = 0f;
        _airdropTimer = 0f;
        _poisonTimer = 0f;
        _nursingTimer = 0f;
        _explorerHungerTimer = 0f;
        _explorerSprintTimer = 0f;
        _pandoraTimer = 0f;
        _pandoraCurseTimer = 0f;
        _savageCleanseTimer = 0f;
        _savageBananaTimer = 0f;
        _mDrainTimer = 0f;
        _mToleranceTimer = 0f;
        _scoutSoloTimer = 0f;
        _scoutPeerInjuryTimer = 0f;
        _scoutPeerHungerTimer = 0f;
        _scoutAllyInjuryTimer = 0f;
        _scoutAllyHungerTimer = 0f;
        _dancerDanceTimer = 0f;
        _daihaoVoiceTimer = 0f;
        _daihaoSlipTimer = 0f;
        _daihaoEggTimer = 0f;
        _daihaoEggStaminaTimer = 0f;
        _daihaoAllSameTimer = 0f;
        _saintTeachTimer = 0f;
        _saintPerfectionTimer = 0f;
        _saintFallTimer = 0f;
        _necSkeletonStaminaTimer = 0f;
        _necSkeletonCurseTimer = 0f;
        _necAuraTimer = 0f;
        _necAuraInvincibleTimer = 0f;
        _mageScrollTimer = 0f;
        _chefStoveTimer = 0f;
        _chefHeatTimer = 0f;
        _cookStoveTimer = 0f;
        _cookFoodTimer = 0f;
        _cookStressTimer = 0f;
        // The hamster guard collection is cleared here and again in the dictionary block below;
        // emptying an empty collection has no further effect.
        _hamsterSprintGuardUntil.Clear();
        _hamsterExtraTimer = 0f;
        _firefighterHealTimer = 0f;
        _loneWolfSoloTimer = 0f;
        _loneWolfDrowsyTimer = 0f;
        _gunnerCannonTimer = 0f;
        _bandInstrumentTimer = 0f;
        _bandGroupTimer = 0f;
        _bandTransferTimer = 0f;
        _nightHeatTimer = 0f;
        _nightHeatLogged = false;

        // 状态字典
        _avatarApplied.Clear();
        _avatarOriginals.Clear();
        _avatarMonitorUntil.Clear();
        _avatarNextCheck.Clear();
        _unbrokenUsed.Clear();
        _unbrokenSkipLogged.Clear();
        _reclassUsed.Clear();
        _reclassGuardUntil.Clear();
        _savageEatGuardUntil.Clear();
        _memeGuardUntil.Clear();
        _moraleTargets.Clear();
        _moraleCurseBefore.Clear();
        _moralePetrifyBefore.Clear();
        _sprintWatches.Clear();
        _staminaDrowsyWatches.Clear();
        _deathCurse.Clear();
        _deathPetrify.Clear();
        _empathyCooldownUntil.Clear();
        _flagPending.Clear();
        _sufferSnapshot.Clear();
        _dancerYouthCooldownUntil.Clear();
        _saintFallSnapshot.Clear();
        _petrifyRestores.Clear();
        _initialCurse.Clear();
        _levelGranted.Clear();
        _levelGrantAttempts.Clear();
        _initialApplied.Clear();
        _initialStatusDone.Clear();
        _joinSouls.Clear();
        _joinSoulAliveSince.Clear();
        _initialAttempts.Clear();
        _initialGrantPlan.Clear();
        _magePending.Clear();
        _mageContinuous.Clear();
        _chefCookCount.Clear();
        _chefBreakerUntil.Clear();
        _pacifistKickCooldownUntil.Clear();
        _wasDowned.Clear();
        _wasSkeleton.Clear();
        _rescuePending.Clear();
        _rescueAwaitCarry.Clear();
        _rescueCooldownUntil.Clear();
        _dutyCooldownUntil.Clear();
        _narcissistSunscreenGuardUntil.Clear();
        _narcissistStatusCooldownUntil.Clear();
        _hamsterSprintGuardUntil.Clear();
        _gunnerInjurySnapshot.Clear();
        _bandBlowCount.Clear();
        _bandBlowCooldownUntil.Clear();
        _bandRadiusBonus.Clear();
        _bandTransferStreak.Clear();
        _milesCurseRecord.Clear();
        _milesCurseAllowUntil.Clear();
        _milesCurseTimer = 0f;
        _milesGemPicked.Clear();
        _milesGemUseCount.Clear();
        _milesUseGuardUntil.Clear();
        _milesPetrifySnapshot.Clear();
        _milesPetrifyTimer = 0f;
        _milesRemoteUseCooldownUntil.Clear();
        _milesPetrifyReduce.Clear();
        _milesRuleZeroCooldownUntil.Clear();
        _milesWasDowned.Clear();
        _milesZeroPetrifyTarget.Clear();
        _milesZeroPetrifyUntil.Clear();
        _milesZeroPetrifyNextSend.Clear();
        _milesPreUsePetrify.Clear();
        _milesFeedIntent.Clear();
        _milesNearbyTimer = 0f;
        _milesSealFreedDone = false;
        _quBlockchainTimer = 0f;
        _quManyTimer = 0f;
        _quDecomposedCount.Clear();
        _quClimbDrainTimer.Clear();
        _astronautBalloonTimer = 0f;
        _nasaTimer = 0f;
        _astronautInitialBalloons.Clear();
        _nasaBonusSnapshot.Clear();
        _astronautEatGuardUntil.Clear();
        _langwangBerryTimer = 0f;
        _langwangAddictionTimer = 0f;
        _langwangLastBerryAt.Clear();
        _langwangBerryStreak.Clear();
        _langwangEatGuardUntil.Clear();
        _transcendentBlockchainLogged.Clear();
        _programmerBugTimer = 0f;
        _programmerNightTimer = 0f;
        _programmerCleanTimer = 0f;
        _programmerCopyTimer = 0f;
        // Here the programmer copies are emptied directly; EndRun instead goes through
        // ClearProgrammerCopies with a reason text.
        _programmerCopies.Clear();

        // 提示字幕
        _toasts.Clear();
        _toastExpiries.Clear();
        // Incrementing rather than resetting the counter gives the emptied toast list a version
        // number different from any earlier one.
        _toastVersion++;
        _classListHeld = false;
        _classListToggled = false;
        _classListPressUntil = 0f;

        // Marks the run start as the latest level start. EndRun sets this to -999 when no run is
        // active.
        _lastNewLevelTime = Time.time;

        Plugin.Log.LogInfo($"[RollOfTheScout] 检测到新的一局开始，共 {characters.Count} 名角色。");
    }

    /// <summary>
    /// The first five resets run on every call, even outside a run, so stale remote class data is
    /// dropped whenever EndRun is called. Everything after the _inRun guard runs at most once per
    /// run, because _inRun is cleared straight away; a second call only repeats those first five
    /// lines.
    /// </summary>
    private void EndRun()
    {
        _remoteClasses.Clear();
        _remoteClassMap.Clear();
        _hasRemoteSnapshot = false;
        _displaySyncDirty = false;
        _nextDisplaySyncTime = 0f;

        if (!_inRun) return;
        _inRun = false;
        _pendingNewLevel = false;

        // Avatars are reverted before the avatar dictionaries below are emptied, while their
        // entries are still present.
        RevertAllAvatars();
        // Emptying the ledger removes every class assignment, so EnsureAssignments assigns all
        // characters again in the next run.
        _ledger.Clear();
        _wasDead.Clear();
        _avatarApplied.Clear();
        _avatarOriginals.Clear();
        _avatarMonitorUntil.Clear();
        _avatarNextCheck.Clear();
        _unbrokenUsed.Clear();
        _unbrokenSkipLogged.Clear();
        _reclassUsed.Clear();
        _reclassGuardUntil.Clear();
        _savageEatGuardUntil.Clear();
        _memeGuardUntil.Clear();
        _moraleTargets.Clear();
        _moraleCurseBefore.Clear();
        _moralePetrifyBefore.Clear();
        _sprintWatches.Clear();
        _staminaDrowsyWatches.Clear();
        _deathCurse.Clear();
        _deathPetrify.Clear();
        _empathyCooldownUntil.Clear();
        _flagPending.Clear();
        _sufferSnapshot.Clear();
        _dancerYouthCooldownUntil.Clear();
        _saintFallSnapshot.Clear();
        _petrifyRestores.Clear();
        _initialCurse.Clear();
        _levelGranted.Clear();
        _levelGrantAttempts.Clear();
        _initialApplied.Clear();
        _initialStatusDone.Clear();
        _joinSouls.Clear();
        _joinSoulAliveSince.Clear();
        _initialAttempts.Clear();
        _initialGrantPlan.Clear();
        _magePending.Clear();
        _mageContinuous.Clear();
        _chefCookCount.Clear();
        _chefBreakerUntil.Clear();
        _pacifistKickCooldownUntil.Clear();
        _wasDowned.Clear();
        _wasSkeleton.Clear();
        _rescuePending.Clear();
        _rescueAwaitCarry.Clear();
        _rescueCooldownUntil.Clear();
        _dutyCooldownUntil.Clear();
        _narcissistSunscreenGuardUntil.Clear();
        _narcissistStatusCooldownUntil.Clear();
        _hamsterSprintGuardUntil.Clear();
        _gunnerInjurySnapshot.Clear();
        _bandBlowCount.Clear();
        _bandBlowCooldownUntil.Clear();
        _bandRadiusBonus.Clear();
        _bandTransferStreak.Clear();
        _milesCurseRecord.Clear();
        _milesCurseAllowUntil.Clear();
        _milesCurseTimer = 0f;
        _milesGemPicked.Clear();
        _milesGemUseCount.Clear();
        _milesUseGuardUntil.Clear();
        _milesPetrifySnapshot.Clear();
        _milesPetrifyTimer = 0f;
        _milesRemoteUseCooldownUntil.Clear();
        _milesPetrifyReduce.Clear();
        _milesRuleZeroCooldownUntil.Clear();
        _milesWasDowned.Clear();
        _milesZeroPetrifyTarget.Clear();
        _milesZeroPetrifyUntil.Clear();
        _milesZeroPetrifyNextSend.Clear();
        _milesPreUsePetrify.Clear();
        _milesFeedIntent.Clear();
        _milesNearbyTimer = 0f;
        _milesSealFreedDone = false;
        _quBlockchainTimer = 0f;
        _quManyTimer = 0f;
        _quDecomposedCount.Clear();
        _quClimbDrainTimer.Clear();
        _astronautBalloonTimer = 0f;
        _nasaTimer = 0f;
        _astronautInitialBalloons.Clear();
        _nasaBonusSnapshot.Clear();
        _astronautEatGuardUntil.Clear();
        _langwangBerryTimer = 0f;
        _langwangAddictionTimer = 0f;
        _langwangLastBerryAt.Clear();
        _langwangBerryStreak.Clear();
        _langwangEatGuardUntil.Clear();
        _transcendentBlockchainLogged.Clear();
        _programmerBugTimer = 0f;
        _programmerNightTimer = 0f;
        _programmerCleanTimer = 0f;
        _programmerCopyTimer = 0f;
        ClearProgrammerCopies("一局结束");
        _toasts.Clear();
        _toastExpiries.Clear();
        _toastVersion++;
        _classListHeld = false;
        _classListToggled = false;
        _classListPressUntil = 0f;

        // Time.time is never negative, so -999 always lies before any real level start and any age
        // computed from it comes out large.
        _lastNewLevelTime = -999f;
        Plugin.Log.LogInfo("[RollOfTheScout] 一局结束，职业分配已清空（下一局重新随机）。");
    }

    /// <summary>当前场景是否为候机室。</summary>
    private static bool IsInAirportScene()
    {
        var scene = SceneManager.GetActiveScene();
        return scene.IsValid() && scene.name.Contains("Airport");
    }

    /// <summary>加入者存活且背包就绪并持续 2 秒后，才算真正落地。</summary>
    private void UpdateJoinSoulSettle(List<Character> characters)
    {
        // Nothing is pending in most frames, so this skips the loop entirely.
        if (_joinSouls.Count == 0) return;
        foreach (var c in characters)
        {
            var pv = c.photonView;
            if (pv == null || pv.Owner == null) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || !_joinSouls.Contains(id)) continue;

            if (IsDead(c) || !HostApi.IsInventoryReady(c))
            {
                _joinSoulAliveSince.Remove(id);
                continue;
            }
            if (!_joinSoulAliveSince.TryGetValue(id, out var since))
            {
                // The first qualifying frame only records the start time; the settle check happens
                // on later frames.
                _joinSoulAliveSince[id] = Time.time;
            }
            else if (Time.time - since >= JoinSoulSettleSeconds)
            {
                _joinSouls.Remove(id);
                _joinSoulAliveSince.Remove(id);
                Plugin.Log.LogInfo($"[RollOfTheScout] 中途加入：{Nick(c)} 已复活到位，开始补发开局效果（初始物品 / 背包 / 状态）。");
            }
        }
    }

    /// <summary>
    /// Runs every frame but stops early once the ledger is full. Only characters with an owned
    /// photon view and a non-empty ledger id that have no class yet are passed to _ledger.Assign.
    /// An existing class is never replaced.
    /// </summary>
    private void EnsureAssignments(List<Character> characters)
    {
        try
        {
            // 全员都已有职业时跳过，避免每帧枚举。
            if (_ledger.IsFull()) return;

            foreach (var c in characters)
            {
                var pv = c.photonView;
                if (pv == null || pv.Owner == null) continue;

                var id = _ledger.IdOf(c);
                if (string.IsNullOrEmpty(id)) continue;
                if (_ledger.TryGet(id, out _)) continue;      // 已有职业，不会改变

                var assigned = _ledger.Assign(c);
                // A None result records nothing for this character, so it is offered to Assign
                // again on the next call.
                if (assigned == ClassType.None) continue;

                // Seeds _wasDead with the character's state at assignment time, so a character who
                // is dead on joining starts with that state already recorded.
                _wasDead[id] = IsTrueDead(c);
                // 仍处于死亡状态的加入者在 UpdateJoinSoulSettle 中等待落地。
                if (IsDead(c)) _joinSouls.Add(id);
                NotifyAssignment(c, assigned);
                _displaySyncDirty = true;
            }
        }
        catch (Exception ex)
        {
            // An exception stops the loop at the failing character; the rest are tried again on
            // the next call. Only the first exception per run is logged, because BeginRun is the
            // only place shown here that resets the flag, and later ones are dropped silently.
            if (_assignErrorLogged) return;
            _assignErrorLogged = true;
            Plugin.Log.LogError($"[RollOfTheScout] 分配职业时发生异常（本次仅提示一次）：{ex}");
        }
    }

    /// <summary>
    /// Applies each assigned, living character's initial statuses once per run. Dead characters are
    /// skipped and picked up once alive. The id is marked done as soon as ApplyInitialStatuses
    /// returns, with no success check here and no retry limit.
    /// </summary>
    private void EnsureInitialStatuses(List<Character> characters)
    {
        foreach (var c in characters)
        {
            var type = _ledger.GetClass(c);
            if (type == ClassType.None) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || _initialStatusDone.Contains(id) || IsDead(c)) continue;

            ApplyInitialStatuses(c, type);
            _initialStatusDone.Add(id);
        }
    }

    /// <summary>
    /// The random picks are made once and stored in _initialGrantPlan, so retries reuse the same
    /// items instead of drawing new ones. Example with 3: plan [A,B,C]; A and C are given but B
    /// fails, so attempts become 1 and the plan becomes [B]. Next call, B succeeds, 1 &gt;= 1
    /// holds, and the id is marked applied.
    /// </summary>
    private void EnsureLogisticianItems(List<Character> characters)
    {
        // A negative config value is clamped to 0, which turns the feature off.
        var initialCount = Mathf.Max(0, ModConfig.Logistician.InitialBackpacks.Value);
        if (initialCount == 0) return;
        foreach (var c in characters)
        {
            if (_ledger.GetClass(c) != ClassType.Logistician) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || _initialApplied.Contains(id) || IsDead(c)) continue;
            _initialAttempts.TryGetValue(id, out var tries);
            // Attempts are reset only on success or by BeginRun and EndRun, so a character who
            // reaches the cap gets nothing more this run.
            if (tries >= MaxGrantAttempts) continue; // 达到重试上限，避免持续刷屏
            if (!_initialGrantPlan.TryGetValue(id, out var plan))
            {
                // 按配置数量从物品池中抽取。
                plan = WeightedPicker.PickMany(BuildLogisticianBackpackPool(), initialCount);
                // An empty draw stores no plan and uses no attempt, so the draw is repeated on the
                // next call.
                if (plan.Count == 0) continue;
                _initialGrantPlan[id] = plan;
            }
            var granted = 0;
            var left = new List<string>();
            foreach (var item in plan)
            {
                if (HostApi.GiveItem(c, item, out _)) granted++;
                else left.Add(item);
            }
            // The plan counts as done only when every item still in the list was given in this
            // attempt.
            if (granted >= plan.Count)
            {
                _initialApplied.Add(id);
                _initialAttempts.Remove(id);
                _initialGrantPlan.Remove(id);
                // After a retry, the plan holds only the leftover items, so this log lists just
                // what the final attempt gave.
                Plugin.Log.LogInfo($"[RollOfTheScout] 备战充分：{Nick(c)} 开局获得 {string.Join("、", plan)}。");
            }
            else
            {
                _initialAttempts[id] = tries + 1;
                // A retry gives only the items this attempt could not give.
                _initialGrantPlan[id] = left;
                // Warns only on the first failure; later retries stay silent.
                if (tries == 0)
                    Plugin.Log.LogWarning($"[RollOfTheScout] 备战充分：{Nick(c)} 物品发放失败，将在后续帧重试（已发 {granted}/{plan.Count}）。");
            }
        }
    }

    /// <summary>
    /// Works like the logistician grant, but the plan is fixed: daggers first, then blowguns, each
    /// placed into inventory slots. Example: 2 daggers and 1 blowgun give [dagger, dagger,
    /// blowgun], and after a partial failure only the items that failed stay in the plan.
    /// </summary>
    private void EnsureAssassinItems(List<Character> characters)
    {
        var daggers = Mathf.Max(0, ModConfig.Assassin.InitDaggerCount.Value);
        var blowguns = Mathf.Max(0, ModConfig.Assassin.InitBlowgunCount.Value);
        if (daggers == 0 && blowguns == 0) return;
        foreach (var c in characters)
        {
            if (_ledger.GetClass(c) != ClassType.Assassin) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || _initialApplied.Contains(id) || IsDead(c)) continue;
            _initialAttempts.TryGetValue(id, out var tries);
            if (tries >= MaxGrantAttempts) continue;
            if (!_initialGrantPlan.TryGetValue(id, out var plan))
            {
                plan = new List<string>();
                for (var i = 0; i < daggers; i++) plan.Add(ItemNames.RitualDagger);
                for (var i = 0; i < blowguns; i++) plan.Add(ItemNames.Blowgun);
                if (plan.Count == 0) continue;
                _initialGrantPlan[id] = plan;
            }
            var granted = 0;
            var left = new List<string>();
            foreach (var item in plan)
            {
                if (HostApi.GiveItemToInventorySlots(c, item, out _)) granted++;
                else left.Add(item);
            }
            if (granted >= plan.Count)
            {
                _initialApplied.Add(id);
                _initialAttempts.Remove(id);
                _initialGrantPlan.Remove(id);
                Plugin.Log.LogInfo($"[RollOfTheScout] 刺杀：{Nick(c)} 开局获得 {string.Join("、", ItemCounts(plan))}。");
            }
            else
            {
                _initialAttempts[id] = tries + 1;
                _initialGrantPlan[id] = left;
                if (tries == 0)
                    Plugin.Log.LogWarning($"[RollOfTheScout] 刺杀：{Nick(c)} 初始物品发放失败，将在后续帧重试（已发 {granted}/{plan.Count}）。");
            }
        }
    }

    /// <summary>
    /// The whole plan is forced into the inventory in one call. There is no MaxGrantAttempts check
    /// here, so a failing grant is retried on every call for the rest of the run. The attempt count
    /// only decides whether the warning is logged.
    /// </summary>
    private void EnsureChallengerItems(List<Character> characters)
    {
        var hooks = Mathf.Max(0, ModConfig.Challenger.GoldenHookCount.Value);
        var gliders = Mathf.Max(0, ModConfig.Challenger.GliderCount.Value);
        if (hooks == 0 && gliders == 0) return;
        foreach (var c in characters)
        {
            if (_ledger.GetClass(c) != ClassType.Challenger) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || _initialApplied.Contains(id) || IsDead(c)) continue;
            if (!_initialGrantPlan.TryGetValue(id, out var plan))
            {
                plan = new List<string>();
                for (var i = 0; i < hooks; i++) plan.Add(ItemNames.GoldenHook);
                for (var i = 0; i < gliders; i++) plan.Add(ItemNames.Glider);
                if (plan.Count == 0) continue;
                _initialGrantPlan[id] = plan;
            }
            // 整份计划一次性强制放入物品栏，失败则在后续帧继续重试。
            if (HostApi.ForceGiveItemsToInventorySlots(c, plan))
            {
                _initialApplied.Add(id);
                _initialAttempts.Remove(id);
                _initialGrantPlan.Remove(id);
                Plugin.Log.LogInfo($"[RollOfTheScout] 顶级玩家：{Nick(c)} 强制覆盖物品栏获得 {string.Join("、", ItemCounts(plan))}。");
            }
            else
            {
                _initialAttempts.TryGetValue(id, out var tries);
                if (tries == 0)
                    Plugin.Log.LogWarning($"[RollOfTheScout] 顶级玩家：{Nick(c)} 强制发放物品失败，将在后续帧继续重试。");
                _initialAttempts[id] = tries + 1;
            }
        }
    }

    /// <summary>
    /// Hamsters get no stored plan. Each attempt calls EquipBackpack initialCount times with an
    /// empty item list, and the id is marked applied only when every call in that attempt succeeds.
    /// </summary>
    private void EnsureHamsterBackpack(List<Character> characters)
    {
        var initialCount = Mathf.Max(0, ModConfig.Hamster.InitialBackpacks.Value);
        if (initialCount == 0) return;
        foreach (var c in characters)
        {
            if (_ledger.GetClass(c) != ClassType.Hamster) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || _initialApplied.Contains(id) || IsDead(c)) continue;
            _initialAttempts.TryGetValue(id, out var tries);
            if (tries >= MaxGrantAttempts) continue;
            // 初始背包不带物品。
            var equipped = 0;
            for (var i = 0; i < initialCount; i++)
            {
                if (HostApi.EquipBackpack(c, new List<string>())) equipped++;
            }
            if (equipped >= initialCount)
            {
                _initialApplied.Add(id);
                _initialAttempts.Remove(id);
                Plugin.Log.LogInfo($"[RollOfTheScout] 我全都要：{Nick(c)} 开局装备了 {initialCount} 个背包。");
            }
            else
            {
                _initialAttempts[id] = tries + 1;
                if (tries == 0)
                    Plugin.Log.LogWarning($"[RollOfTheScout] 我全都要：{Nick(c)} 背包发放失败，将在后续帧重试（已发 {equipped}/{initialCount}）。");
            }
        }
    }

    private void EnsureScoutLuggage(List<Character> characters)
    {
        // The count is clamped to 0..4 and the pool is parsed again on each call. A count of 0
        // still equips the backpack, with no items inside.
        if (!ModConfig.Scout.LuggageEnabled.Value) return;
        // 物品种类从配置的物品池中随机抽取，数量夹在 0~4。
        var count = Mathf.Clamp(ModConfig.Scout.LuggageItemCount.Value, 0, 4);
        var pool = WeightedPicker.ParseList(ModConfig.Scout.LuggageItemPool.Value);
        foreach (var c in characters)
        {
            if (_ledger.GetClass(c) != ClassType.Scout) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || _initialApplied.Contains(id) || IsDead(c)) continue;
            _initialAttempts.TryGetValue(id, out var tries);
            if (tries >= MaxGrantAttempts) continue;

            // No plan is stored for scouts, so each attempt draws a fresh set of unique items and
            // a retry can end up with different contents.
            var choices = WeightedPicker.PickUnique(pool, count);
            if (choices.Count < count)
                Plugin.Log.LogWarning($"[RollOfTheScout] 行李：{Nick(c)} 物品池可用项不足（{choices.Count}/{count}），按实际数量发放。");
            if (HostApi.EquipBackpack(c, ModConfig.Scout.LuggageBackpack.Value, choices))
            {
                _initialApplied.Add(id);
                _initialAttempts.Remove(id);
                Plugin.Log.LogInfo($"[RollOfTheScout] 行李：{Nick(c)} 开局装备了滑稽背包，内含 {choices.Count} 个物品"
                    + $"（{(choices.Count > 0 ? string.Join("、", choices) : "空")}）");
            }
            else
            {
                _initialAttempts[id] = tries + 1;
                if (tries == 0)
                    Plugin.Log.LogWarning($"[RollOfTheScout] 行李：{Nick(c)} 背包发放失败，将在后续帧重试。");
            }
        }
    }

    /// <summary>
    /// 化妆盒：每层一次，强制把配置数量的防晒喷雾放入物品栏。
    /// </summary>
    private void GrantNarcissistSunscreens(List<Character> characters)
    {
        var amount = Mathf.Max(0, ModConfig.Narcissist.SunscreenCount.Value);
        var item = ModConfig.Narcissist.SunscreenItem.Value;
        if (amount == 0 || string.IsNullOrEmpty(item)) return;

        foreach (var c in characters)
        {
            if (_ledger.GetClass(c) != ClassType.Narcissist) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || _levelGranted.Contains(id) || IsDead(c)) continue;
            // 物品栏尚未初始化时不占用「本层」——等就绪后再发。
            if (!HostApi.IsInventoryReady(c)) continue;
            // The inventory check comes before the attempt lookup, so waiting for the inventory
            // does not use up retries.
            _levelGrantAttempts.TryGetValue(id, out var tries);
            if (tries >= MaxGrantAttempts) continue;

            var items = new List<string>();
            for (var i = 0; i < amount; i++) items.Add(item);
            if (HostApi.ForceGiveItemsToInventorySlots(c, items))
            {
                _levelGranted.Add(id);
                _levelGrantAttempts.Remove(id);
                Plugin.Log.LogInfo($"[RollOfTheScout] 化妆盒：{Nick(c)} 本层强制获得 {amount} 个{item}（覆盖物品栏）。");
            }
            else
            {
                _levelGrantAttempts[id] = tries + 1;
                if (tries == 0)
                    Plugin.Log.LogWarning($"[RollOfTheScout] 化妆盒：{Nick(c)} 防晒喷雾发放失败，将在后续帧重试。");
            }
        }
    }

    /// <summary>
    /// 独行长路：定时给半径内无人的角色补额外体力；另一个定时器给半径内有其他玩家的角色施加困倦。
    /// </summary>
    private void TickLoneWolf(List<Character> characters)
    {
        var dt = Time.deltaTime;
        var interval = ModConfig.LoneWolf.SoloIntervalSeconds.Value;
        _loneWolfSoloTimer += dt;
        if (interval > 0f && _loneWolfSoloTimer >= interval)
        {
            _loneWolfSoloTimer = 0f;
            var extra = ModConfig.LoneWolf.SoloExtraStamina.Value;
            var radius = ModConfig.LoneWolf.SoloRadius.Value;
            // A zero bonus still resets the timer; it just skips the scan.
            if (extra != 0f)
            {
                foreach (var c in characters)
                {
                    if (_ledger.GetClass(c) != ClassType.LoneWolf) continue;
                    if (IsDead(c)) continue;
                    if (!HasOtherPlayerWithin(c, radius))
                    {
                        HostApi.BoostExtraStamina(c, extra);
                        // The log shows the amount times 100, so 0.1 prints as +10.
                        Plugin.Log.LogInfo($"[RollOfTheScout] 独行长路：{Nick(c)} 半径 {radius:0.#} 米内无人，额外体力+{extra * 100f:0.#}");
                    }
                }
            }
        }

        var drowsyInterval = ModConfig.LoneWolf.NearbyDrowsyInterval.Value;
        _loneWolfDrowsyTimer += dt;
        if (drowsyInterval > 0f && _loneWolfDrowsyTimer >= drowsyInterval)
        {
            _loneWolfDrowsyTimer = 0f;
            var drowsyAmount = ModConfig.LoneWolf.NearbyDrowsy.Value;
            var radius = ModConfig.LoneWolf.NearbyRadius.Value;
            if (drowsyAmount != 0f)
            {
                foreach (var c in characters)
                {
                    if (_ledger.GetClass(c) != ClassType.LoneWolf) continue;
                    if (IsDead(c)) continue;
                    if (HasOtherPlayerWithin(c, radius))
                    {
                        HostApi.ApplyStatus(c, CharacterAfflictions.STATUSTYPE.Drowsy, drowsyAmount);
                        Plugin.Log.LogInfo($"[RollOfTheScout] 独行长路：{Nick(c)} 半径 {radius:0.#} 米内有玩家，困倦+{drowsyAmount * 100f:0.#}");
                    }
                }
            }
        }
    }

    /// <summary>以角色中心为基准，判断半径内是否有其他未死亡玩家（排除自身）。</summary>
    private static bool HasOtherPlayerWithin(Character self, float radius)
    {
        if (self == null) return false;
        var others = HostApi.GetCharactersInRadius(self.Center, Mathf.Max(0f, radius));
        foreach (var o in others)
        {
            if (o == null || o == self) continue;
            if (IsDead(o)) continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 开炮-每层发放：物品栏就绪后，把配置数量的童子军大炮逐个放入物品栏空位，每层一次。
    /// </summary>
    private void GrantGunnerCannons(List<Character> characters)
    {
        var count = Mathf.Max(0, ModConfig.Gunner.LevelCannonCount.Value);
        if (count == 0) return;
        foreach (var c in characters)
        {
            if (_ledger.GetClass(c) != ClassType.Gunner) continue;
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id) || _levelGranted.Contains(id) || IsDead(c)) continue;
            // 物品栏未初始化就不发（避免被无效调用吞掉）。
            if (!HostApi.IsInventoryReady(c)) continue;
            _levelGrantAttempts.TryGetValue(id, out var tries);
            if (tries >= MaxGrantAttempts) continue;

            // 逐个放入当前空栏位，放不下就停止，未发满则在后续帧重试。
            var granted = 0;
            for (var i = 0; i < count; i++)
            {
                if (!HostApi.GiveItemToInventorySlots(c, ItemNames.ScoutCannonItem, out _)) break;
                granted++;
            }
            if (granted >= count)
            {
                _levelGranted.Add(id);
                _levelGrantAttempts.Remove(id);
                Plugin.Log.LogInfo($"[RollOfTheScout] 开炮：{Nick(c)} 本层获得 {count} 个童子军大炮 ScoutCannonItem。");
            }
            else
            {
                _levelGrantAttempts[id] = tries + 1;
                if (tries == 0)
                    Plugin.Log.LogWarning($"[RollOfTheScout] 开炮：{Nick(c)} 童子军大炮发放失败（物品栏无空位？），将在后续帧重试。");
            }
        }
    }

    /// <summary>开炮-定时补给：按配置间隔给存活的炮手发放童子军大炮。</summary>
    private void TickGunnerCannon(List<Character> characters)
    {
        // When disabled, the method returns before the timer advances, so the timer does not build
        // up while the feature is off, unlike the lone-wolf timers.
        var interval = ModConfig.Gunner.CannonIntervalSeconds.Value;
        var count = Mathf.Max(0, ModConfig.Gunner.CannonCount.Value);
        if (interval <= 0f || count == 0) return;
        _gunnerCannonTimer += Time.deltaTime;
        if (_gunnerCannonTimer < interval) return;
        _gunnerCannonTimer = 0f;
        // Failed placements are not retried or carried over. Example with a 60-second interval and
        // a count of 2: every 60 seconds each living gunner gets up to two cannons, depending on
        // free slots.
        foreach (var c in characters)
        {
            if (_ledger.GetClass(c) != ClassType.Gunner) continue;
            if (IsDead(c)) continue;
            var granted = 0;
            for (var i = 0; i < count; i++)
            {
                if (HostApi.GiveItemToInventorySlots(c, ItemNames.ScoutCannonItem, out _)) granted++;
            }
            if (granted > 0)
                Plugin.Log.LogInfo($"[RollOfTheScout] 开炮：{Nick(c)} 定时获得 {granted} 个童子军大炮 ScoutCannonItem。");
        }
    }

    /// <summary>炸膛：炮手的伤口数值增加时获得炸药。</summary>
    private void PollGunnerInjury(List<Character> characters)
    {
        var dynamiteCount = Mathf.Max(0, ModConfig.Gunner.ExplosiveCount.Value);
        foreach (var c in characters)
        {
            var id = _ledger.IdOf(c);
            if (string.IsNullOrEmpty(id)) continue;
            var type = _ledger.GetClass(c);
            var injury = HostApi.GetStatus(c, CharacterAfflictions.STATUSTYPE.Injury);
            var hadSnapshot = _gunnerInjurySnapshot.TryGetValue(id, out var prevInjury);
            if (type != ClassType.Gunner || !hadSnapshot || IsDead(c))
            {
                _gunnerInjurySnapshot[id] = injury;
                continue;
            }
            var delta = injury - prevInjury;
            // Healing gives a negative delta, so nothing is granted and the snapshot simply moves
            // down.
            if (delta > StatusPresenceEpsilon && dynamiteCount > 0)
            {
                var granted = 0;
                for (var i = 0; i < dynamiteCount; i++)
                {
                    // Each dynamite is given with a force-hold call; the log reports only how many
                    // of those calls succeeded.
                    if (HostApi.GiveItemForceHold(c, ItemNames.Dynamite, out _)) granted++;
                }
                if (granted > 0)
                    Plugin.Log.LogInfo($"[RollOfTheScout] 炸膛：{Nick(c)} 受到损伤（{prevInjury * 100f:0.#} → {injury * 100f:0.#}），获得炸药 {granted} 个 Dynamite。");
            }
            _gunnerInjurySnapshot[id] = injury;
        }
    }
}
