/*
 * Runs the MilesSoul class rules: curse added on each new level and guarded against outside
 * reduction, effects of the four amulet gems on first pick and on use, delayed petrify reduction,
 * Scoutmaster spawns after repeated gem use, and the rule-zero help for downed players.
 * TickMilesSoul is the per-frame entry and runs its polling and settlement steps in a fixed order.
 * OnMilesGemPicked, NotifyMilesGemUsed, SnapshotMilesPreUsePetrify and OnMilesFeedStarted are
 * called from outside as things happen. Per-character state sits in dictionaries keyed by the
 * ledger id, so a character with a null or empty IdOf is skipped by most steps. Every gem use goes
 * through OnMilesGemUsed, which drops repeats, works out the usage, applies effects, queues
 * petrify reduction and counts toward a Scoutmaster spawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace RollOfTheScout;

public sealed partial class HostClassManager
{
    // ---------------- 众魂阻挠（level change） ----------------

    private void OnMilesSoulNewLevel(List<Character> characters)
    {
        // Growth and the no-curse check are read once per call, so every MilesSoul character in
        // the list gets the same result.
        if (characters == null) return;
        float growth = ModConfig.MilesSoul.CursePerLevel.Value;
        bool noCurseLevel = MilesNoCurseLevel();
        foreach (Character character in characters)
        {
            // Other classes are skipped without a record. Every MilesSoul character reaches
            // RecordMilesCurse below, even on a no-curse level and even when growth is zero or
            // negative.
            if (_ledger.GetClass(character) != ClassType.MilesSoul) continue;
            if (noCurseLevel)
            {
                Plugin.Log.LogInfo($"[RollOfTheScout] 众魂阻挠：{Nick(character)} 已进入顶峰 / 天底，本层不再增加诅咒。");
            }
            else if (growth > 0f)
            {
                // Growth is a fraction and the log shows it times 100, so 0.05 appears as "+5".
                HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Curse, growth);
                Plugin.Log.LogInfo($"[RollOfTheScout] 众魂阻挠：{Nick(character)} 进入新关卡 诅咒+{growth * 100f:0.#}。");
            }
            RecordMilesCurse(character);
        }
    }

    /// <summary>
    /// Counts gem uses per player and spawns one Scoutmaster each time the running count reaches
    /// the configured threshold, keeping the remainder. With threshold 3, uses go 1, 2, then 3,
    /// which spawns and stores 0.
    /// </summary>
    private void CountMilesGemUse(Character character)
    {
        int threshold = ModConfig.MilesSoul.GemUsesPerScoutmaster.Value;
        // A threshold of zero or less turns spawning off and also stops counting, so the stored
        // counts stay as they were.
        if (threshold <= 0) return;
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id)) return;

        // A missing entry leaves count at 0, so the first use stores 1.
        _milesGemUseCount.TryGetValue(id, out int count);
        count++;
        if (count >= threshold)
        {
            // Only one threshold is taken per call. If the threshold is lowered from 5 to 2 while
            // 4 is stored, the next use makes 5, spawns once and stores 3, and the use after that
            // spawns again.
            count -= threshold;
            SpawnMilesScoutmaster(character);
        }
        _milesGemUseCount[id] = count;
    }

    private void SpawnMilesScoutmaster(Character character)
    {
        if (character == null || character.photonView == null) return;

        // Both settings are clamped to at least 1, so a config value of 0 still spawns 1 metre
        // away and chases for 1 second.
        float distance = Mathf.Max(1f, ModConfig.MilesSoul.ScoutmasterSpawnDistance.Value);
        float chaseTime = Mathf.Max(1f, ModConfig.MilesSoul.ScoutmasterChaseTime.Value);
        Vector2 horizontal = UnityEngine.Random.insideUnitCircle;
        // insideUnitCircle can return a vector at or near zero, which has no usable direction when
        // normalized, so it falls back to Vector2.right.
        if (horizontal.sqrMagnitude < StatusPresenceEpsilon) horizontal = Vector2.right;
        horizontal = horizontal.normalized * distance;
        // The random 2D offset maps to X and Z, so the spawn point is at the character's centre
        // height, exactly distance metres away on the horizontal plane.
        Vector3 spawnPosition = character.Center + new Vector3(horizontal.x, 0f, horizontal.y);

        GameObject spawned;
        try
        {
            // The object is created as a room object through Photon. A thrown exception is logged
            // and ends the spawn, so a failed spawn still counts as a reached threshold in
            // CountMilesGemUse.
            spawned = PhotonNetwork.InstantiateRoomObject(
                ItemNames.Scoutmaster, spawnPosition, Quaternion.identity, 0, null);
        }
        catch (Exception e)
        {
            Plugin.Log.LogWarning($"[RollOfTheScout] 众魂阻挠：童军领队生成失败：{e.Message}");
            return;
        }
        if (spawned == null) return;

        StartCoroutine(InitMilesScoutmaster(spawned, character, spawnPosition, chaseTime));
        Plugin.Log.LogInfo($"[RollOfTheScout] 众魂阻挠：{Nick(character)} 使用童军宝石达阈值，在 {distance:0.#} 米外生成童军领队（追击 {chaseTime:0.#}s）。");
    }

    /// <summary>
    /// Waits for the spawned object to have a PhotonView, then warps it to the spawn point and sets
    /// the target player and chase time with RPCs sent to all clients.
    /// </summary>
    private IEnumerator InitMilesScoutmaster(GameObject go, Character target, Vector3 pos, float chase)
    {
        PhotonView view = go.GetComponent<PhotonView>();
        // Polls at most 12 times, 0.25 s apart, so it gives up about 3 seconds after spawn. It
        // also stops if the object is destroyed during the wait.
        for (int i = 0; i < 12 && view == null; i++)
        {
            yield return new WaitForSeconds(0.25f);
            if (go == null) yield break;
            view = go.GetComponent<PhotonView>();
        }
        if (view == null || target == null || target.photonView == null) yield break;

        view.RPC("WarpPlayerRPC", RpcTarget.All, pos, false);
        // The target RPC is sent only for a positive ViewID. The warp above has already been sent
        // either way.
        if (target.photonView.ViewID > 0)
            view.RPC("RPCA_SetCurrentTarget", RpcTarget.All, target.photonView.ViewID, chase);
    }

    // ---------------- 封印之力・首拾 ----------------

    public void OnMilesGemPicked(Character character, string gemName)
    {
        // First-pick tracking in _milesGemPicked is keyed by gem name only, so each gem gives its
        // first-pick effect once for the whole set, whichever MilesSoul character picks it up
        // first.
        if (!_inRun) return;
        if (character == null || string.IsNullOrEmpty(gemName)) return;
        if (_ledger.GetClass(character) != ClassType.MilesSoul) return;
        if (!MilesGemItems.Contains(gemName)) return;
        // HashSet.Add returns false for a gem already recorded, so later pickups of the same gem
        // do nothing here.
        if (!_milesGemPicked.Add(gemName)) return;

        float firstCurse = GemFirstPickCurse(gemName);
        if (firstCurse > 0f) ReduceMilesCurse(character, firstCurse, $"封印之力·{gemName}首拾");
        else Plugin.Log.LogInfo($"[RollOfTheScout] 封印之力：{Nick(character)} 首次拾取 {gemName}（首拾诅咒为 0）。");

        // This check runs only on the pickup that newly adds a gem, so the four-gem reward fires
        // once, on the pickup that completes the set.
        if (_milesGemPicked.Contains(ItemNames.AmuletHealing)
            && _milesGemPicked.Contains(ItemNames.AmuletSuperJump)
            && _milesGemPicked.Contains(ItemNames.AmuletClone)
            && _milesGemPicked.Contains(ItemNames.AmuletInfiniteStamina))
        {
            // A power curse of zero or less skips the curse reduction, but the status clearing,
            // milk and sprint below still apply.
            float powerCurse = ModConfig.MilesSoul.PowerCurse.Value;
            if (powerCurse > 0f)
                ReduceMilesCurse(character, powerCurse, "童军的力量");
            HostApi.ClearNegativeStatuses(character, true, false);
            FeedTransientItem(character, ItemNames.FortifiedMilk, "童军的力量");
            GrantSprint(character, "童军的力量", true, -1f);
            Plugin.Log.LogInfo($"[RollOfTheScout] 童军的力量：{Nick(character)} 已集齐四种童军宝石，清除非诅咒的全部负面状态（含石化），并获得无敌 + 加速。");
        }
    }

    /// <summary>
    /// Maps each of the four amulet names to its own first-pick curse setting. Any other name gives
    /// 0, which OnMilesGemPicked only logs.
    /// </summary>
    private static float GemFirstPickCurse(string gemName)
    {
        switch (gemName)
        {
            case ItemNames.AmuletHealing: return ModConfig.MilesSoul.HealingFirstCurse.Value;
            case ItemNames.AmuletSuperJump: return ModConfig.MilesSoul.SuperJumpFirstCurse.Value;
            case ItemNames.AmuletClone: return ModConfig.MilesSoul.CloneFirstCurse.Value;
            case ItemNames.AmuletInfiniteStamina: return ModConfig.MilesSoul.AmbitionFirstCurse.Value;
            default: return 0f;
        }
    }

    // ---------------- 四代宝石结算 ----------------

    private void OnMilesGemConsumed(Item item, Character character)
    {
        // Called when an item is eaten or used up. The usage is fixed to SelfUse, so
        // ResolveMilesGemUsage returns it at once and no feed intent is used up.
        if (_ledger.GetClass(character) != ClassType.MilesSoul) return;
        // The gem key is the prefab's GameObject name looked up by itemID, the same key that
        // MilesGemItems and the ItemNames checks compare against.
        if (!ItemDatabase.TryGetItem(item.itemID, out Item prefab) || prefab == null) return;
        OnMilesGemUsed(character, prefab.gameObject.name, usage: MilesGemUsage.SelfUse);
    }

    /// <summary>
    /// Entry for callers that know the held item. With the default Unknown usage, OnMilesGemUsed
    /// later works out feed or self-use from a recorded feed intent.
    /// </summary>
    public void NotifyMilesGemUsed(Item item, Character holder, MilesGemUsage usage = MilesGemUsage.Unknown)
    {
        if (!_inRun) return;
        if (item == null || holder == null) return;
        if (_ledger.GetClass(holder) != ClassType.MilesSoul) return;
        if (!ItemDatabase.TryGetItem(item.itemID, out Item prefab) || prefab == null) return;
        OnMilesGemUsed(holder, prefab.gameObject.name, usage: usage);
    }

    /// <summary>
    /// Applies one gem use: filters, drops repeats within the dedup window, finds the petrify
    /// before use, works out the usage, applies the gem's effects, then counts the use toward a
    /// Scoutmaster spawn.
    /// </summary>
    public void OnMilesGemUsed(Character character, string gemName, bool cloneSuccess = false, int preUsePetrify = -1, MilesGemUsage usage = MilesGemUsage.Unknown)
    {
        if (!_inRun) return;
        if (character == null || string.IsNullOrEmpty(gemName)) return;
        if (_ledger.GetClass(character) != ClassType.MilesSoul) return;
        if (!MilesGemItems.Contains(gemName)) return;
        // A clone gem counts only when cloneSuccess is passed as true. The other entry points
        // leave it at its default false, so a clone gem reaching here from them is ignored.
        if (gemName == ItemNames.AmuletClone && !cloneSuccess) return;

        string id = _ledger.IdOf(character);
        string guardKey = id + "|" + gemName;
        // The guard is per player and per gem. A second report of the same gem before
        // MilesUseDedupWindow has passed is dropped, so two detection paths firing for one use
        // apply it once. Without an id, no guard is kept.
        if (!string.IsNullOrEmpty(id))
        {
            if (_milesUseGuardUntil.TryGetValue(guardKey, out float guardUntil) && Time.time < guardUntil)
                return;
            _milesUseGuardUntil[guardKey] = Time.time + MilesUseDedupWindow;
        }

        // A caller that already knows the petrify before use, such as the remote poll passing its
        // previous sample, skips taking the snapshot. Otherwise the snapshot is taken and removed,
        // and -1 means none.
        if (preUsePetrify < 0)
            preUsePetrify = TakeMilesPreUsePetrify(character);

        usage = ResolveMilesGemUsage(character, gemName, usage);

        if (gemName == ItemNames.AmuletHealing)
        {
            float petrify = ModConfig.MilesSoul.HealingPetrify.Value;
            float hunger = ModConfig.MilesSoul.HealingHunger.Value;
            // Feeding a player who is not downed gives no class effect. The hunger and petrify
            // settings are read but not used on this path.
            if (usage == MilesGemUsage.FeedNormal)
            {
                Plugin.Log.LogInfo($"[RollOfTheScout] 童军的毅力：{Nick(character)} 喂给未昏迷的队友，无职业效果（原版石化照常）。");
            }
            else if (usage == MilesGemUsage.FeedDowned && ModConfig.MilesSoul.RuleZeroHealAssist.Value)
            {
                // With no snapshot, the current petrify is used, which may already include this
                // use's increase.
                int basePetrify = preUsePetrify >= 0 ? preUsePetrify : HostApi.GetPetrify(character);
                // A class reduction of 0 makes the target equal the baseline. For example, a
                // baseline of 30 means any petrify above 30 is set back to 30 during the window.
                RegisterMilesZeroPetrifyCancel(character, 0f, basePetrify);
                float stamina = ModConfig.MilesSoul.RuleZeroHealAssistExtraStamina.Value;
                if (stamina != 0f) HostApi.BoostExtraStamina(character, stamina);
                Plugin.Log.LogInfo($"[RollOfTheScout] 童军的毅力：{Nick(character)} 喂给昏迷队友 → 零号守则：石化抵消至 {Mathf.Clamp(basePetrify, 0, 100)}"
                    + $"（等量清除本次追加、不计入众魂阻挠；使用前基准 {basePetrify}）、额外体力+{stamina * 100f:0.#}。");
            }
            else
            {
                // Hunger is only reduced when the setting is positive. The petrify reduction is
                // queued, not applied now, and ReduceMilesPetrifyDelayed ignores zero or negative
                // amounts.
                if (hunger > 0f)
                    HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Hunger, -hunger);
                ReduceMilesPetrifyDelayed(character, petrify);
                Plugin.Log.LogInfo($"[RollOfTheScout] 童军的毅力：{Nick(character)} 自用，饥饿-{hunger * 100f:0.#}、石化-{petrify * 100f:0.#}");
            }
        }
        else if (gemName == ItemNames.AmuletSuperJump)
        {
            // The super jump, clone and ambition branches follow one pattern, each with its own
            // settings: reduce hunger if positive, queue the petrify reduction, and add extra
            // stamina if nonzero. A negative stamina setting reduces stamina.
            float petrify = ModConfig.MilesSoul.SuperJumpPetrify.Value;
            float hunger = ModConfig.MilesSoul.SuperJumpHunger.Value;
            float stamina = ModConfig.MilesSoul.SuperJumpExtraStamina.Value;
            if (hunger > 0f) HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Hunger, -hunger);
            ReduceMilesPetrifyDelayed(character, petrify);
            if (stamina != 0f) HostApi.BoostExtraStamina(character, stamina);
            Plugin.Log.LogInfo($"[RollOfTheScout] 童军的进取：{Nick(character)} 使用，饥饿-{hunger * 100f:0.#}、石化-{petrify * 100f:0.#}、额外体力+{stamina * 100f:0.#}");
        }
        else if (gemName == ItemNames.AmuletClone)
        {
            float petrify = ModConfig.MilesSoul.ClonePetrify.Value;
            float hunger = ModConfig.MilesSoul.CloneHunger.Value;
            float stamina = ModConfig.MilesSoul.CloneExtraStamina.Value;
            if (hunger > 0f) HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Hunger, -hunger);
            ReduceMilesPetrifyDelayed(character, petrify);
            if (stamina != 0f) HostApi.BoostExtraStamina(character, stamina);
            Plugin.Log.LogInfo($"[RollOfTheScout] 童军的盛情：{Nick(character)} 成功复制物品，饥饿-{hunger * 100f:0.#}、石化-{petrify * 100f:0.#}、额外体力+{stamina * 100f:0.#}");
        }
        else if (gemName == ItemNames.AmuletInfiniteStamina)
        {
            float petrify = ModConfig.MilesSoul.AmbitionPetrify.Value;
            float hunger = ModConfig.MilesSoul.AmbitionHunger.Value;
            float stamina = ModConfig.MilesSoul.AmbitionExtraStamina.Value;
            if (hunger > 0f) HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Hunger, -hunger);
            ReduceMilesPetrifyDelayed(character, petrify);
            if (stamina != 0f) HostApi.BoostExtraStamina(character, stamina);
            Plugin.Log.LogInfo($"[RollOfTheScout] 童军的野心：{Nick(character)} 使用，饥饿-{hunger * 100f:0.#}、石化-{petrify * 100f:0.#}、额外体力+{stamina * 100f:0.#}");
        }

        // Every use counts toward the Scoutmaster threshold except a healing gem fed to a downed
        // player while rule zero is on. Feeding a healing gem to a player who is not downed still
        // counts.
        if (!(gemName == ItemNames.AmuletHealing
            && usage == MilesGemUsage.FeedDowned && ModConfig.MilesSoul.RuleZeroHealAssist.Value))
            CountMilesGemUse(character);
    }

    /// <summary>
    /// Queues petrify reduction as whole ticks. The fraction times 100 is rounded, so 0.15 gives
    /// 15. Uses in a row add up, and each one pushes FireAt back to a full MilesPetrifyReduceDelay
    /// from now.
    /// </summary>
    private void ReduceMilesPetrifyDelayed(Character character, float amountFraction)
    {
        int tick = Mathf.RoundToInt(Mathf.Max(0f, amountFraction) * 100f);
        if (tick <= 0 || character == null) return;
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id)) return;
        if (!_milesPetrifyReduce.TryGetValue(id, out MilesPetrifyReduce pr))
        {
            pr = new MilesPetrifyReduce();
            _milesPetrifyReduce[id] = pr;
        }
        pr.Amount += tick;
        pr.FireAt = Time.time + MilesPetrifyReduceDelay;
    }

    /// <summary>
    /// Settles queued petrify reductions once their delay has passed, subtracting the total from
    /// the live petrify read at that moment, then drops the entry.
    /// </summary>
    private void TickMilesPetrifyReduce(List<Character> characters)
    {
        if (_milesPetrifyReduce.Count == 0) return;
        List<string> finished = null;
        foreach (Character character in characters)
        {
            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id) || !_milesPetrifyReduce.TryGetValue(id, out MilesPetrifyReduce pr)) continue;
            // For a character that is truly dead, the queued reduction is dropped without being
            // applied.
            if (IsTrueDead(character))
            {
                (finished ?? (finished = new List<string>())).Add(id);
                continue;
            }
            if (Time.time < pr.FireAt) continue;

            int runtimePetrify = HostApi.GetPetrify(character);
            // The result is clamped to 0 to 100. For example, live 40 minus queued 15 sets 25, and
            // live 40 minus queued 50 sets 0.
            int target = Mathf.Clamp(runtimePetrify - pr.Amount, 0, 100);
            HostApi.SetPetrify(character, target);
            if (target != runtimePetrify)
                Plugin.Log.LogInfo($"[RollOfTheScout] 封印之力：{Nick(character)} 宝石减石化结算，石化 {runtimePetrify} → {target}。");
            (finished ?? (finished = new List<string>())).Add(id);
        }
        // Removal waits until after the loop, because removing keys during the foreach would
        // change the dictionary while it is being read.
        if (finished != null)
            foreach (string id in finished) _milesPetrifyReduce.Remove(id);
    }

    /// <summary>
    /// Sets a petrify ceiling of baseline minus the reduction in ticks, clamped to 0 to 100, active
    /// for 3 seconds. A new call replaces any earlier target and resets the send throttle so the
    /// ceiling can be applied on the next tick.
    /// </summary>
    private void RegisterMilesZeroPetrifyCancel(Character character, float classPetrifyReduction, int baselinePetrify)
    {
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id)) return;
        int tick = Mathf.RoundToInt(Mathf.Max(0f, classPetrifyReduction) * 100f);
        _milesZeroPetrifyTarget[id] = Mathf.Clamp(baselinePetrify - tick, 0, 100);
        _milesZeroPetrifyUntil[id] = Time.time + 3f;
        _milesZeroPetrifyNextSend.Remove(id);
    }

    /// <summary>
    /// Records the petrify and the time as a snapshot before a gem use. A snapshot less than 0.5 s
    /// old is kept, so repeat calls close together do not overwrite the first, lower reading with a
    /// value taken after petrify has risen.
    /// </summary>
    public void SnapshotMilesPreUsePetrify(Character character)
    {
        if (!_inRun || character == null) return;
        if (_ledger.GetClass(character) != ClassType.MilesSoul) return;
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id)) return;
        if (_milesPreUsePetrify.TryGetValue(id, out KeyValuePair<int, float> existing)
            && Time.time - existing.Value < 0.5f)
            return;
        _milesPreUsePetrify[id] = new KeyValuePair<int, float>(HostApi.GetPetrify(character), Time.time);
    }

    /// <summary>
    /// Reads and removes the snapshot in one step, so each snapshot serves at most one use. A
    /// snapshot older than MilesPreUsePetrifyLifetime is dropped and -1 is returned.
    /// </summary>
    private int TakeMilesPreUsePetrify(Character character)
    {
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id)) return -1;
        if (!_milesPreUsePetrify.TryGetValue(id, out KeyValuePair<int, float> snapshot)) return -1;
        _milesPreUsePetrify.Remove(id);
        if (Time.time - snapshot.Value > MilesPreUsePetrifyLifetime) return -1;
        return snapshot.Key;
    }

    /// <summary>
    /// Records that a MilesSoul giver began feeding a gem, and whether the receiver was downed at
    /// the start. The intent lasts for the use time plus 1.5 s, so with a 2 s use it stays valid
    /// for 3.5 s.
    /// </summary>
    public void OnMilesFeedStarted(Character giver, Character receiver, string gemName, float totalUsingTime)
    {
        if (!_inRun || giver == null || receiver == null) return;
        if (_ledger.GetClass(giver) != ClassType.MilesSoul) return;
        if (!MilesGemItems.Contains(gemName)) return;
        string id = _ledger.IdOf(giver);
        if (string.IsNullOrEmpty(id)) return;
        if (!_milesFeedIntent.TryGetValue(id, out MilesFeedIntent intent))
        {
            intent = new MilesFeedIntent();
            _milesFeedIntent[id] = intent;
        }
        // The downed state is taken when feeding starts, not when the gem is used.
        intent.Downed = IsDowned(receiver);
        intent.Gem = gemName;
        intent.Until = Time.time + Mathf.Max(0f, totalUsingTime) + 1.5f;
    }

    /// <summary>
    /// An explicit usage wins. Otherwise a valid intent for the same gem is used up and gives
    /// FeedDowned or FeedNormal, and anything else is SelfUse.
    /// </summary>
    private MilesGemUsage ResolveMilesGemUsage(Character character, string gemName, MilesGemUsage usage)
    {
        if (usage != MilesGemUsage.Unknown) return usage;
        string id = _ledger.IdOf(character);
        if (!string.IsNullOrEmpty(id) && _milesFeedIntent.TryGetValue(id, out MilesFeedIntent intent))
        {
            if (Time.time <= intent.Until && intent.Gem == gemName)
            {
                _milesFeedIntent.Remove(id);
                return intent.Downed ? MilesGemUsage.FeedDowned : MilesGemUsage.FeedNormal;
            }
            // An expired intent is removed. A valid intent for a different gem is kept, and this
            // use still counts as SelfUse.
            if (Time.time > intent.Until) _milesFeedIntent.Remove(id);
        }
        return MilesGemUsage.SelfUse;
    }

    /// <summary>
    /// Rule zero turns on once any MilesSoul character has picked up the healing amulet this run.
    /// </summary>
    private bool MilesRuleZeroUnlocked() => _milesGemPicked.Contains(ItemNames.AmuletHealing);

    private void TickMilesSoul(List<Character> characters)
    {
        // Nothing runs and no timers advance while the room has no MilesSoul player.
        if (!_ledger.HasClassInRoom(ClassType.MilesSoul)) return;

        PollMilesCurse(characters);
        PollMilesRemoteGemUse(characters);
        PollMilesRuleZero(characters);
        TickMilesZeroPetrify(characters);
        TickMilesPetrifyReduce(characters);
        TickMilesNearbyStamina(characters);
    }

    /// <summary>
    /// Every RuleZeroNearbyInterval seconds, gives each living MilesSoul player extra stamina of
    /// the bonus times the number of other living players within the radius. For example, 3 nearby
    /// at 0.02 gives +0.06.
    /// </summary>
    private void TickMilesNearbyStamina(List<Character> characters)
    {
        float interval = ModConfig.MilesSoul.RuleZeroNearbyInterval.Value;
        // An interval of zero or less disables this and resets the timer.
        if (interval <= 0f) { _milesNearbyTimer = 0f; return; }
        // If the interval is lowered below the time already counted, the timer is capped so the
        // bonus fires on this frame rather than being skipped.
        if (_milesNearbyTimer > interval) _milesNearbyTimer = interval;
        _milesNearbyTimer += Time.deltaTime;
        if (_milesNearbyTimer < interval) return;
        _milesNearbyTimer = 0f;

        float bonus = ModConfig.MilesSoul.RuleZeroNearbyStamina.Value;
        if (bonus == 0f) return;
        float radius = Mathf.Max(0f, ModConfig.MilesSoul.RuleZeroNearbyRadius.Value);

        foreach (Character milesChar in characters)
        {
            if (_ledger.GetClass(milesChar) != ClassType.MilesSoul) continue;
            if (IsDead(milesChar)) continue;
            int count = 0;
            foreach (Character nearby in HostApi.GetCharactersInRadius(milesChar.Center, radius))
            {
                if (nearby == null || nearby == milesChar) continue;
                if (IsDead(nearby)) continue;
                count++;
            }
            if (count <= 0) continue;
            HostApi.BoostExtraStamina(milesChar, bonus * count);
            Plugin.Log.LogInfo($"[RollOfTheScout] 零号守则：{Nick(milesChar)} 半径 {radius:0.#} 米内有 {count} 名玩家，额外体力+{bonus * count * 100f:0.#}");
        }
    }

    /// <summary>
    /// For MilesSoul players whose view is not locally owned, compares petrify samples taken an
    /// interval apart. A rise of at least the threshold while holding a gem is treated as a use of
    /// that gem.
    /// </summary>
    private void PollMilesRemoteGemUse(List<Character> characters)
    {
        float threshold = ModConfig.MilesSoul.RemoteGemPetrifyThreshold.Value;
        // A threshold of zero or less disables detection and clears the samples, so the first
        // sample after turning it back on only sets the baseline.
        if (threshold <= 0f) { _milesPetrifySnapshot.Clear(); return; }
        float interval = Mathf.Max(0.2f, ModConfig.MilesSoul.RemoteGemCheckInterval.Value);
        _milesPetrifyTimer += Time.deltaTime;
        if (_milesPetrifyTimer < interval) return;
        _milesPetrifyTimer = 0f;
        float cooldown = Mathf.Max(0f, ModConfig.MilesSoul.RemoteGemUseCooldown.Value);

        foreach (Character milesChar in characters)
        {
            if (_ledger.GetClass(milesChar) != ClassType.MilesSoul) continue;
            PhotonView view = milesChar.photonView;
            if (view == null || view.IsMine || milesChar.data == null) continue;
            string id = _ledger.IdOf(milesChar);
            if (string.IsNullOrEmpty(id)) continue;
            int petrify = HostApi.GetPetrify(milesChar);
            // The first sample for a player only sets the baseline and is never treated as a use.
            if (!_milesPetrifySnapshot.TryGetValue(id, out int previous))
            {
                _milesPetrifySnapshot[id] = petrify;
                continue;
            }
            _milesPetrifySnapshot[id] = petrify;
            int delta = petrify - previous;
            // delta is in whole petrify ticks, compared with the threshold setting.
            if (delta < threshold) continue;
            string gemName = FindHeldGemName(milesChar);
            if (gemName == null) continue;
            string cooldownKey = id + "|" + gemName;
            // The cooldown is per player and per gem. It is set only when a use is detected, and a
            // cooldown of 0 disables it.
            if (cooldown > 0f
                && _milesRemoteUseCooldownUntil.TryGetValue(cooldownKey, out float cooldownEnds)
                && Time.time < cooldownEnds)
                continue;
            if (cooldown > 0f) _milesRemoteUseCooldownUntil[cooldownKey] = Time.time + cooldown;
            Plugin.Log.LogInfo($"[RollOfTheScout] 封印之力：{Nick(milesChar)} 手执 {gemName} 且石化 +{delta}（≥{threshold:0.#}），判定为使用该宝石。");
            // The earlier sample is passed as the petrify before use, so a queued snapshot is not
            // taken. OnMilesGemUsed's own dedup window still applies.
            OnMilesGemUsed(milesChar, gemName, preUsePetrify: previous);
        }
    }

    /// <summary>
    /// Returns the prefab name of the held item only if it is one of the Miles gems, and null in
    /// every other case, including a missing data object or an unknown itemID.
    /// </summary>
    private static string FindHeldGemName(Character character)
    {
        if (character == null || character.data == null) return null;
        Item held = character.data.currentItem;
        if (held == null) return null;
        if (!ItemDatabase.TryGetItem(held.itemID, out Item prefab) || prefab == null) return null;
        string name = prefab.gameObject.name;
        if (!MilesGemItems.Contains(name)) return null;
        return name;
    }

    /// <summary>
    /// Every CurseCheckInterval seconds, with a minimum of 0.2, undoes any drop in a MilesSoul
    /// player's curse below the recorded value. Rises are taken on as the new record.
    /// </summary>
    private void PollMilesCurse(List<Character> characters)
    {
        float interval = Mathf.Max(0.2f, ModConfig.MilesSoul.CurseCheckInterval.Value);
        _milesCurseTimer += Time.deltaTime;
        if (_milesCurseTimer < interval) return;
        _milesCurseTimer = 0f;
        // The timer keeps running while protection is off, so checks resume on the normal schedule
        // when it is turned back on.
        if (!ModConfig.MilesSoul.CurseProtectEnabled.Value) return;

        foreach (Character milesChar in characters)
        {
            if (_ledger.GetClass(milesChar) != ClassType.MilesSoul) continue;
            string id = _ledger.IdOf(milesChar);
            if (string.IsNullOrEmpty(id)) continue;

            float curse = HostApi.GetStatus(milesChar, CharacterAfflictions.STATUSTYPE.Curse);
            // The first reading for a player only sets the record.
            if (!_milesCurseRecord.TryGetValue(id, out float recorded)) { _milesCurseRecord[id] = curse; continue; }
            // During an allow window, any change is accepted as the new record.
            if (_milesCurseAllowUntil.TryGetValue(id, out float until) && Time.time < until)
            {
                _milesCurseRecord[id] = curse;
                continue;
            }
            // A band of 0.0125 is ignored and leaves the record as it is. With a record of 0.30, a
            // reading of 0.31 changes nothing, 0.32 becomes the new record, and 0.28 is set back
            // to 0.30.
            if (curse > recorded + 0.0125f) { _milesCurseRecord[id] = curse; continue; }
            if (curse < recorded - 0.0125f)
            {
                HostApi.SetStatusAbsolute(milesChar, CharacterAfflictions.STATUSTYPE.Curse, recorded);
                Plugin.Log.LogInfo($"[RollOfTheScout] 受诅残魂：{Nick(milesChar)} 诅咒被外部降低（{curse * 100f:0.#} → 目标 {recorded * 100f:0.#}），已强制恢复。");
            }
        }
    }

    // ---------------- 零号守则 ----------------

    private void PollMilesRuleZero(List<Character> characters)
    {
        // Down-state tracking runs only once rule zero is unlocked, so the first unlocked tick
        // only seeds _milesWasDowned and reports no new downs.
        if (!MilesRuleZeroUnlocked()) return;
        List<Character> justDowned = null;
        foreach (Character character in characters)
        {
            PhotonView view = character.photonView;
            if (view == null || view.Owner == null) continue;
            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id)) continue;

            bool down = IsDowned(character);
            if (_milesWasDowned.TryGetValue(id, out bool wasDown))
            {
                // Only a change from not downed to downed since the last tick counts. A player
                // seen for the first time is only recorded.
                if (!wasDown && down)
                    (justDowned ?? (justDowned = new List<Character>())).Add(character);
            }
            _milesWasDowned[id] = down;
        }

        if (justDowned == null) return;

        float cooldown = Mathf.Max(0f, ModConfig.MilesSoul.RuleZeroTeleportCooldown.Value);
        // Each living MilesSoul player off cooldown gets the invincibility item and is warped to
        // the downed player's centre. The cooldown is per MilesSoul player, so when two players go
        // down in the same tick, a cooldown of more than zero means only the first one gets a
        // responder.
        foreach (Character downed in justDowned)
        {
            foreach (Character milesChar in characters)
            {
                if (_ledger.GetClass(milesChar) != ClassType.MilesSoul || IsDead(milesChar)) continue;
                string id = _ledger.IdOf(milesChar);
                if (string.IsNullOrEmpty(id)) continue;
                if (cooldown > 0f
                    && _milesRuleZeroCooldownUntil.TryGetValue(id, out float cooldownEnds)
                    && Time.time < cooldownEnds)
                    continue;
                if (cooldown > 0f) _milesRuleZeroCooldownUntil[id] = Time.time + cooldown;
                // An empty item setting skips the item but still warps.
                string invincibleItem = ModConfig.MilesSoul.RuleZeroInvincibleItem.Value;
                if (!string.IsNullOrEmpty(invincibleItem))
                    FeedTransientItem(milesChar, invincibleItem, "零号守则");
                milesChar.photonView.RPC("WarpPlayerRPC", RpcTarget.All, downed.Center, false);
                Plugin.Log.LogInfo($"[RollOfTheScout] 零号守则：{Nick(downed)} 昏迷，{Nick(milesChar)} 获得无敌并传送至其身边。");
            }
        }
    }

    // ---------------- 零号守则·毅力助人 ----------------

    private void TickMilesZeroPetrify(List<Character> characters)
    {
        // While a ceiling window is active, any petrify above the target is set back to it, at
        // most once every MilesZeroPetrifySendInterval. The entry is removed after its 3 s window,
        // even if petrify never went above the target.
        if (_milesZeroPetrifyTarget.Count == 0) return;
        List<string> finished = null;
        foreach (Character character in characters)
        {
            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id) || !_milesZeroPetrifyTarget.TryGetValue(id, out int target)) continue;
            // A missing end time reads as 0, which ends the entry on this tick.
            float until = _milesZeroPetrifyUntil.TryGetValue(id, out float t) ? t : 0f;
            int current = HostApi.GetPetrify(character);
            if (current > target)
            {
                float nextSend = _milesZeroPetrifyNextSend.TryGetValue(id, out float ns) ? ns : 0f;
                if (Time.time >= nextSend)
                {
                    _milesZeroPetrifyNextSend[id] = Time.time + MilesZeroPetrifySendInterval;
                    HostApi.SetPetrify(character, target);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 零号守则：{Nick(character)} 毅力助人，石化 {current} → 抵消为 {target}。");
                }
            }
            if (Time.time >= until)
                (finished ?? (finished = new List<string>())).Add(id);
        }
        if (finished != null)
        {
            foreach (string id in finished)
            {
                _milesZeroPetrifyTarget.Remove(id);
                _milesZeroPetrifyUntil.Remove(id);
                _milesZeroPetrifyNextSend.Remove(id);
            }
        }
    }

    /// <summary>
    /// Handles emotes: logs every emote, and for dance emotes spreads the dance to nearby players
    /// when the dancer is a Dancer and no forced dance is under way, then applies ApplyDanceYouth
    /// to any dancer.
    /// </summary>
    public void OnEmotePlayed(Character dancer, string emoteName)
    {
        if (dancer == null || string.IsNullOrEmpty(emoteName)) return;
        if (!_inRun) return;
        if (!ModConfig.General.Enabled.Value) return;

        bool isDance = IsDanceEmote(emoteName);
        LogObservedEmote(dancer, emoteName, isDance);
        if (!isDance) return;

        if (!_forcingDance && _ledger.GetClass(dancer) == ClassType.Dancer)
            ForceNearbyPlayersToDance(dancer);
        ApplyDanceYouth(dancer);
    }
}
