/*
 * Runs the host's class perks for each level, for cooking and eating, for the kick and for flag
 * planting during a run. Level grant methods run over the character list. Each skips characters
 * whose ledger id is already in _levelGranted or has used up MaxGrantAttempts in
 * _levelGrantAttempts, and adds the id once its grant fully succeeds. Each character has one
 * class, so these methods never compete for the same id. Cooking and eating hooks read the item's
 * cooked counter and dispatch on the holder's class. Flag planting cleanses at once and queues a
 * blessing in _flagPending, which TickFlagBearerEffects applies once its time comes.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Zorro.Core;
using static CharacterAfflictions;

namespace RollOfTheScout;

public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
{
    /// <summary>
    /// Per-frame correction for a pending start-of-run curse. It reapplies the target value at most
    /// once per InitialCurseRecheckDelay until the host sees it, the retry cap is reached or the
    /// deadline passes, and every one of these outcomes removes the entry.
    /// </summary>
    private void TickInitialCurseGrant(Character character, string id)
    {
        if (!_initialCurse.TryGetValue(id, out InitialCurseGrant grant))
        {
            return;
        }

        // A despawned character can never reach the target, so its entry is dropped instead of
        // being kept in _initialCurse.
        if (character == null || character.data == null)
        {
            _initialCurse.Remove(id);
            return;
        }
        // This is the value as the host sees it; a client's own change reaches it only if it is
        // synced back.
        float now = HostApi.GetStatus(character, STATUSTYPE.Curse);
        // Success is checked before the retry and deadline limits, so reaching the target on the
        // last attempt counts as success. With a target of 0.30, a host-visible 0.2875 or more is
        // accepted.
        if (now >= grant.Target - 0.0125f)
        {
            _initialCurse.Remove(id);
            return;
        }
        // Either limit ends the correction. The warning notes that a mismatch is normal when the
        // client has not synced the change back.
        if (grant.Retries >= InitialCurseMaxRetries || Time.time >= grant.Deadline)
        {
            Plugin.Log.LogWarning($"[RollOfTheScout] 开局诅咒校正结束：{Nick(character)} 主机可见 {now * 100f:0.#} / 目标 {grant.Target * 100f:0.#}" + "（客机未把该变化同步回主机时属正常现象）。");
            _initialCurse.Remove(id);
            return;
        }
        // Throttles reapplication. Between checks the method returns without touching the entry.
        if (Time.time < grant.NextCheck)
        {
            return;
        }

        // Sets the value absolutely rather than adding to it, so repeated attempts cannot stack
        // curse on top of any partial sync.
        HostApi.SetStatusAbsolute(character, STATUSTYPE.Curse, grant.Target);
        grant.Retries++;
        grant.NextCheck = Time.time + InitialCurseRecheckDelay;
        Plugin.Log.LogInfo(
            $"[RollOfTheScout] 开局诅咒补发（第 {grant.Retries} 次）：{Nick(character)} 校正为 {grant.Target * 100f:0.#}");
    }

    /// <summary>
    /// Converts the fraction to a whole-number petrify and starts tracking it for later restore
    /// checks.
    /// </summary>
    private void GrantInitialPetrify(Character character, float petrifyFraction)
    {
        if (character == null || petrifyFraction <= 0f)
        {
            return;
        }

        // Rounds to whole percent and clamps it. For example, 0.374 becomes 37, 1.5 becomes 150
        // and is clamped to 100, and 0.004 becomes 0 and is rejected below.
        int target = Mathf.Clamp(
            Mathf.RoundToInt(petrifyFraction * 100f),
            0,
            100);
        if (target <= 0)
        {
            return;
        }
        // Petrify is applied before the id lookup, so a character without a ledger id still gets
        // it but has no restore entry.
        HostApi.SetPetrify(character, target);
        string id = _ledger.IdOf(character);
        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        // Assigning by id replaces any earlier restore entry for this character, with fresh
        // recheck and timeout times.
        _petrifyRestores[id] = new PetrifyRestore
        {
            Target = target,
            NextCheck = Time.time + PetrifyRecheckDelay,
            Deadline = Time.time + PetrifyRestoreTimeout,
            Reason = "开局石化"
        };
    }

    /// <summary>
    /// Per-level backpack grant for Explorer and Doctor. Unlike the other grants, it does not wait
    /// for IsInventoryReady, and every failed EquipBackpack call counts as an attempt.
    /// </summary>
    private void GrantLevelItems(List<Character> characters)
    {
        foreach (Character character in characters)
        {
            ClassType type = _ledger.GetClass(character);
            if (type != ClassType.Explorer && type != ClassType.Doctor)
            {
                continue;
            }

            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id) || _levelGranted.Contains(id) || IsDead(character))
            {
                continue;
            }

            // A missing entry leaves attempts at 0, which the failure branch below relies on.
            if (_levelGrantAttempts.TryGetValue(id, out int attempts) && attempts >= MaxGrantAttempts)
            {
                continue;
            }

            // The pool is rebuilt and picked again on every attempt, so a retry may equip a
            // different set of items.
            List<WeightedItem> pool = type == ClassType.Explorer
                ? BuildExplorerPool()
                : BuildDoctorPool();
            int backpackCount = type == ClassType.Explorer
                ? ModConfig.Explorer.BackpackItemCount.Value
                : ModConfig.Doctor.BackpackItemCount.Value;
            // Holds the configured count to between 0 and 4. A configured 6 gives 4 items and -1
            // gives 0.
            backpackCount = Mathf.Clamp(backpackCount, 0, 4);
            List<string> picked = WeightedPicker.PickMany(pool, backpackCount);
            if (HostApi.EquipBackpack(character, picked))
            {
                _levelGranted.Add(id);
                _levelGrantAttempts.Remove(id);
                Plugin.Log.LogInfo(
                    "[RollOfTheScout] 已为 " + Nick(character)
                    + " 直接装备背包：" + string.Join("、", picked));
            }
            else
            {
                // Warns only on the first failure. Later retries stay silent so that a character
                // who keeps failing does not fill the log every frame.
                _levelGrantAttempts[id] = attempts + 1;
                if (attempts == 0)
                {
                    Plugin.Log.LogWarning(
                        "[RollOfTheScout] 为 " + Nick(character) + " 装备背包失败，将在后续帧重试。");
                }
            }
        }
    }

    /// <summary>
    /// Per-level Book of Bones grant for Necromancers. Each book goes to the inventory, or to the
    /// ground at the character's feet when the inventory cannot take it.
    /// </summary>
    private void GrantNecromancerBooks(List<Character> characters)
    {
        int totalWant = Mathf.Max(0, ModConfig.Necromancer.BookCount.Value);
        if (totalWant == 0)
        {
            return;
        }

        foreach (Character character in characters)
        {
            if (_ledger.GetClass(character) != ClassType.Necromancer)
            {
                continue;
            }

            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id) || _levelGranted.Contains(id) || IsDead(character))
            {
                continue;
            }

            // A character whose inventory is not ready is skipped without using up an attempt.
            if (!HostApi.IsInventoryReady(character))
            {
                continue;
            }

            if (_levelGrantAttempts.TryGetValue(id, out int attempts) && attempts >= MaxGrantAttempts)
            {
                continue;
            }

            // Each book is tried on its own. A book counts as granted if either the inventory or
            // the ground spawn succeeds.
            int granted = 0;
            for (int i = 0; i < totalWant; i++)
            {
                if (HostApi.GiveItemToInventorySlots(character, ItemNames.BookOfBones, out _))
                {
                    granted++;
                }
                else if (HostApi.SpawnItemAtFeet(character, ItemNames.BookOfBones) != null)
                {
                    granted++;
                    Plugin.Log.LogInfo(
                        "[RollOfTheScout] 骸骨：" + Nick(character)
                        + " 物品栏已满，骸骨之书改在脚下生成。");
                }
            }

            // The level is marked done only when every requested book was placed. Otherwise one
            // attempt is counted toward MaxGrantAttempts.
            if (granted >= totalWant)
            {
                _levelGranted.Add(id);
                _levelGrantAttempts.Remove(id);
                Plugin.Log.LogInfo(
                    $"[RollOfTheScout] 骸骨：{Nick(character)} 本层获得 {totalWant} 本骸骨之书。");
            }
            else
            {
                _levelGrantAttempts[id] = attempts + 1;
                if (attempts == 0)
                {
                    Plugin.Log.LogWarning(
                        $"[RollOfTheScout] 骸骨：{Nick(character)} 骸骨之书发放失败，将在后续帧重试（已发 {granted}/{totalWant}）。");
                }
            }
        }
    }

    /// <summary>
    /// Per-level checkpoint flag grant for StandardBearer. It uses the same inventory-then-ground
    /// placement and the same retry bookkeeping as the book grant.
    /// </summary>
    private void GrantStandardBearerFlags(List<Character> characters)
    {
        int totalWant = Mathf.Max(0, ModConfig.StandardBearer.FlagCount.Value);
        if (totalWant == 0)
        {
            return;
        }

        foreach (Character character in characters)
        {
            if (_ledger.GetClass(character) != ClassType.StandardBearer)
            {
                continue;
            }

            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id) || _levelGranted.Contains(id) || IsDead(character))
            {
                continue;
            }

            // Waits for the inventory without counting an attempt.
            if (!HostApi.IsInventoryReady(character))
            {
                continue;
            }

            if (_levelGrantAttempts.TryGetValue(id, out int attempts) && attempts >= MaxGrantAttempts)
            {
                continue;
            }

            int granted = 0;
            for (int i = 0; i < totalWant; i++)
            {
                if (HostApi.GiveItemToInventorySlots(character, ItemNames.CheckpointFlag, out _))
                {
                    granted++;
                }
                else if (HostApi.SpawnItemAtFeet(character, ItemNames.CheckpointFlag) != null)
                {
                    granted++;
                    Plugin.Log.LogInfo(
                        "[RollOfTheScout] 执旗：" + Nick(character)
                        + " 物品栏已满，检查点旗标改在脚下生成。");
                }
            }

            // For example, with FlagCount 2 and only 1 flag placed, the id stays out of
            // _levelGranted and attempts goes up by one.
            if (granted >= totalWant)
            {
                _levelGranted.Add(id);
                _levelGrantAttempts.Remove(id);
                Plugin.Log.LogInfo(
                    $"[RollOfTheScout] 执旗：{Nick(character)} 本层获得 {totalWant} 个检查点旗标。");
            }
            else
            {
                _levelGrantAttempts[id] = attempts + 1;
                if (attempts == 0)
                {
                    Plugin.Log.LogWarning(
                        $"[RollOfTheScout] 执旗：{Nick(character)} 检查点旗标发放失败，将在后续帧重试（已发 {granted}/{totalWant}）。");
                }
            }
        }
    }

    /// <summary>
    /// Cuts each Saint's hunger once per level, and can feed a transient Fortified Milk when
    /// FastingInvincible is on.
    /// </summary>
    private void GrantSaintFasting(List<Character> characters)
    {
        float fasting = ModConfig.Saint.FastingHunger.Value;
        // A zero or negative FastingHunger turns the whole perk off for every Saint.
        if (fasting <= 0f)
        {
            return;
        }

        foreach (Character character in characters)
        {
            if (_ledger.GetClass(character) != ClassType.Saint)
            {
                continue;
            }

            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id)
                || _levelGranted.Contains(id)
                || IsDead(character))
            {
                continue;
            }

            // Passes a negative amount, so hunger goes down. For example, FastingHunger 0.2 lowers
            // hunger by 0.2 (20 in the log).
            HostApi.ApplyStatus(character, STATUSTYPE.Hunger, -fasting);
            if (ModConfig.Saint.FastingInvincible.Value)
            {
                FeedTransientItem(character, ItemNames.FortifiedMilk, "辟谷养生");
            }

            // Marked granted with no success check or retry counter, because neither call here
            // reports a result.
            _levelGranted.Add(id);
            Plugin.Log.LogInfo(
                $"[RollOfTheScout] 辟谷养生：{Nick(character)} 进入新关卡，饥饿-{fasting * 100f:0.#}"
                + (ModConfig.Saint.FastingInvincible.Value ? "，并获得一次无敌（奶白金）" : ""));
        }
    }

    /// <summary>
    /// 厨师 / 破坏大师的烤制钩子：按持有者的职业分派结算；烤制前的烤熟计数一并传给厨师。
    /// </summary>
    public void OnItemCooked(ItemCooking cooking)
    {
        // Only runs during a run and for items that are actually held. Cooking an item nobody
        // holds gives no class effects.
        if (!_inRun || cooking == null)
        {
            return;
        }

        Item item = cooking.item;
        if (item == null)
        {
            return;
        }

        Character chef = item.holderCharacter;
        if (chef == null)
        {
            return;
        }

        // Read before the class dispatch. OnCookCooked uses it to tell a first cooking from a
        // re-cook.
        int cookedBefore = item.GetData<IntItemData>(DataEntryKey.Cooked).Value;
        bool isFood = IsFoodItem(cooking);

        ClassType chefClass = _ledger.GetClass(chef);
        // MasterChef is handled first and returns. Cook is the only other class with an effect,
        // and all other classes are ignored.
        if (chefClass == ClassType.MasterChef)
        {
            OnMasterChefCooked(chef, item, isFood);
            return;
        }

        if (chefClass == ClassType.Cook)
        {
            OnCookCooked(chef, item, cookedBefore, isFood);
        }
    }

    /// <summary>
    /// Counts an item as food when its GameObject carries an Action_RestoreHunger component. The
    /// same test is used when an item is eaten.
    /// </summary>
    private static bool IsFoodItem(ItemCooking cooking)
    {
        return cooking != null
            && cooking.GetComponent<Action_RestoreHunger>() != null;
    }

    /// <summary>
    /// Applies the MasterChef effects for one cooking: hunger cut, gas poisoning and the stamina
    /// bonus for cooking non-food.
    /// </summary>
    private void OnMasterChefCooked(Character chef, Item item, bool isFood)
    {
        float reduce = ModConfig.MasterChef.CookHungerReduce.Value;
        // The hunger cut applies to every cooked item, food or not.
        if (reduce > 0f)
        {
            /// 饥饿：每烤一件减少。
            HostApi.ApplyStatus(chef, STATUSTYPE.Hunger, -reduce);
        }

        /// 煤气中毒：每烤 N 次使厨师中毒（计数器与破坏大师额外体力冷却互不影响）。
        string chefId = _ledger.IdOf(chef);
        string cookedName = item.gameObject.name;
        int gasEvery = ModConfig.MasterChef.GasPoisonEveryCooks.Value;
        float gasAmount = ModConfig.MasterChef.GasPoisonAmount.Value;
        // Without a ledger id, no cook count is kept and the character is never poisoned.
        if (gasEvery > 0 && gasAmount > 0f && !string.IsNullOrEmpty(chefId))
        {
            // A missing entry starts the count at 0. The count lasts as long as _chefCookCount
            // keeps the id.
            _chefCookCount.TryGetValue(chefId, out int count);
            count++;
            _chefCookCount[chefId] = count;
            // With gasEvery 3, poison is applied on the 3rd, 6th, 9th cooking and so on.
            if (count % gasEvery == 0)
            {
                HostApi.ApplyStatus(chef, STATUSTYPE.Poison, gasAmount);
                Plugin.Log.LogInfo(
                    $"[RollOfTheScout] 煤气中毒：{Nick(chef)} 本局已烤制 {count} 次，中毒+{gasAmount * 100f:0.#}。");
            }
        }

        /// 破坏大师：烤制非食物物品时给额外体力，冷却未过则不给。
        float breakerInterval = ModConfig.MasterChef.BreakerIntervalSeconds.Value;
        float breakerStamina = ModConfig.MasterChef.BreakerStamina.Value;
        if (!isFood && breakerInterval > 0f
            && breakerStamina > 0f
            && !string.IsNullOrEmpty(chefId))
        {
            // The first non-food cooking always qualifies. With a 10 s interval, cooking at t=5
            // grants the bonus and sets ready to 15. Cooking at t=12 grants nothing and does not
            // extend the cooldown.
            if (!_chefBreakerUntil.TryGetValue(chefId, out float nextReadyAt)
                || Time.time >= nextReadyAt)
            {
                _chefBreakerUntil[chefId] = Time.time + breakerInterval;
                HostApi.BoostExtraStamina(chef, breakerStamina);
                Plugin.Log.LogInfo(
                    $"[RollOfTheScout] 破坏大师：{Nick(chef)} 烤制非食物物品（{cookedName}），额外体力+{breakerStamina * 100f:0.#}。");
            }
        }

        // The summary log prints the configured reduce even when it was 0 or less and no hunger
        // was cut.
        Plugin.Log.LogInfo(
            $"[RollOfTheScout] 烹饪：{Nick(chef)} 烤制了 {cookedName}（{(isFood ? "食物" : "非食物")}），饥饿-{reduce * 100f:0.#}。");
    }

    /// <summary>
    /// Cook's supply perk. It gives a hunger cut and extra stamina to everyone within SupplyRadius
    /// of the cook, but only the first time a food item is cooked.
    /// </summary>
    private void OnCookCooked(Character cook, Item item, int cookedBefore, bool isFood)
    {
        // Non-food items and food that was already cooked (counter above 0) give nothing, so
        // re-cooking the same food cannot farm the perk.
        if (!isFood || cookedBefore != 0)
        {
            return;
        }

        float radius = ModConfig.Cook.SupplyRadius.Value;
        float hunger = ModConfig.Cook.SupplyHungerReduce.Value;
        float stamina = ModConfig.Cook.SupplyStamina.Value;
        // Skips the area scan when the radius is off or there is nothing to hand out.
        if (radius <= 0f || (hunger <= 0f && stamina <= 0f))
        {
            return;
        }

        int affected = 0;
        // affected counts every non-null character the radius query returns, whichever effect
        // applied.
        foreach (Character target
                 in HostApi.GetCharactersInRadius(cook.Center, radius))
        {
            if (target == null)
            {
                continue;
            }
            if (hunger > 0f)
            {
                HostApi.ApplyStatus(target, STATUSTYPE.Hunger, -hunger);
            }
            if (stamina > 0f)
            {
                HostApi.BoostExtraStamina(target, stamina);
            }
            affected++;
        }

        Plugin.Log.LogInfo(
            "[RollOfTheScout] 饮食供给：" + Nick(cook) + " 烤制了未烤过的食物 "
            + item.gameObject.name + "，"
            + $"半径 {radius:0.#} 米内 {affected} 名玩家 饥饿-{hunger * 100f:0.#}、额外体力+{stamina * 100f:0.#}。");
    }

    /// <summary>
    /// 厨师 · 食品安全 / 创伤应激：食用结算。
    /// 只认能恢复饥饿的物品；烤熟计数 ≥1 走食品安全，否则（不在黑名单内时）走创伤应激。
    /// </summary>
    public void OnCookItemConsumed(Item item, Character character)
    {
        // Handles a Cook eating. Cooked food gives the safety bonus and uncooked food gives the
        // stress penalty.
        if (!_inRun || item == null || character == null)
        {
            return;
        }

        if (_ledger.GetClass(character) != ClassType.Cook)
        {
            return;
        }

        // Only hunger-restoring items count. Other consumables are ignored.
        if (item.GetComponent<Action_RestoreHunger>() == null)
        {
            return;
        }
        /// 烤熟的判据：>= 1 即熟。
        if (item.GetData<IntItemData>(DataEntryKey.Cooked).Value >= 1)
        {
            float hunger = ModConfig.Cook.SafetyHungerReduce.Value;
            float injury = ModConfig.Cook.SafetyInjuryReduce.Value;
            float staminaSafety = ModConfig.Cook.SafetyStamina.Value;
            // Negative or zero config values become 0, so a misconfigured amount can never raise
            // hunger or injury here.
            float negHunger = hunger > 0f ? -hunger : 0f;
            float negInjury = injury > 0f ? -injury : 0f;
            HostApi.ApplyStatusPair(
                character,
                STATUSTYPE.Hunger,
                negHunger,
                STATUSTYPE.Injury,
                negInjury);
            if (staminaSafety > 0f)
            {
                HostApi.BoostExtraStamina(character, staminaSafety);
            }
            // The log prints the raw config values, which may differ from the clamped amounts
            // actually applied.
            Plugin.Log.LogInfo(
                "[RollOfTheScout] 食品安全：" + Nick(character) + " 食用了烤熟的食物（"
                + item.gameObject.name + "），"
                + $"饥饿-{hunger * 100f:0.#}、损伤-{injury * 100f:0.#}、额外体力+{staminaSafety * 100f:0.#}。");
            // Returns so that cooked food never also reaches the stress branch.
            return;
        }

        string prefabName = PrefabNameOf(item);
        // A prefab name on the stress blacklist skips the penalty entirely, so nothing is applied
        // and nothing is logged.
        if (NameListContains(
                ModConfig.Cook.StressBlacklist.Value,
                ref _cookStressBlacklistRaw,
                _cookStressBlacklist,
                prefabName))
        {
            return;
        }
        float damage = ModConfig.Cook.StressInjury.Value;
        float poison = ModConfig.Cook.StressPoison.Value;
        float drowsy = ModConfig.Cook.StressDrowsy.Value;
        // Negative values are clamped to 0, so the stress branch can only add Injury, Poison or
        // Drowsy and never remove them.
        float affDamage = damage > 0f ? damage : 0f;
        float affPoison = poison > 0f ? poison : 0f;
        float affDrowsy = drowsy > 0f ? drowsy : 0f;
        HostApi.ApplyStatuses(
            character,
            STATUSTYPE.Injury,
            affDamage,
            STATUSTYPE.Poison,
            affPoison,
            STATUSTYPE.Drowsy,
            affDrowsy);
        Plugin.Log.LogInfo(
            "[RollOfTheScout] 创伤应激：" + Nick(character) + " 食用了未烤熟的食物（"
            + item.gameObject.name + "），"
            + $"损伤+{damage * 100f:0.#}、中毒+{poison * 100f:0.#}、困倦+{drowsy * 100f:0.#}。");
    }

    /// <summary>
    /// 便携烤炉发放：先进物品栏，装不下就在脚下生成；两者都失败时记警告。
    /// </summary>
    private bool GrantStove(Character character, string reason)
    {
        // Tries the inventory first. The return value tells both stove-grant loops whether this
        // stove counts.
        if (HostApi.GiveItemToInventorySlots(character, ItemNames.PortableStove, out _))
        {
            Plugin.Log.LogInfo(
                "[RollOfTheScout] " + reason + "：" + Nick(character) + " 物品栏获得 1 个便携烤炉。");
            return true;
        }

        // Falls back to spawning the stove on the ground at the character's feet. The method
        // returns false only when both ways fail.
        if (HostApi.SpawnItemAtFeet(character, ItemNames.PortableStove) != null)
        {
            Plugin.Log.LogInfo(
                "[RollOfTheScout] " + reason + "：" + Nick(character) + " 物品栏已满，便携烤炉改在脚下生成。");
            return true;
        }

        Plugin.Log.LogWarning(
            "[RollOfTheScout] " + reason + "：" + Nick(character)
            + " 的便携烤炉发放失败（物品栏已满且脚下生成失败）。");
        return false;
    }

    /// <summary>
    /// 大厨 · 初始自带厨具：开局只发一次，发放不足时有限次重试。
    /// </summary>
    private void EnsureMasterChefStove(List<Character> characters)
    {
        // MasterChef starter stoves. They are tracked in _initialApplied and _initialAttempts
        // rather than the per-level sets, so a successful grant happens once and not on every
        // level.
        int want = Mathf.Max(0, ModConfig.MasterChef.InitialStoveCount.Value);
        if (want == 0)
        {
            return;
        }

        foreach (Character character in characters)
        {
            if (_ledger.GetClass(character) != ClassType.MasterChef)
            {
                continue;
            }

            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id) || _initialApplied.Contains(id) || IsDead(character))
            {
                continue;
            }

            if (!HostApi.IsInventoryReady(character))
            {
                continue;
            }

            if (_initialAttempts.TryGetValue(id, out int attempts) && attempts >= MaxGrantAttempts)
            {
                continue;
            }

            int granted = 0;
            // Each stove is granted on its own. A partial result stays unmarked and uses one
            // attempt. Unlike the level grants, no success or first-failure message is logged
            // here, apart from GrantStove's own logs.
            for (int i = 0; i < want; i++)
            {
                if (GrantStove(character, "自带厨具"))
                {
                    granted++;
                }
            }

            if (granted >= want)
            {
                _initialApplied.Add(id);
                _initialAttempts.Remove(id);
            }
            else
            {
                _initialAttempts[id] = attempts + 1;
            }
        }
    }

    /// <summary>
    /// 厨师 · 后勤保障：每关只发一次，
    /// 发放不足时转入有限次重试（与探险家一致）。
    /// </summary>
    private void GrantCookStoves(List<Character> characters)
    {
        // Per-level stove grant for Cook. It uses the level sets, so it repeats on each new level
        // once _levelGranted is reset for that level.
        int totalWant = Mathf.Max(0, ModConfig.Cook.InitialStoveCount.Value);
        if (totalWant == 0)
        {
            return;
        }

        foreach (Character character in characters)
        {
            if (_ledger.GetClass(character) != ClassType.Cook)
            {
                continue;
            }

            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id) || _levelGranted.Contains(id) || IsDead(character))
            {
                continue;
            }

            if (!HostApi.IsInventoryReady(character))
            {
                continue;
            }

            if (_levelGrantAttempts.TryGetValue(id, out int attempts) && attempts >= MaxGrantAttempts)
            {
                continue;
            }

            int granted = 0;
            for (int i = 0; i < totalWant; i++)
            {
                if (GrantStove(character, "后勤保障"))
                {
                    granted++;
                }
            }

            // The level is marked done only when all requested stoves were placed. Otherwise the
            // attempt counter goes up, with a warning only the first time.
            if (granted >= totalWant)
            {
                _levelGranted.Add(id);
                _levelGrantAttempts.Remove(id);
                Plugin.Log.LogInfo(
                    $"[RollOfTheScout] 后勤保障：{Nick(character)} 本层获得 {totalWant} 个便携烤炉。");
            }
            else
            {
                _levelGrantAttempts[id] = attempts + 1;
                if (attempts == 0)
                {
                    Plugin.Log.LogWarning(
                        $"[RollOfTheScout] 后勤保障：{Nick(character)} 便携烤炉发放失败，将在后续帧重试（已发 {granted}/{totalWant}）。");
                }
            }
        }
    }

    /// <summary>
    /// 厨师：该玩家是否正拿着便携烤炉（与烤炉 prefab 的 itemID 比对）。
    /// </summary>
    private static bool IsHoldingStove(Character character)
    {
        // Matches by itemID against the PortableStove prefab rather than by object name, so any
        // stove instance matches. A missing prefab means no match.
        if (character == null || character.data == null)
        {
            return false;
        }

        Item held = character.data.currentItem;
        if (held == null)
        {
            return false;
        }

        if (!ItemDatabase.TryGetItem(ItemNames.PortableStove, out Item stovePrefab)
            || stovePrefab == null)
        {
            return false;
        }

        return held.itemID == stovePrefab.itemID;
    }

    /// <summary>
    /// 半径内（不含自己）是否有后勤官。
    /// </summary>
    private bool HasLogisticianNearby(Character cook, float radius)
    {
        // A radius of zero or less returns false without querying anyone.
        if (cook == null || radius <= 0f)
        {
            return false;
        }

        foreach (Character mate in HostApi.GetCharactersInRadius(cook.Center, radius))
        {
            // The cook is excluded, so a character who is both the cook and a Logistician cannot
            // count as their own nearby Logistician.
            if (mate == null || mate == cook)
            {
                continue;
            }
            if (_ledger.GetClass(mate) == ClassType.Logistician)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 厨师 · 饥饿门槛：半径内是否有角色的饥饿值超过 threshold（主机可见值）。
    /// </summary>
    private static bool HasHungryPlayerNearby(Character cook, float radius, float threshold)
    {
        // Unlike HasLogisticianNearby, the cook is not excluded, so the cook's own hunger can meet
        // the threshold. The comparison is strict: hunger equal to the threshold does not count.
        if (cook == null)
        {
            return false;
        }

        foreach (Character mate in HostApi.GetCharactersInRadius(cook.Center, radius))
        {
            if (mate == null)
            {
                continue;
            }
            if (HostApi.GetStatus(mate, STATUSTYPE.Hunger) > threshold)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 厨师：从配置的食物名单里抽一个主机查得到的物品；
    /// 名单整个落空时回退到数据库里所有能恢复饥饿的 prefab。
    /// 返回 prefab 名（ItemDatabase.TryGetItem 的逻辑名）；集合为空返回 null。
    /// </summary>
    private static string PickRandomFood()
    {
        // Keeps only config entries that the host's ItemDatabase can resolve, so misspelled names
        // drop out instead of failing later.
        List<WeightedItem> pool = WeightedPicker.Parse(ModConfig.Cook.FoodPool.Value);
        var valid = new List<WeightedItem>();
        foreach (WeightedItem entry in pool)
        {
            if (ItemDatabase.TryGetItem(entry.PrefabName, out Item prefab) && prefab != null)
            {
                valid.Add(entry);
            }
        }

        if (valid.Count == 0)
        {
            // Fallback pool: every prefab in the database that restores hunger, each with weight 1
            // and keyed by prefab.name.
            ItemDatabase db = SingletonAsset<ItemDatabase>.Instance;
            if (db != null && db.Objects != null)
            {
                foreach (Item prefab in db.Objects)
                {
                    if (prefab == null)
                    {
                        continue;
                    }

                    if (prefab.GetComponent<Action_RestoreHunger>() == null)
                    {
                        continue;
                    }

                    valid.Add(new WeightedItem { PrefabName = prefab.name, Weight = 1 });
                }
            }
        }

        if (valid.Count == 0)
        {
            return null;
        }

        // Weighted pick. With A at weight 2 and B at weight 1, total is 3 and the roll is 0, 1 or
        // 2 (the upper bound is exclusive). A roll of 0 or 1 falls under acc 2 and returns A, and
        // a roll of 2 returns B.
        int total = 0;
        foreach (WeightedItem entry in valid)
        {
            total += entry.Weight;
        }

        int roll = UnityEngine.Random.Range(0, total);
        int acc = 0;
        foreach (WeightedItem entry in valid)
        {
            acc += entry.Weight;
            if (roll < acc)
            {
                return entry.PrefabName;
            }
        }

        // Reached only when no cumulative sum passes the roll, for example when every weight is 0
        // and the total is 0. The last valid entry is then returned.
        return valid[valid.Count - 1].PrefabName;
    }

    /// <summary>
    /// 和平？被动 · 踢人：取消拉人，向前方扇形内最近的玩家踢一脚；
    /// 踢中则击倒对方并奖励体力，踢空则扣体力并增加困倦。
    /// </summary>
    public void OnPacifistReachPressed(Character character)
    {
        // Each gate returns before the cooldown is touched. Only a Pacifist press that passes them
        // starts a cooldown.
        if (!_inRun)
        {
            return;
        }
        if (character == null
            || character.photonView == null)
        {
            return;
        }
        if (!ModConfig.Pacifist.Enabled.Value)
        {
            return;
        }
        if (_ledger.GetClass(character) != ClassType.Pacifist)
        {
            return;
        }

        string pacifistId = _ledger.IdOf(character);
        // The cooldown is at least 0.2 s. It is written before the kick resolves, so a miss uses
        // up the cooldown as well. Without a ledger id, no cooldown applies.
        float cd = Mathf.Max(0.2f, ModConfig.Pacifist.KickCooldown.Value);
        if (!string.IsNullOrEmpty(pacifistId))
        {
            if (_pacifistKickCooldownUntil.TryGetValue(pacifistId, out float cooldownUntil)
                && Time.time < cooldownUntil)
            {
                return;
            }

            _pacifistKickCooldownUntil[pacifistId] = Time.time + cd;
        }

        // Cancels the reach on every client before the kick, so the button press does not also
        // pull someone.
        character.photonView.RPC("RPCA_StopReaching", RpcTarget.All);

        float kickDistance = Mathf.Max(0.5f, ModConfig.Pacifist.KickDistance.Value);
        // The angle is a half-angle measured from the facing direction. A value of 60 accepts
        // targets up to 60° either side, a 120° wedge, and clamping to 1–179 keeps the cosine test
        // meaningful.
        float kickAngle = Mathf.Clamp(ModConfig.Pacifist.KickAngle.Value, 1f, 179f);
        Character victim = FindPacifistKickVictim(character, kickDistance, kickAngle);
        // The impact RPC is sent whether or not anyone is hit.
        character.photonView.RPC(
            "RPCA_KickImpact",
            RpcTarget.All,
            character.Center);

        if (victim != null)
        {
            float ragdoll = Mathf.Max(0f, ModConfig.Pacifist.KickRagdollSeconds.Value);
            if (ragdoll > 0f)
            {
                // Ragdolls the victim on every client for the configured seconds. A value of 0
                // skips the knockdown but still counts as a hit.
                victim.photonView.RPC(
                    "RPCA_Fall",
                    RpcTarget.All,
                    ragdoll,
                    0f);
            }
            AwardPacifistHit(character);
            Plugin.Log.LogInfo(
                "[RollOfTheScout] 和平？：" + Nick(character) + " 右键踢人（已取消拉人），"
                + "踢中 " + Nick(victim) + "。");
        }
        else
        {
            AwardPacifistMiss(character);
            Plugin.Log.LogInfo(
                "[RollOfTheScout] 和平？：" + Nick(character) + " 右键踢人（已取消拉人），"
                + "未踢中玩家。");
        }
    }

    /// <summary>
    /// Returns the nearest living character in the forward wedge, measured by horizontal distance,
    /// or null if there is none.
    /// </summary>
    private static Character FindPacifistKickVictim(
        Character pacifist, float distance, float angle)
    {
        if (pacifist == null)
        {
            return null;
        }

        // Prefers the hip's facing, then the root transform, then world forward. Each is flattened
        // to the ground plane and used only if it is not near zero after flattening.
        Vector3 forward = pacifist.refs != null && pacifist.refs.hip != null
            ? pacifist.refs.hip.transform.forward
            : pacifist.transform.forward;
        forward.y = 0f;
        if (forward.sqrMagnitude < StatusPresenceEpsilon)
        {
            forward = pacifist.transform.forward;
            forward.y = 0f;
        }
        if (forward.sqrMagnitude < StatusPresenceEpsilon)
        {
            forward = Vector3.forward;
        }
        forward.Normalize();

        // Converts the half-angle to a dot-product threshold: 60° gives 0.5, so a target in front
        // must have a normalized dot of at least 0.5.
        float minDot = Mathf.Cos(angle * Mathf.Deg2Rad);
        Character best = null;
        float bestDist = float.MaxValue;
        // The query uses a 3D radius, but the angle and the best-distance test below ignore
        // height.
        foreach (Character target in HostApi.GetCharactersInRadius(pacifist.Center, distance))
        {
            if (target == null || target == pacifist || IsDead(target))
            {
                continue;
            }

            Vector3 to = target.Center - pacifist.Center;
            to.y = 0f;
            float d2 = to.sqrMagnitude;
            // A target almost exactly level with the pacifist skips the angle test, since its
            // direction cannot be normalized, and counts as inside the wedge.
            if (d2 > StatusPresenceEpsilon
                && Vector3.Dot(forward, to / Mathf.Sqrt(d2)) < minDot)
            {
                continue;
            }

            // Distances are compared squared, which picks the same nearest target without a square
            // root.
            if (d2 < bestDist)
            {
                bestDist = d2;
                best = target;
            }
        }

        return best;
    }

    private void AwardPacifistHit(Character pacifist)
    {
        if (pacifist == null)
        {
            return;
        }

        float staminaBonus = ModConfig.Pacifist.HitStamina.Value;
        // Any non-zero value is applied, so a negative HitStamina takes stamina away on a hit.
        if (staminaBonus != 0f)
        {
            HostApi.BoostExtraStamina(pacifist, staminaBonus);
        }

        Plugin.Log.LogInfo(
            $"[RollOfTheScout] 和平？：{Nick(pacifist)} 踢中玩家，额外体力+{staminaBonus * 100f:0.#}。");
        ShowToast("和平？：" + Nick(pacifist) + " 踢中玩家");
    }

    private void AwardPacifistMiss(Character pacifist)
    {
        if (pacifist == null)
        {
            return;
        }

        float staminaLoss = ModConfig.Pacifist.MissStamina.Value;
        float drowsy = ModConfig.Pacifist.MissDrowsy.Value;
        // Only positive penalties apply. Zero or negative config values turn each one off.
        if (staminaLoss > 0f)
        {
            HostApi.BoostExtraStamina(pacifist, -staminaLoss);
        }

        if (drowsy > 0f)
        {
            HostApi.ApplyStatus(pacifist, STATUSTYPE.Drowsy, drowsy);
        }

        Plugin.Log.LogInfo(
            $"[RollOfTheScout] 和平？：{Nick(pacifist)} 踢人未踢中玩家，额外体力-{staminaLoss * 100f:0.#}、困倦+{drowsy * 100f:0.#}。");
        ShowToast("和平？：" + Nick(pacifist) + " 踢空");
    }

    /// <summary>
    /// Returns the first active character whose PhotonView is owned by this player, or null if
    /// there is none.
    /// </summary>
    public Character FindCharacterOfPlayer(Photon.Realtime.Player owner)
    {
        if (owner == null)
        {
            return null;
        }

        foreach (Character character in HostApi.GetActiveCharacters())
        {
            PhotonView view = character.photonView;
            if (view != null && view.Owner == owner)
            {
                return character;
            }
        }

        return null;
    }

    /// <summary>
    /// 执旗 · 检查点旗标被插下：先净化（插旗瞬间生效），再延后给全体存活玩家结算祝福。
    /// </summary>
    public void OnCheckpointFlagPlanted(Character planter)
    {
        if (!_inRun)
        {
            return;
        }

        if (planter == null)
        {
            return;
        }

        if (_ledger.GetClass(planter) != ClassType.StandardBearer)
        {
            return;
        }

        // The cleanse happens at once at the planter's current spot, while the blessing waits for
        // EffectDelaySeconds.
        CleanseAroundPlanter(planter);
        float delay = Mathf.Max(
            0f,
            ModConfig.StandardBearer.EffectDelaySeconds.Value);
        // Each planting queues its own entry, so several flags planted close together bless
        // several times. A delay of 0 still waits for the next tick.
        _flagPending.Add(new FlagBearerPending
        {
            Planter = planter,
            ApplyAt = Time.time + delay
        });
        Plugin.Log.LogInfo(
            $"[RollOfTheScout] 执旗：{Nick(planter)} 插下检查点旗标，{delay:0.#} 秒后为全体存活玩家结算祝福。");
    }

    /// <summary>
    /// 净化：以插旗者当前位置为圆心，清除 CleanseRadius 米内玩家的负面状态（不含诅咒 / 石化），
    /// 是否包含插旗者自身由配置决定。
    /// 施法者代价：插旗者自身石化 +CleanseSelfPetrify（0 关闭）。
    /// </summary>
    private void CleanseAroundPlanter(Character planter)
    {
        // A radius of 0 or less turns off both the cleanse and its self-petrify cost.
        float radius = Mathf.Max(0f, ModConfig.StandardBearer.CleanseRadius.Value);
        if (radius <= 0f)
        {
            return;
        }

        bool includeSelf = ModConfig.StandardBearer.CleanseIncludeSelf.Value;
        List<Character> targets = HostApi.GetCharactersInRadius(planter.Center, radius);
        int cleansedCount = 0;
        foreach (Character target in targets)
        {
            // Targets without a PhotonView are skipped and not counted.
            if (target == null || target.photonView == null)
            {
                continue;
            }

            if (!includeSelf && target == planter)
            {
                continue;
            }

            HostApi.ClearNegativeStatuses(target, true, true);
            cleansedCount++;
        }

        Plugin.Log.LogInfo(
            $"[RollOfTheScout] 执旗：{Nick(planter)} 插旗净化，半径 {radius:0.#} 米内 {cleansedCount} 名玩家"
            + $"（含自身：{(includeSelf ? "是" : "否")}）的负面状态已清除（不含诅咒 / 石化）。");

        // The self-petrify cost is applied after the cleanse, so the cleanse does not undo it. It
        // is applied even when CleanseIncludeSelf is off.
        float selfPetrify = ModConfig.StandardBearer.CleanseSelfPetrify.Value;
        if (selfPetrify > 0f)
        {
            HostApi.ApplyStatus(planter, STATUSTYPE.Petrify, selfPetrify);
            Plugin.Log.LogInfo(
                $"[RollOfTheScout] 执旗：{Nick(planter)} 插旗净化代价，自身石化 +{selfPetrify * 100f:0.#} 点。");
        }
    }

    /// <summary>插旗祝福结算（主机权威）。</summary>
    private void TickFlagBearerEffects()
    {
        if (_flagPending.Count == 0)
        {
            return;
        }

        float now = Time.time;
        // Iterates backwards so that RemoveAt does not shift entries that have not yet been
        // visited.
        for (int i = _flagPending.Count - 1; i >= 0; i--)
        {
            FlagBearerPending pending = _flagPending[i];
            // If the planter is gone, the pending blessing is dropped and never applied.
            if (pending.Planter == null || pending.Planter.photonView == null)
            {
                _flagPending.RemoveAt(i);
                continue;
            }

            if (now < pending.ApplyAt)
            {
                continue;
            }

            // The entry is removed before ApplyFlagBearerEffects runs, so each planting is applied
            // at most once.
            _flagPending.RemoveAt(i);
            ApplyFlagBearerEffects(pending.Planter);
        }
    }
}
