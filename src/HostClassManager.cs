/*
 * A host-side controller for a Photon room that tracks each character's class through `_ledger`
 * and keeps class effects applied during a run. `Update` renders UI and compatibility ticks on
 * every client. Leaving the room or reaching the airport scene ends the run. On the master client
 * in a gameplay scene it starts the run, settles assignments, publishes a class snapshot, then
 * runs the item grants, status checks and timers, in that order. Item consumption and soul release
 * arrive through global events, whose subscriptions are re-checked every two seconds. Reclassing
 * and meme conversion share `ApplyClassChange`, which forgets per-id progress so later frames redo
 * a character's initial statuses and grants.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using PeakOverheadCompat;
using UnityEngine;

namespace RollOfTheScout;

public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
{
    /// <summary>
    /// Set in `Awake`, so it points at the most recently woken instance.
    /// </summary>
    public static HostClassManager Instance { get; private set; }

    /// <summary>
    /// True when the ledger reports a Qu-class character among those it tracks in the room.
    /// </summary>
    public bool HasQuInRoom => _ledger.HasClassInRoom(ClassType.Qu);

    /// <summary>
    /// Seconds during which repeat reclass triggers for the same id are ignored: a consume at
    /// t=10.0 blocks others until t=10.5.
    /// </summary>
    private const float ReclassDedupWindow = 0.5f;

    /// <summary>
    /// Config text that `_memeItems` was last built from; a different value causes a rebuild in
    /// `IsMemeTriggerItem`.
    /// </summary>
    private string _memeItemRaw;

    /// <summary>
    /// Null or empty names return false before the set lookup.
    /// </summary>
    public static bool IsMilesGemName(string prefabName)
    {
        return !string.IsNullOrEmpty(prefabName) && MilesGemItems.Contains(prefabName);
    }

    private const float MemeDedupWindow = 0.5f;

    private const float SavageEatDedupWindow = 0.5f;

    private Action<Item, Character> _onItemConsumed;

    private float _nextConsumeSubCheck;

    private const float StatusIncrement = 0.025f;

    private const float StatusPresenceEpsilon = 0.0001f;

    private const float InitialCurseRecheckDelay = 2f;

    private const int InitialCurseMaxRetries = 2;

    private const float PetrifyRecheckDelay = 1.5f;

    private const float PetrifyRestoreTimeout = 12f;

    private const float SprintApplyTimeout = 10f;

    private const float SprintEndTimeout = 180f;

    private const float StaminaApplyTimeout = 10f;

    private const float StaminaEndTimeout = 180f;

    private const float DrowsyAppearTimeout = 60f;

    private const float DrowsyEndTimeout = 120f;

    /// <summary>
    /// Gates every consume handler, `NotifyNewLevel` and soul release; while false, `Update` calls
    /// `BeginRun` on the next gameplay frame with characters present.
    /// </summary>
    private bool _inRun;

    /// <summary>
    /// Raised by `NotifyNewLevel` and consumed once by `Update`, which clears per-level grant
    /// bookkeeping.
    /// </summary>
    private bool _pendingNewLevel;

    private float _pollTimer;

    private float _inspireTimer;

    private float _inspireDrowsyTimer;

    private float _airdropTimer;

    private float _poisonTimer;

    private float _nursingTimer;

    private float _explorerHungerTimer;

    private float _explorerSprintTimer;

    private float _pandoraTimer;

    private float _pandoraCurseTimer;

    private float _savageCleanseTimer;

    private float _savageBananaTimer;

    private float _mDrainTimer;

    private float _mToleranceTimer;

    private float _scoutSoloTimer;

    private float _scoutPeerInjuryTimer;

    private float _scoutPeerHungerTimer;

    private float _scoutAllyInjuryTimer;

    private float _scoutAllyHungerTimer;

    private float _dancerDanceTimer;

    private bool _forcingDance;

    private float _daihaoVoiceTimer;

    private float _daihaoSlipTimer;

    private float _daihaoEggTimer;

    private float _daihaoEggStaminaTimer;

    private float _daihaoAllSameTimer;

    private float _saintTeachTimer;

    private float _saintPerfectionTimer;

    private float _saintFallTimer;

    private float _necSkeletonStaminaTimer;

    private float _necSkeletonCurseTimer;

    private float _necAuraTimer;

    private float _necAuraInvincibleTimer;

    private float _nightHeatTimer;

    private bool _nightHeatLogged;

    private float _mageScrollTimer;

    private float _chefStoveTimer;

    private float _chefHeatTimer;

    private float _cookStoveTimer;

    private float _cookFoodTimer;

    private float _cookStressTimer;

    private float _hamsterExtraTimer;

    private float _firefighterHealTimer;

    private const float NarcissistSunscreenDedupWindow = 1.5f;

    private float _loneWolfSoloTimer;

    private float _loneWolfDrowsyTimer;

    private float _gunnerCannonTimer;

    private float _bandInstrumentTimer;

    private float _bandGroupTimer;

    private float _bandTransferTimer;

    private string _bandTransferItemsRaw;

    private float _milesCurseTimer;

    private const float MilesUseDedupWindow = 0.3f;

    private float _milesPetrifyTimer;

    private float _milesNearbyTimer;

    private const float MilesPetrifyReduceDelay = 0.35f;

    private const float MilesZeroPetrifySendInterval = 0.25f;

    private const float MilesPreUsePetrifyLifetime = 1.5f;

    private bool _milesSealFreedDone;

    private string _quDecomposerRaw;

    private float _quBlockchainTimer;

    private float _quManyTimer;

    private float _astronautBalloonTimer;

    private float _nasaTimer;

    private const float AstronautEatDedupWindow = 0.5f;

    private string _flyBlacklistRaw;

    private string _fibrosisBlacklistRaw;

    /// <summary>
    /// Each *Raw string holds the config text its list was last parsed from, so parsing reruns only
    /// when the text changes; this one is static because the static `IsSavageForbiddenFood` passes
    /// it by ref.
    /// </summary>
    private static string _savageEatBlacklistRaw;

    private string _cookStressBlacklistRaw;

    private string _spaceFoodBlacklistRaw;

    private float _langwangBerryTimer;

    private float _langwangAddictionTimer;

    private const float LangwangEatDedupWindow = 0.5f;

    private string _langwangBerryRaw;

    private float _programmerBugTimer;

    private float _programmerNightTimer;

    private float _programmerCleanTimer;

    private float _programmerCopyTimer;

    private string _programmerStatusTypesRaw;

    /// <summary>
    /// Minimum seconds between accepted new-level notices: accepted at t=100, one at t=105 is
    /// dropped, one at t=108 is taken.
    /// </summary>
    private const float NewLevelCooldown = 8f;

    private bool _assignErrorLogged;

    private const float JoinSoulSettleSeconds = 2f;

    private const int MaxGrantAttempts = 5;

    private const float ToastDuration = 8f;

    private const int ToastMaxCount = 5;

    private GUIStyle _toastStyle;

    private int _toastVersion;

    private bool _classListHeld;

    private bool _classListToggled;

    private float _classListPressUntil;

    private const float ClassListPressDuration = 5f;

    private GUIStyle _classListStyle;

    private GUIStyle _classListTitleStyle;

    private string _classListKeyRaw;

    private string _classListModeRaw;

    private int _classListModeKind;

    private string _classListTitleCache;

    private string _classListTitleCacheKey;

    /// <summary>
    /// Snapshot publishing runs when `_displaySyncDirty` is set or this time has passed; either way
    /// the next time is pushed forward one snapshot interval.
    /// </summary>
    private float _nextDisplaySyncTime;

    /// <summary>
    /// Set by `ApplyClassChange` so a class change is published on the next master frame instead of
    /// waiting for the interval.
    /// </summary>
    private bool _displaySyncDirty;

    private bool _hasRemoteSnapshot;

    private static string _mageAntiSpherePrefab;

    /// <summary>
    /// Awake installs the singleton and the stamina hook. OnDestroy drops this instance's event
    /// handlers, and clears Instance and the hook only if Instance still points here, so a newer
    /// instance is never cleared.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        PhotonNetwork.AddCallbackTarget(this);
        // `Update` repeats both subscription checks every two seconds, so a handler dropped from a
        // global event is added back.
        EnsureConsumeSubscription();
        EnsureSoulFreedSubscription();
        HostApi.ExtraStaminaAdjust = AdjustProgrammerOverflow;
    }

    private void OnDestroy()
    {
        PhotonNetwork.RemoveCallbackTarget(this);
        GlobalEvents.OnItemConsumed -= _onItemConsumed;
        GlobalEvents.OnSoulFreed -= _onSoulFreed;
        if (Instance == this)
        {
            Instance = null;
            HostApi.ExtraStaminaAdjust = null;
        }
    }

    public ClassType GetClassOf(Character character)
    {
        return _ledger.GetClass(character);
    }

    /// <summary>
    /// Reclass path from `HandleItemConsumed`. The guard is stamped before the quota and
    /// reassignment checks, so even a rejected attempt blocks retries for the dedup window. The use
    /// counter only rises after `TryReassign` succeeds. With `ReclassCount` 2 and two uses spent,
    /// the third is refused and logged; a count of 0 refuses every attempt.
    /// </summary>
    public void OnReclassItemConsumed(Character character)
    {
        if (!_inRun)
        {
            return;
        }
        if (character == null)
        {
            return;
        }
        if (!ModConfig.General.ReclassEnabled.Value)
        {
            return;
        }
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        if (_reclassGuardUntil.TryGetValue(id, out var guardUntil) && Time.time < guardUntil)
        {
            return;
        }
        _reclassGuardUntil[id] = Time.time + ReclassDedupWindow;
        int maxCount = ModConfig.General.ReclassCount.Value;
        // Ids never reclassed get the default 0.
        _reclassUsed.TryGetValue(id, out var used);
        if (used >= maxCount)
        {
            Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 转职：{0} 本局转职次数已用尽（{1}/{2}），本次不生效。", Nick(character), used, maxCount));
            return;
        }
        ClassType oldType = _ledger.GetClass(character);
        if (oldType == ClassType.None)
        {
            Plugin.Log.LogInfo("[RollOfTheScout] 转职：" + Nick(character) + " 当前无职业，无法转职。");
            return;
        }
        // The first out value is discarded; only the new class is used.
        if (!_ledger.TryReassign(character, out var _, out var newType))
        {
            Plugin.Log.LogInfo("[RollOfTheScout] 转职：" + Nick(character) + " 附近没有可转的其他职业（其余职业名额已占满），本次不生效。");
            return;
        }
        _reclassUsed[id] = used + 1;
        ApplyClassChange(character, id, oldType, newType);
        Plugin.Log.LogInfo("[RollOfTheScout] 转职：" + Nick(character) + " 食用转职物品，职业 " + ClassLedger.Describe(oldType) + " → " + string.Format("{0}（本局已转职 {1}/{2} 次）。", ClassLedger.Describe(newType), _reclassUsed[id], maxCount));
        ShowToast(Nick(character) + " 转职：" + ClassLedger.Describe(oldType) + " → " + ClassLedger.Describe(newType));
    }

    /// <summary>
    /// Shared by reclass and meme conversion. It marks the display snapshot dirty, clears every
    /// negative status, and removes golden hooks when leaving Challenger. It then forgets the id's
    /// initial-status, grant and join-soul progress so the per-frame `Ensure*`/`Grant*` passes
    /// treat the character as fresh under the new class.
    /// </summary>
    private void ApplyClassChange(Character character, string id, ClassType oldType, ClassType newType)
    {
        _displaySyncDirty = true;
        HostApi.ClearAllNegativeStatuses(character);
        Plugin.Log.LogInfo("[RollOfTheScout] 改职：" + Nick(character) + " 已清除全部负面状态，准备施加新职业初始状态。");
        if (oldType == ClassType.Challenger)
        {
            int removed = HostApi.RemoveItemsFromInventorySlots(character, ItemNames.GoldenHook);
            if (removed > 0)
            {
                Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 改职：{0} 离开挑战者，已清除 {1} 个黄金抓钩（{2}）。", Nick(character), removed, ItemNames.GoldenHook));
            }
        }
        _initialApplied.Remove(id);
        _initialAttempts.Remove(id);
        _initialGrantPlan.Remove(id);
        _levelGranted.Remove(id);
        _levelGrantAttempts.Remove(id);
        _initialStatusDone.Remove(id);
        // Dropping the id from `_joinSouls` puts the character back into the filtered list
        // `Update` hands to the grant passes.
        _joinSouls.Remove(id);
        _joinSoulAliveSince.Remove(id);
        // The death flag is overwritten with the current state, not removed, so later comparisons
        // start from the moment of the class change.
        _wasDead[id] = IsTrueDead(character);
    }

    /// <summary>
    /// Handler for the global consume event, acting on the master client only. Reclass runs first,
    /// so the class handlers after it see the new class. Each handler does its own gating, and all
    /// are called for every item. An exception stops the remaining handlers, but the catch keeps it
    /// from reaching the event raiser.
    /// </summary>
    private void HandleItemConsumed(Item item, Character character)
    {
        try
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }
            if (item == null || character == null)
            {
                return;
            }
            if (ModConfig.General.ReclassEnabled.Value)
            {
                string reclassItem = ModConfig.General.ReclassItem.Value;
                // Matches on the database template's GameObject name for the item's id, compared
                // with the configured name.
                if (!string.IsNullOrEmpty(reclassItem) && ItemDatabase.TryGetItem(item.itemID, out var reclassTemplate) && reclassTemplate != null && reclassTemplate.gameObject.name == reclassItem)
                {
                    OnReclassItemConsumed(character);
                }
            }
            OnSavageItemConsumed(item, character);
            OnDaihaoMemeConsumed(item, character);
            OnMageScrollConsumed(character, item);
            OnCookItemConsumed(item, character);
            OnNarcissistSunscreenConsumed(item, character);
            OnMilesGemConsumed(item, character);
            OnQuItemConsumed(item, character);
            OnAstronautItemConsumed(item, character);
            OnLangwangItemConsumed(item, character);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError("[RollOfTheScout] 处理全局食用事件时异常：" + ex.Message);
        }
    }

    /// <summary>
    /// Damage is a status fraction; the log multiplies by 100, so 0.05 prints as 5. When the
    /// character has no id, the dedup guard is skipped and every trigger applies damage.
    /// </summary>
    public void OnSavageItemConsumed(Item item, Character character)
    {
        if (!_inRun)
        {
            return;
        }
        if (item == null || character == null)
        {
            return;
        }
        if (_ledger.GetClass(character) != ClassType.Savage)
        {
            return;
        }
        float damage = ModConfig.Savage.EatDamage.Value;
        if (damage <= 0f)
        {
            return;
        }
        if (!IsSavageForbiddenFood(item))
        {
            return;
        }
        string id = _ledger.IdOf(character);
        if (!string.IsNullOrEmpty(id))
        {
            if (_savageEatGuardUntil.TryGetValue(id, out var guardUntil) && Time.time < guardUntil)
            {
                return;
            }
            _savageEatGuardUntil[id] = Time.time + SavageEatDedupWindow;
        }
        HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Injury, damage);
        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 野性未泯：{0} 食用了非自然食物（{1}），损伤+{2:0.#}", Nick(character), item.gameObject.name, damage * 100f));
    }

    /// <summary>
    /// The blacklist is checked first and always wins. Packaged food always counts. Otherwise, with
    /// `CookedNaturalFoodTriggers` off, only items tagged `GourmandRequirement` go on to the cooked
    /// test. With it on, every item does. A cooked value of 1 or more counts. Missing cooked data
    /// compares as null and yields false, as do errors.
    /// </summary>
    private static bool IsSavageForbiddenFood(Item item)
    {
        if (item == null)
        {
            return false;
        }
        if (NameListContains(ModConfig.Savage.EatBlacklist.Value, ref _savageEatBlacklistRaw, _savageEatBlacklist, PrefabNameOf(item)))
        {
            return false;
        }
        try
        {
            if (item.itemTags.HasFlag(Item.ItemTags.PackagedFood))
            {
                return true;
            }
            if (!ModConfig.Savage.CookedNaturalFoodTriggers.Value && !item.itemTags.HasFlag(Item.ItemTags.GourmandRequirement))
            {
                return false;
            }
            if (item.GetData<IntItemData>(DataEntryKey.Cooked)?.Value >= 1)
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError("[RollOfTheScout] 野性未泯·读取物品标签时异常：" + ex.Message);
        }
        return false;
    }

    /// <summary>
    /// Each unit tries the inventory first and falls back to spawning at the feet. With count 3,
    /// two fitting in slots and one at the feet gives granted 3. The warning is only written when
    /// no unit was delivered.
    /// </summary>
    private void GrantSavageBananas(Character savage, string itemName, int count)
    {
        if (savage == null || string.IsNullOrEmpty(itemName) || count <= 0)
        {
            return;
        }
        int granted = 0;
        for (int i = 0; i < count; i++)
        {
            if (HostApi.GiveItemToInventorySlots(savage, itemName, out var _))
            {
                granted++;
            }
            else if (HostApi.SpawnItemAtFeet(savage, itemName) != null)
            {
                granted++;
                Plugin.Log.LogInfo("[RollOfTheScout] 不拿拿：" + Nick(savage) + " 物品栏已满，" + itemName + " 改在脚下生成。");
            }
        }
        if (granted > 0)
        {
            Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 不拿拿：{0} 获得 {1} 个{2}。", Nick(savage), granted, itemName));
            return;
        }
        Plugin.Log.LogWarning("[RollOfTheScout] 不拿拿：" + Nick(savage) + " 的" + itemName + "发放失败（物品栏已满且脚下生成失败）。");
    }

    /// <summary>
    /// A single-item version of the same inventory-then-feet fallback, logging which route was
    /// taken.
    /// </summary>
    private void GrantDaihaoEgg(Character daihao, string itemName)
    {
        if (daihao == null || string.IsNullOrEmpty(itemName))
        {
            return;
        }
        if (HostApi.GiveItemToInventorySlots(daihao, itemName, out var _))
        {
            Plugin.Log.LogInfo("[RollOfTheScout] 生产：" + Nick(daihao) + " 获得 1 个" + itemName + "。");
        }
        else if (HostApi.SpawnItemAtFeet(daihao, itemName) != null)
        {
            Plugin.Log.LogInfo("[RollOfTheScout] 生产：" + Nick(daihao) + " 物品栏已满，" + itemName + " 改在脚下生成。");
        }
        else
        {
            Plugin.Log.LogWarning("[RollOfTheScout] 生产：" + Nick(daihao) + " 的" + itemName + "发放失败（物品栏已满且脚下生成失败）。");
        }
    }

    /// <summary>
    /// Resolves the prefab name to its database template and compares item ids slot by slot. An
    /// unknown name, or a character without a player or slots, returns false.
    /// </summary>
    private static bool HasItemInInventory(Character character, string prefabName)
    {
        if (character == null || character.player == null)
        {
            return false;
        }
        if (string.IsNullOrEmpty(prefabName))
        {
            return false;
        }
        if (!ItemDatabase.TryGetItem(prefabName, out var target) || target == null)
        {
            return false;
        }
        ItemSlot[] slots = character.player.itemSlots;
        if (slots == null)
        {
            return false;
        }
        for (int i = 0; i < slots.Length; i++)
        {
            ItemSlot slot = slots[i];
            if (slot != null && !slot.IsEmpty())
            {
                Item inSlot = slot.prefab;
                if (inSlot != null && inSlot.itemID == target.itemID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Converts a non-Daihao eater of a meme item into Daihao, but only while some Daihao is
    /// already in the room. It does not touch the reclass quota. The guard is stamped before
    /// `ForceAssign`, so a failed conversion still blocks retries for the dedup window. The old
    /// class is not checked and may be `None`.
    /// </summary>
    public void OnDaihaoMemeConsumed(Item item, Character character)
    {
        if (!_inRun)
        {
            return;
        }
        if (item == null || character == null)
        {
            return;
        }
        if (!ModConfig.Daihao.Enabled.Value)
        {
            return;
        }
        if (!ModConfig.Daihao.MemeEnabled.Value)
        {
            return;
        }
        if (_ledger.GetClass(character) == ClassType.Daihao)
        {
            return;
        }
        if (!_ledger.HasClassInRoom(ClassType.Daihao))
        {
            return;
        }
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        if (!IsMemeTriggerItem(item))
        {
            return;
        }
        if (_memeGuardUntil.TryGetValue(id, out var guardUntil) && Time.time < guardUntil)
        {
            return;
        }
        _memeGuardUntil[id] = Time.time + MemeDedupWindow;
        ClassType oldType = _ledger.GetClass(character);
        if (!_ledger.ForceAssign(character, ClassType.Daihao))
        {
            return;
        }
        ApplyClassChange(character, id, oldType, ClassType.Daihao);
        Plugin.Log.LogInfo("[RollOfTheScout] 模因污染：" + Nick(character) + " 食用了「" + item.gameObject.name + "」，职业 " + ClassLedger.Describe(oldType) + " → 待皓。");
        ShowToast(Nick(character) + " 模因污染：" + ClassLedger.Describe(oldType) + " → 待皓");
    }

    private bool IsMemeTriggerItem(Item item)
    {
        if (item == null)
        {
            return false;
        }
        string raw = ModConfig.Daihao.MemeItem.Value;
        // Reference comparison of strings is value equality in C#, so an unchanged config text
        // skips the reparse.
        if (raw != _memeItemRaw)
        {
            _memeItemRaw = raw;
            _memeItems.Clear();
            foreach (string entry in WeightedPicker.ParseList(raw))
            {
                _memeItems.Add(entry);
            }
        }
        if (_memeItems.Count == 0)
        {
            return false;
        }
        if (!ItemDatabase.TryGetItem(item.itemID, out var template) || template == null)
        {
            return false;
        }
        // Compared with the template name looked up by item id, as in the reclass check.
        return _memeItems.Contains(template.gameObject.name);
    }

    /// <summary>
    /// Caches one delegate instance and scans the event's invocation list for it, because adding it
    /// twice would run every consume handler twice per item. Delegate equality compares target and
    /// method, so the instance cached here is recognised.
    /// </summary>
    private void EnsureConsumeSubscription()
    {
        try
        {
            if (_onItemConsumed == null)
            {
                _onItemConsumed = HandleItemConsumed;
            }
            Action<Item, Character> current = GlobalEvents.OnItemConsumed;
            if (current != null)
            {
                Delegate[] invocationList = current.GetInvocationList();
                for (int i = 0; i < invocationList.Length; i++)
                {
                    if (invocationList[i].Equals(_onItemConsumed))
                    {
                        return;
                    }
                }
            }
            GlobalEvents.OnItemConsumed += _onItemConsumed;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError("[RollOfTheScout] 转职·订阅全局食用事件时异常：" + ex.Message);
        }
    }

    private Action<int> _onSoulFreed;

    private float _nextSoulSubCheck;

    /// <summary>
    /// Same once-only subscription pattern as `EnsureConsumeSubscription`, for the soul-freed
    /// event.
    /// </summary>
    private void EnsureSoulFreedSubscription()
    {
        try
        {
            if (_onSoulFreed == null)
            {
                _onSoulFreed = OnMilesSoulFreed;
            }
            Action<int> current = GlobalEvents.OnSoulFreed;
            if (current != null)
            {
                Delegate[] invocationList = current.GetInvocationList();
                for (int i = 0; i < invocationList.Length; i++)
                {
                    if (invocationList[i].Equals(_onSoulFreed))
                    {
                        return;
                    }
                }
            }
            GlobalEvents.OnSoulFreed += _onSoulFreed;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogError("[RollOfTheScout] 封印解放·订阅灵魂解放事件时异常：" + ex.Message);
        }
    }

    /// <summary>
    /// Fires at most once per run, and the phase argument is ignored. The done flag is set before
    /// any work, so repeated events do nothing. The first pass clears every negative status on all
    /// active characters and adds extra stamina when configured. The second pass records a zero
    /// curse for MilesSoul characters, after the clear. The log scales the fraction by 100, so 0.25
    /// prints as +25.
    /// </summary>
    private void OnMilesSoulFreed(int phase)
    {
        if (!_inRun)
        {
            return;
        }
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }
        if (!ModConfig.MilesSoul.SealReleaseEnabled.Value)
        {
            return;
        }
        if (_milesSealFreedDone)
        {
            return;
        }
        if (!_ledger.HasClassInRoom(ClassType.MilesSoul))
        {
            return;
        }
        _milesSealFreedDone = true;
        float extra = ModConfig.MilesSoul.SealReleaseExtraStamina.Value;
        foreach (Character c in HostApi.GetActiveCharacters())
        {
            if (c != null)
            {
                HostApi.ClearAllNegativeStatuses(c);
                if (extra != 0f)
                {
                    HostApi.BoostExtraStamina(c, extra);
                }
            }
        }
        foreach (Character c in HostApi.GetActiveCharacters())
        {
            if (_ledger.GetClass(c) == ClassType.MilesSoul)
            {
                RecordMilesCurse(c, 0f);
            }
        }
        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 封印解放：童军领队的灵魂已解放，清除在场所有玩家的全部负面状态并 +{0:0.#} 额外体力。", extra * 100f));
        ShowToast("封印解放：童军领队的灵魂已解放，全场净化！");
    }

    /// <summary>
    /// Deaths are counted once across all active characters; living characters are counted
    /// separately for each leader, and include that leader only when configured. Example: four
    /// players, one dead, curse 0.1, reduce 0.02, leader excluded, gives 1×0.1 − 2×0.02 = 0.06
    /// curse. The curse delta may be negative and is passed through; petrify is only applied when
    /// positive.
    /// </summary>
    public void OnAncientStatueUsed(RespawnChest chest, List<Transform> spawnSpots)
    {
        if (!_inRun)
        {
            return;
        }
        if (!_ledger.HasClassInRoom(ClassType.Leader))
        {
            return;
        }
        List<Character> all = HostApi.GetActiveCharacters();
        int deathCount = 0;
        foreach (Character c in all)
        {
            if (IsDead(c))
            {
                deathCount++;
            }
        }
        float curse = ModConfig.Leader.CursePerDeath.Value;
        float petrify = ModConfig.Leader.PetrifyPerDeath.Value;
        float reduce = ModConfig.Leader.CurseReducePerAlive.Value;
        bool includeLeader = ModConfig.Leader.CurseReduceIncludeLeader.Value;
        foreach (Character leader in all)
        {
            if (_ledger.GetClass(leader) == ClassType.Leader)
            {
                int aliveCount = 0;
                foreach (Character other in all)
                {
                    if (!IsDead(other) && (includeLeader || other != leader))
                    {
                        aliveCount++;
                    }
                }
                float deltaCurse = deathCount * curse - aliveCount * reduce;
                float deltaPetrify = deathCount * petrify;
                if (!Mathf.Approximately(deltaCurse, 0f))
                {
                    HostApi.ApplyStatus(leader, CharacterAfflictions.STATUSTYPE.Curse, deltaCurse);
                }
                if (deltaPetrify > 0f)
                {
                    HostApi.ApplyStatus(leader, CharacterAfflictions.STATUSTYPE.Petrify, deltaPetrify);
                }
                Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 圣洁：死亡 {0} 人 / 存活 {1} 人（{2}领袖） → ", deathCount, aliveCount, includeLeader ? "含" : "不含") + string.Format("{0} 诅咒{1:+0.###;-0.###;+0}、石化+{2:0.###}", Nick(leader), deltaCurse, deltaPetrify));
            }
        }
        // Extra mystical items are only handed out when the configured count is positive and
        // everyone is alive.
        int extraMystical = ModConfig.Leader.DivineExtraMystical.Value;
        if (extraMystical <= 0 || !HostApi.EveryoneAlive())
        {
            return;
        }
        // Overflow items are placed relative to the first spawn spot, else the chest, else the
        // world origin.
        Vector3 basePos;
        if (spawnSpots != null && spawnSpots.Count > 0 && spawnSpots[0] != null)
        {
            basePos = spawnSpots[0].position;
        }
        else if (chest != null)
        {
            basePos = chest.transform.position;
        }
        else
        {
            basePos = Vector3.zero;
        }
        int inInventory = 0;
        int afterFire = 0;
        foreach (Character leader in HostApi.GetActiveCharacters())
        {
            if (_ledger.GetClass(leader) != ClassType.Leader)
            {
                continue;
            }
            // Each item goes to the leader's inventory first and falls back to a fixed spawn near
            // the campfire; the totals are summed across all leaders for the final log.
            for (int i = 0; i < extraMystical; i++)
            {
                if (HostApi.GiveRandomMysticalItemToInventory(leader, out var invName))
                {
                    inInventory++;
                    Plugin.Log.LogInfo("[RollOfTheScout] 神启：" + Nick(leader) + " 的物品栏获得 " + invName);
                    continue;
                }
                Item randomPrefab = HostApi.PickRandomMysticalPrefab();
                if (randomPrefab == null || HostApi.SpawnItemFixedNearCampfire(randomPrefab.name, basePos) == null)
                {
                    Plugin.Log.LogWarning("[RollOfTheScout] 神启：无法发放额外神秘物品（物品栏已满且篝火生成失败）。");
                    continue;
                }
                afterFire++;
                Plugin.Log.LogInfo("[RollOfTheScout] 神启：" + Nick(leader) + " 物品栏已满，" + randomPrefab.name + " 已固定在篝火附近。");
            }
        }
        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 神启：全员存活，额外神秘物品 塞入物品栏 {0} 件 / 篝火固定 {1} 件。", inInventory, afterFire));
    }

    /// <summary>
    /// Only records the request; the work happens in the next master `Update`. The cooldown
    /// timestamp moves only when a notice is accepted, so rejected calls do not extend it.
    /// </summary>
    public void NotifyNewLevel()
    {
        if (!_inRun)
        {
            return;
        }
        if (Time.time - _lastNewLevelTime < NewLevelCooldown)
        {
            return;
        }
        _lastNewLevelTime = Time.time;
        _pendingNewLevel = true;
    }

    /// <summary>
    /// Per-frame driver. UI, compatibility, toast and overlay work run on every client before the
    /// room checks. Being outside a room or in the airport ends the run every frame. A disabled mod
    /// or a non-master client stops here without ending the run.
    /// </summary>
    private void Update()
    {
        ThirdPartyOverheadNameCompat.Tick(Plugin.HarmonyInstance);
        ConfigFileOrder.Tick();
        UpdateClassListInput();
        ExpireToasts();
        PushNativeOverlay();
        if (!PhotonNetwork.InRoom)
        {
            EndRun();
            return;
        }
        if (IsInAirportScene())
        {
            EndRun();
            return;
        }
        if (!ModConfig.General.Enabled.Value)
        {
            return;
        }
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }
        // Re-adds the event handlers if something removed them; the invocation-list check makes
        // repeats harmless.
        if (Time.time >= _nextConsumeSubCheck)
        {
            _nextConsumeSubCheck = Time.time + 2f;
            EnsureConsumeSubscription();
        }
        if (Time.time >= _nextSoulSubCheck)
        {
            _nextSoulSubCheck = Time.time + 2f;
            EnsureSoulFreedSubscription();
        }
        if (!GameHandler.IsInGameplayScene)
        {
            return;
        }
        // Refills a reused list instead of allocating one each frame; an empty result stops the
        // frame before any run starts.
        HostApi.FillActiveCharacters(_activeCharacters);
        List<Character> characters = _activeCharacters;
        if (characters.Count == 0)
        {
            return;
        }
        if (!_inRun)
        {
            BeginRun(characters);
        }
        // Assignments and join-soul settling come before the snapshot, so the published snapshot
        // reflects this frame's classes.
        EnsureAssignments(characters);
        UpdateJoinSoulSettle(characters);
        if (_displaySyncDirty || Time.time >= _nextDisplaySyncTime)
        {
            _displaySyncDirty = false;
            _nextDisplaySyncTime = Time.time + ClassDisplayNet.SnapshotIntervalSeconds;
            PublishClassSnapshot();
        }
        // Characters whose id is in `_joinSouls` are left out of the grant and status passes.
        // Characters without an id stay in. A filtered copy is only allocated while some join soul
        // exists.
        List<Character> activeChars = characters;
        if (_joinSouls.Count > 0)
        {
            activeChars = new List<Character>(characters.Count);
            foreach (Character c in characters)
            {
                string id = _ledger.IdOf(c);
                if (string.IsNullOrEmpty(id) || !_joinSouls.Contains(id))
                {
                    activeChars.Add(c);
                }
            }
        }
        EnsureInitialStatuses(activeChars);
        EnsureLogisticianItems(activeChars);
        EnsureAssassinItems(activeChars);
        EnsureChallengerItems(activeChars);
        EnsureMasterChefStove(activeChars);
        EnsureHamsterBackpack(activeChars);
        EnsureScoutLuggage(activeChars);
        EnsureAstronautBalloons(activeChars);
        // Clearing the per-level grant and avatar bookkeeping here, before `GrantLevelItems`, lets
        // those items be granted again in this same frame.
        if (_pendingNewLevel)
        {
            _pendingNewLevel = false;
            _levelGranted.Clear();
            _levelGrantAttempts.Clear();
            _avatarApplied.Clear();
            _avatarNextCheck.Clear();
            OnMilesSoulNewLevel(characters);
            Plugin.Log.LogInfo("[RollOfTheScout] 进入新关卡，重新发放先驱/医生背包、死灵法师骸骨之书、旗手检查点旗标，并重新套用待皓化身。");
        }
        GrantLevelItems(activeChars);
        GrantNecromancerBooks(activeChars);
        GrantStandardBearerFlags(activeChars);
        GrantSaintFasting(activeChars);
        GrantCookStoves(activeChars);
        GrantNarcissistSunscreens(activeChars);
        GrantGunnerCannons(activeChars);
        ApplyDaihaoAvatar(activeChars);
        // Polling, timers and the later ticks get the full list, so join souls still take part in
        // them.
        PollClosedLoop(characters);
        // A watch sees its own effect end before TickTimers renews the effect and replaces it.
        UpdateSprintWatches();
        TickTimers(characters);
        TickQu(characters);
        DoNightColdOffset(characters);
        UpdateStaminaDrowsyWatches();
        TickFlagBearerEffects();
        TickMageEffects(characters);
        TickMilesSoul(characters);
    }
}
