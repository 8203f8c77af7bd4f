/*
 * Host-side Harmony hooks that turn game events (item pickup, eating, cooking, emotes, flag
 * planting, hook hits, bugle toots, level changes, statue use, revives) into class-specific
 * effects. Most patches only validate the event and hand the relevant Character or Item to the
 * shared HostClassManager singleton. The pickup prefixes change the outcome themselves, by
 * rewriting the ref itemID, replacing the item with a Pandora's Box or destroying it. Every patch
 * except the tornado one does nothing unless this client is the Photon master client. Each one
 * catches and logs its own exceptions, and bool prefixes then return true so the game's own method
 * still runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using Photon.Pun;
using Peak.Afflictions;
using UnityEngine;

namespace RollOfTheScout.Patches
{
    /// <summary>
    /// 潘多拉：拾取物品时按概率把物品变成潘多拉魔盒，否则让物品直接消失。
    /// </summary>
    public static class PandoraPickupPatch
    {
        /// <summary>
        /// Cache of the parsed blacklist, keyed by the raw config string it came from, so the list
        /// is parsed again only when the config value changes.
        /// </summary>
        private static string _blacklistRaw;
        private static readonly HashSet<string> _blacklist = new HashSet<string>();

        /// <summary>
        /// Looks up the item's prefab by ID and checks its GameObject name against the cached set.
        /// itemName is filled in only when the prefab is found, so callers should read it only
        /// after a true result.
        /// </summary>
        private static bool IsPickupBlacklisted(ushort itemID, out string itemName)
        {
            itemName = null;
            // With the switch off this returns false before touching the cache, so a stale list
            // has no effect.
            if (!ModConfig.Pandora.PickupBlacklistEnabled.Value) { return false; }

            string raw = ModConfig.Pandora.PickupBlacklist.Value;
            // The string comparison is by value. When no list has been parsed yet and the config
            // value is null, both sides are null, nothing is parsed and the empty set below
            // returns false.
            if (raw != _blacklistRaw)
            {
                _blacklistRaw = raw;
                _blacklist.Clear();
                foreach (string n in WeightedPicker.ParseList(raw)) { _blacklist.Add(n); }
            }
            if (_blacklist.Count == 0) { return false; }

            // An ID unknown to ItemDatabase counts as not blacklisted, so the item falls through
            // to the box-or-vanish roll.
            if (!ItemDatabase.TryGetItem(itemID, out Item info) || info == null) { return false; }
            itemName = info.gameObject.name;
            return _blacklist.Contains(itemName);
        }

        /// <summary>
        /// Harmony prefix: returning true lets the original pickup method run and returning false
        /// skips it. Every early exit returns true, so the pickup is changed only when the picker
        /// is a Pandora and no check fails.
        /// </summary>
        public static bool Prefix(Item __instance, PhotonView characterView)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return true; }
                if (__instance == null || characterView == null) { return true; }
                if (HostClassManager.Instance == null) { return true; }

                var picker = characterView.GetComponent<Character>();
                if (picker == null) { return true; }
                if (HostClassManager.Instance.GetClassOf(picker) != ClassType.Pandora) { return true; }

                // The blacklist is checked before any random roll, so blacklisted items keep their
                // normal pickup every time.
                if (IsPickupBlacklisted(__instance.itemID, out string pickedName))
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 潘多拉：" + picker.characterName
                        + " 拾取 " + pickedName + " 命中黑名单，保持原样。");
                    return true;
                }

                // The config value is clamped to [0,1]. With 0.25, a roll below 0.25 becomes a
                // box, and otherwise the item vanishes; the log below then reports 75%.
                float boxChance = Mathf.Clamp01(ModConfig.Pandora.PickupBoxChance.Value);
                if (UnityEngine.Random.value < boxChance)
                {
                    // If the box prefab cannot be found, the pickup goes ahead unchanged rather
                    // than making the item vanish.
                    if (!ItemDatabase.TryGetItem(ItemNames.PandorasBox, out Item boxInfo) || boxInfo == null) { return true; }

                    // The item is rewritten in place before the original method runs, so the
                    // original then picks up what is now a Pandora's Box. The secret-prefab
                    // reference is cleared together with the ID swap so nothing of the old item's
                    // prefab stays attached.
                    __instance.isSecretlyOtherItemPrefab = null;
                    __instance.itemID = boxInfo.itemID;
                    ResetInstanceDataToBox(__instance, boxInfo);

                    Plugin.Log.LogInfo("[RollOfTheScout] 潘多拉：" + picker.characterName
                        + " 拾取的物品变成了潘多拉魔盒"
                        + $"（概率 {boxChance * 100f:0.#}%，已按魔盒重置耐久 = "
                        + $"{(boxInfo.totalUses < 0 ? "无限(-1)" : boxInfo.totalUses.ToString())}）。");
                    // Returning true lets the original pickup continue with the converted item.
                    return true;
                }

                Plugin.Log.LogInfo($"[RollOfTheScout] 潘多拉：{picker.characterName} 拾取的物品直接消失了（概率 {(1f - boxChance) * 100f:0.#}%）。");
                // The networked object is destroyed on all clients, and returning false stops the
                // original from picking up an object that no longer exists.
                PhotonNetwork.Destroy(__instance.gameObject);
                return false;
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 潘多拉·处理拾取时异常：" + ex.Message);
                // On any failure the original pickup runs unchanged.
                return true;
            }
        }

        /// <summary>
        /// Overwrites the use counters in the item's existing instance data so they match the box
        /// prefab and not the item it used to be.
        /// </summary>
        private static void ResetInstanceDataToBox(Item item, Item boxPrefab)
        {
            var useItemData = item.GetData<OptionableIntItemData>(DataEntryKey.ItemUses);
            // A totalUses of -1 is treated as unlimited: HasData is false, yet Value still stores
            // -1.
            useItemData.HasData = boxPrefab.totalUses != -1;
            useItemData.Value = boxPrefab.totalUses;

            // The remaining-use percentage is refilled only for prefabs with a positive use count.
            // Unlimited (-1) and zero-use boxes skip it.
            if (boxPrefab.totalUses > 0)
            {
                item.SetUseRemainingPercentage(1f);
            }

            // The spent-use counter starts again from 0 for the new box.
            var uses = item.GetData<IntItemData>(DataEntryKey.Uses);
            uses.Value = 0;
        }
    }

    /// <summary>
    /// Saint (perfectionism) pickup prefix: on the host, a Saint's pickup can be cancelled by
    /// destroying the item, with a configurable chance and an item-name blacklist.
    /// </summary>
    public static class SaintPickupPatch
    {
        private static string _blacklistRaw;
        private static readonly HashSet<string> _blacklist = new HashSet<string>();

        /// <summary>
        /// Same cached name lookup as the Pandora version, but with no on/off switch: an empty list
        /// alone turns the blacklist off.
        /// </summary>
        private static bool IsPickupBlacklisted(ushort itemID, out string itemName)
        {
            itemName = null;

            string raw = ModConfig.Saint.PerfectionPickupBlacklist.Value;
            if (raw != _blacklistRaw)
            {
                _blacklistRaw = raw;
                _blacklist.Clear();
                foreach (string n in WeightedPicker.ParseList(raw)) { _blacklist.Add(n); }
            }
            if (_blacklist.Count == 0) { return false; }

            if (!ItemDatabase.TryGetItem(itemID, out Item info) || info == null) { return false; }
            itemName = info.gameObject.name;
            return _blacklist.Contains(itemName);
        }

        public static bool Prefix(Item __instance, PhotonView characterView)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return true; }
                if (__instance == null || characterView == null) { return true; }
                if (HostClassManager.Instance == null) { return true; }

                var picker = characterView.GetComponent<Character>();
                if (picker == null) { return true; }
                if (HostClassManager.Instance.GetClassOf(picker) != ClassType.Saint) { return true; }

                float chance = Mathf.Clamp01(ModConfig.Saint.PerfectionPickupDisappearChance.Value);
                // A chance of 0 or less exits before the blacklist is parsed or looked up.
                if (chance <= 0f) { return true; }

                if (IsPickupBlacklisted(__instance.itemID, out string pickedName))
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 完美主义：" + picker.characterName
                        + " 拾取 " + pickedName + " 命中黑名单，保持原样。");
                    return true;
                }

                // With a chance of 0.1, any roll of 0.1 or higher keeps the item, so about one
                // pickup in ten vanishes.
                if (UnityEngine.Random.value >= chance) { return true; }

                Plugin.Log.LogInfo($"[RollOfTheScout] 完美主义：{picker.characterName} 拾取的物品直接消失了（概率 {chance * 100f:0.#}%）。");
                PhotonNetwork.Destroy(__instance.gameObject);
                return false;
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 完美主义·处理拾取时异常：" + ex.Message);
                return true;
            }
        }
    }

    /// <summary>
    /// Challenger prefix: when the Disdain option is on, a Pandora's Box picked up by a Challenger
    /// is destroyed instead of being picked up.
    /// </summary>
    public static class ChallengerDisdainPickupPatch
    {
        public static bool Prefix(Item __instance, PhotonView characterView)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return true; }
                if (__instance == null || characterView == null) { return true; }
                if (HostClassManager.Instance == null) { return true; }

                var picker = characterView.GetComponent<Character>();
                if (picker == null) { return true; }
                if (HostClassManager.Instance.GetClassOf(picker) != ClassType.Challenger) { return true; }
                // Class and config checks come before the item lookup, so non-Challengers never
                // trigger an ItemDatabase query.
                if (!ModConfig.Challenger.DisdainBoxDisappear.Value) { return true; }

                if (!IsPandorasBox(__instance.itemID)) { return true; }

                Plugin.Log.LogInfo("[RollOfTheScout] 不屑：" + picker.characterName + " 拾取的潘多拉魔盒直接消失了。");
                PhotonNetwork.Destroy(__instance.gameObject);
                return false;
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 不屑·处理拾取魔盒时异常：" + ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Matches by prefab GameObject name against ItemNames.PandorasBox. An unknown ID is not a
        /// box.
        /// </summary>
        private static bool IsPandorasBox(ushort itemID)
        {
            if (!ItemDatabase.TryGetItem(itemID, out Item info) || info == null) { return false; }
            return info.gameObject.name == ItemNames.PandorasBox;
        }
    }

    /// <summary>
    /// Savage consumption prefix: forwards every item eaten by a Character with a player to
    /// HostClassManager.OnSavageItemConsumed, which decides what a Savage gets out of it.
    /// </summary>
    public static class SavageEatPatch
    {
        /// <summary>
        /// As a prefix this runs before the original consume logic, so the handler sees the item
        /// while it is still intact. consumerID is a PhotonView ID and is resolved to its Character
        /// below.
        /// </summary>
        public static void Prefix(Item __instance, int consumerID)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                PhotonView consumerView = PhotonNetwork.GetPhotonView(consumerID);
                if (consumerView == null) { return; }
                var consumer = consumerView.GetComponent<Character>();
                // Characters with no player are skipped, so only player-controlled consumers reach
                // the handler.
                if (consumer == null || consumer.player == null) { return; }

                HostClassManager.Instance.OnSavageItemConsumed(__instance, consumer);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 野性未泯·处理食用事件时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 模因污染：食用物品时交给 HostClassManager 处理。
    /// </summary>
    public static class MemeConsumePatch
    {
        /// <summary>
        /// Same consumer resolution as the Savage prefix. The class check and the item check are
        /// left to OnDaihaoMemeConsumed.
        /// </summary>
        public static void Prefix(Item __instance, int consumerID)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                PhotonView consumerView = PhotonNetwork.GetPhotonView(consumerID);
                if (consumerView == null) { return; }
                var consumer = consumerView.GetComponent<Character>();
                if (consumer == null || consumer.player == null) { return; }

                HostClassManager.Instance.OnDaihaoMemeConsumed(__instance, consumer);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 模因污染·处理食用事件时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 知识污染：Prefix 在原方法读取 itemID 之前修改参数，
    /// 把配置中的源物品替换成配置的目标物品。
    /// </summary>
    public static class SavagePickupPatch
    {
        /// <summary>
        /// Cached source-name set for the Savage replacement. _sourceParsed makes the first call
        /// parse the config even when the raw value equals the initial null of _sourceRaw.
        /// </summary>
        private static string _sourceRaw;
        private static readonly HashSet<string> _sourceNames = new HashSet<string>();
        private static bool _sourceParsed;

        /// <summary>
        /// Because itemID is a ref parameter and this runs before the original body, rewriting it
        /// makes the original hand out the replacement item instead.
        /// </summary>
        public static void Prefix(Player __instance, ref ushort itemID)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                Character character = __instance.character;
                if (character == null) { return; }
                if (HostClassManager.Instance.GetClassOf(character) != ClassType.Savage) { return; }

                string raw = ModConfig.Savage.PickupSourceItems.Value;
                // The set is rebuilt on the first call and again whenever the config string
                // changes; otherwise the cached set is reused.
                if (!_sourceParsed || raw != _sourceRaw)
                {
                    _sourceRaw = raw;
                    _sourceParsed = true;
                    _sourceNames.Clear();
                    foreach (string n in WeightedPicker.ParseList(raw)) { _sourceNames.Add(n); }
                }
                if (_sourceNames.Count == 0) { return; }

                if (!ItemDatabase.TryGetItem(itemID, out Item incoming) || incoming == null) { return; }
                string incomingName = incoming.gameObject.name;
                if (!_sourceNames.Contains(incomingName)) { return; }

                string targetName = ModConfig.Savage.PickupTargetItem.Value;
                // An empty target name, or a target unknown to ItemDatabase, leaves the item as it
                // was.
                if (string.IsNullOrEmpty(targetName)) { return; }
                if (!ItemDatabase.TryGetItem(targetName, out Item target) || target == null) { return; }
                // If the incoming item already is the target, nothing is rewritten or logged.
                if (itemID == target.itemID) { return; }

                itemID = target.itemID;
                Plugin.Log.LogInfo("[RollOfTheScout] 知识污染：" + character.characterName
                    + " 获得的 " + incomingName + " 被替换为 " + target.gameObject.name + "。");
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 知识污染·替换物品时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 骸骨：Prefix 在原方法读取 itemID 之前修改参数。拾取的潘多拉魔盒被替换为骸骨之书（BookOfBones），
    /// 同时重置实例数据以匹配书本耐久。只影响骸骨类的角色。
    /// </summary>
    public static class NecromancerPickupPatch
    {
        /// <summary>
        /// Both itemID and instanceData are ref, so the original method receives the book ID
        /// together with instance data that has been reset or newly created.
        /// </summary>
        public static void Prefix(Player __instance, ref ushort itemID, ref ItemInstanceData instanceData)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }
                // The config switch is checked first, before the character and item lookups.
                if (!ModConfig.Necromancer.BoxToBook.Value) { return; }

                Character character = __instance.character;
                if (character == null) { return; }
                if (HostClassManager.Instance.GetClassOf(character) != ClassType.Necromancer) { return; }

                if (!ItemDatabase.TryGetItem(ItemNames.PandorasBox, out Item boxInfo) || boxInfo == null) { return; }
                // Only an exact Pandora's Box ID is converted. Every other pickup by a Necromancer
                // is left alone.
                if (itemID != boxInfo.itemID) { return; }

                if (!ItemDatabase.TryGetItem(ItemNames.BookOfBones, out Item bookInfo) || bookInfo == null) { return; }
                itemID = bookInfo.itemID;
                // The ID is swapped before the data is reset, and the data is reset from the book
                // prefab so the counters never describe the old box.
                ResetInstanceDataToBook(ref instanceData, bookInfo);

                Plugin.Log.LogInfo("[RollOfTheScout] 骸骨：" + character.characterName
                    + " 拾取的潘多拉魔盒被转化为骸骨之书（已按书本重置耐久 = "
                    + (bookInfo.totalUses < 0 ? "无限(-1)" : bookInfo.totalUses.ToString()) + "）。");
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 骸骨·魔盒变书时异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the Pandora reset, this works on an ItemInstanceData that may be null, and it
        /// does not change the remaining-use percentage.
        /// </summary>
        private static void ResetInstanceDataToBook(ref ItemInstanceData data, Item bookPrefab)
        {
            // When the caller passed no data, a new record with a fresh GUID is created and
            // registered with ItemInstanceDataHandler. Through the ref, the original method then
            // uses it.
            if (data == null)
            {
                data = new ItemInstanceData(Guid.NewGuid());
                ItemInstanceDataHandler.AddInstanceData(data);
            }

            OptionableIntItemData useData = GetOrCreateEntry<OptionableIntItemData>(data, DataEntryKey.ItemUses);
            // As with the box reset, -1 is the unlimited marker: HasData is false and Value keeps
            // -1.
            useData.HasData = bookPrefab.totalUses != -1;
            useData.Value = bookPrefab.totalUses;

            IntItemData uses = GetOrCreateEntry<IntItemData>(data, DataEntryKey.Uses);
            uses.Value = 0;
        }

        /// <summary>
        /// Returns the existing entry for the key, or registers a new one, so the reset fills in
        /// entries that are missing and never adds a second entry for the same key.
        /// </summary>
        private static T GetOrCreateEntry<T>(ItemInstanceData data, DataEntryKey key) where T : DataEntryValue, new()
        {
            if (data.TryGetDataEntry<T>(key, out T existing) && existing != null) { return existing; }
            return data.RegisterNewEntry<T>(key);
        }
    }

    /// <summary>
    /// 转职项（可在配置 [General].ReclassItem 改）被吃下时，交给 HostClassManager 处理转职。
    /// </summary>
    public static class ReclassConsumePatch
    {
        /// <summary>
        /// The item is identified by its prefab name, which must equal the configured ReclassItem.
        /// The consumer is resolved only after the item matches, so other items cost only one
        /// database lookup.
        /// </summary>
        public static void Prefix(Item __instance, int consumerID)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }
                if (!ModConfig.General.ReclassEnabled.Value) { return; }

                string target = ModConfig.General.ReclassItem.Value;
                // An empty ReclassItem turns reclassing off even when ReclassEnabled is true.
                if (string.IsNullOrEmpty(target)) { return; }
                if (!ItemDatabase.TryGetItem(__instance.itemID, out Item info) || info == null) { return; }
                if (info.gameObject.name != target) { return; }

                PhotonView consumerView = PhotonNetwork.GetPhotonView(consumerID);
                if (consumerView == null) { return; }
                var consumer = consumerView.GetComponent<Character>();
                if (consumer == null || consumer.player == null) { return; }

                HostClassManager.Instance.OnReclassItemConsumed(consumer);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 转职·处理食用事件时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 执旗：插旗完成后，找到旗子所有者对应的角色并通知 HostClassManager。
    /// </summary>
    public static class CheckpointFlagPatch
    {
        /// <summary>
        /// As a postfix this runs after the original flag method has finished.
        /// </summary>
        public static void Postfix(CheckpointFlag __instance)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                PhotonView view = __instance.GetComponent<PhotonView>();
                // The flag's PhotonView owner is the Photon player used to find the character. A
                // flag with no owner is ignored.
                if (view == null || view.Owner == null) { return; }

                Character character = HostClassManager.Instance.FindCharacterOfPlayer(view.Owner);
                if (character == null) { return; }

                HostClassManager.Instance.OnCheckpointFlagPlanted(character);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 执旗·检测插旗时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 任何角色播放表情时触发，把表情名交给 HostClassManager。
    /// </summary>
    public static class EmotePatch
    {
        /// <summary>
        /// Empty emote names are dropped before HostClassManager is reached. All other names are
        /// forwarded unfiltered.
        /// </summary>
        public static void Postfix(CharacterAnimations __instance, string emoteName)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null || string.IsNullOrEmpty(emoteName)) { return; }
                if (HostClassManager.Instance == null) { return; }

                Character character = __instance.GetComponent<Character>();
                if (character == null) { return; }

                HostClassManager.Instance.OnEmotePlayed(character, emoteName);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 舞王·处理表情事件时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 不屑：抓钩命中后，以持钩者触发 OnChallengerHookedCharacter。
    /// </summary>
    public static class ChallengerHookPatch
    {
        /// <summary>
        /// Postfix on the rescue hook: the character holding the hook item is treated as the one
        /// who hooked someone.
        /// </summary>
        public static void Postfix(RescueHook __instance)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                Item parentItem = __instance.item;
                if (parentItem == null) { return; }

                // holderCharacter is passed as-is, without a null check here.
                HostClassManager.Instance.OnChallengerHookedCharacter(parentItem.holderCharacter);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 挑战者·不屑：处理抓钩命中时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 龙卷风选位：只有 targetParent 已设置时才让原方法运行。
    /// </summary>
    public static class TornadoPickTargetPatch
    {
        /// <summary>
        /// Harmony prefix: returning false skips the original target-picking method. It is skipped
        /// only when the private targetParent field reads as null.
        /// </summary>
        public static bool Prefix(Tornado __instance)
        {
            try
            {
                // If the field could not be found by reflection, the original always runs. This
                // patch does not check for the master client.
                if (__instance == null || TargetParentField == null) { return true; }
                Transform parent = TargetParentField.GetValue(__instance) as Transform;
                return parent != null;
            }
            catch
            {
                // Any reflection error also lets the original run, and nothing is logged.
                return true;
            }
        }

        /// <summary>
        /// Resolved once, when the class is first used. AccessTools.Field returns null when no
        /// field named targetParent exists, and the check above handles that.
        /// </summary>
        private static readonly FieldInfo TargetParentField =
            AccessTools.Field(typeof(Tornado), "targetParent");
    }

    /// <summary>
    /// Cooking prefix: runs before the original cooking method and passes the ItemCooking component
    /// to HostClassManager.OnItemCooked.
    /// </summary>
    public static class CookingFinishPatch
    {
        /// <summary>
        /// Because this is a prefix, the handler sees the item in the state it had before the
        /// original method ran.
        /// </summary>
        public static void Prefix(ItemCooking __instance)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                HostClassManager.Instance.OnItemCooked(__instance);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 烹饪·处理烤制完成事件时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 和平？：角色伸手抓取时触发 OnPacifistReachPressed，职业判断由 HostClassManager 负责。
    /// </summary>
    public static class PacifistReachPatch
    {
        /// <summary>
        /// Postfix, so the notification comes after the game's own grab handling for this
        /// CharacterGrabbing has run.
        /// </summary>
        public static void Postfix(CharacterGrabbing __instance)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                Character character = __instance.GetComponent<Character>();
                if (character == null) { return; }

                HostClassManager.Instance.OnPacifistReachPressed(character);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 和平？·处理右键事件时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 自恋：物品使用次数耗尽（剩余 0）时，通知 HostClassManager。
    /// </summary>
    public static class SunscreenUsePatch
    {
        /// <summary>
        /// The item reference is a private field of ItemActionBase that Action_ReduceUses inherits,
        /// so it is read by reflection.
        /// </summary>
        private static readonly FieldInfo ItemField = AccessTools.Field(typeof(ItemActionBase), "item");

        public static void Postfix(Action_ReduceUses __instance)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                // A missing field or a non-Item value gives null, and the patch exits.
                Item item = ItemField != null ? ItemField.GetValue(__instance) as Item : null;
                if (item == null) { return; }

                Character holder = item.holderCharacter;
                if (holder == null) { return; }

                OptionableIntItemData uses = item.GetData<OptionableIntItemData>(DataEntryKey.ItemUses);
                // Fires only when uses are tracked and exactly 0 remain. An item with 3 uses fires
                // on the third use and not on the first two, and unlimited items (HasData false)
                // never fire. No item type is checked here.
                if (uses == null || !uses.HasData || uses.Value != 0) { return; }

                HostClassManager.Instance.OnNarcissistSunscreenConsumed(item, holder);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 防晒喷雾·处理用完事件时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// Notifies HostClassManager whenever a character gains the sunscreen affliction, whether it is
    /// applied fresh or stacked onto an existing one.
    /// </summary>
    public static class NarcissistSunscreenStatusPatch
    {
        public static void OnAppliedPostfix(Affliction_Sunscreen __instance)
        {
            Handle(__instance);
        }

        public static void StackPostfix(Affliction_Sunscreen __instance)
        {
            Handle(__instance);
        }

        /// <summary>
        /// Shared body of both postfixes, so first application and stacking follow exactly the same
        /// path.
        /// </summary>
        private static void Handle(Affliction_Sunscreen affliction)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (affliction == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                Character character = affliction.character;
                if (character == null) { return; }

                HostClassManager.Instance.OnNarcissistSunscreenStatusGained(character);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 防晒状态·处理获得事件时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// Band pickup prefix: on the host, replaces a Band member's pickup with one of three bugles by
    /// configured weights, leaving blacklisted items and food unchanged.
    /// </summary>
    public static class BandPickupPatch
    {
        /// <summary>
        /// Nesting depth of PushSuppress calls. While it is above zero the prefix leaves every
        /// pickup untouched.
        /// </summary>
        private static int _suppress;
        private static string _blacklistRaw;
        private static readonly HashSet<string> _blacklist = new HashSet<string>();

        public static void PushSuppress() { _suppress++; }
        /// <summary>
        /// Never goes below zero, so an extra Pop cannot leave a later Push without effect.
        /// </summary>
        public static void PopSuppress() { if (_suppress > 0) { _suppress--; } }

        private static bool IsPickupBlacklisted(ushort itemID, out string itemName)
        {
            itemName = null;

            string raw = ModConfig.Band.InstrumentBlacklist.Value;
            if (raw != _blacklistRaw)
            {
                _blacklistRaw = raw;
                _blacklist.Clear();
                foreach (string n in WeightedPicker.ParseList(raw)) { _blacklist.Add(n); }
            }
            if (_blacklist.Count == 0) { return false; }

            if (!ItemDatabase.TryGetItem(itemID, out Item info) || info == null) { return false; }
            itemName = info.gameObject.name;
            return _blacklist.Contains(itemName);
        }

        public static void Prefix(Player __instance, ref ushort itemID)
        {
            try
            {
                // Suppression is checked before anything else, so it works on any client and for
                // any class.
                if (_suppress > 0) { return; }
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                Character character = __instance.character;
                if (character == null) { return; }
                if (HostClassManager.Instance.GetClassOf(character) != ClassType.Band) { return; }

                if (IsPickupBlacklisted(itemID, out string pickedName))
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 乐器：" + character.characterName
                        + " 拾取 " + pickedName + " 命中黑名单，保持原样。");
                    return;
                }

                // Food is recognised by an Action_RestoreHunger component on the prefab. Such
                // items are kept, and this check comes after the blacklist.
                if (ItemDatabase.TryGetItem(itemID, out Item picked) && picked != null
                    && picked.GetComponent<Action_RestoreHunger>() != null)
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 乐器：" + character.characterName
                        + " 拾取 " + picked.gameObject.name + " 为食物，保持原样。");
                    return;
                }

                // Negative weights count as 0. If all four are 0, the prefix returns before
                // building the pool and the item is never changed.
                int wNone = Mathf.Max(0, ModConfig.Band.InstrumentNoChangeWeight.Value);
                int wBugle = Mathf.Max(0, ModConfig.Band.InstrumentBugleWeight.Value);
                int wScout = Mathf.Max(0, ModConfig.Band.InstrumentScoutmasterWeight.Value);
                int wMagic = Mathf.Max(0, ModConfig.Band.InstrumentMagicWeight.Value);

                if (wNone == 0 && wBugle == 0 && wScout == 0 && wMagic == 0) { return; }

                // The entry with a null name is the no-change option. If Pick returns it, the
                // empty-name check below leaves the original item.
                var pool = new List<WeightedItem>
                {
                    new WeightedItem(null, wNone),
                    new WeightedItem(ItemNames.Bugle, wBugle),
                    new WeightedItem(ItemNames.BugleScoutmaster, wScout),
                    new WeightedItem(ItemNames.BugleMagic, wMagic),
                };

                string chosen = WeightedPicker.Pick(pool);
                if (string.IsNullOrEmpty(chosen)) { return; }
                if (!ItemDatabase.TryGetItem(chosen, out Item target) || target == null) { return; }
                // If the rolled bugle is the very item being picked up, nothing is rewritten or
                // logged.
                if (itemID == target.itemID) { return; }

                itemID = target.itemID;

                Plugin.Log.LogInfo("[RollOfTheScout] 乐器：" + character.characterName
                    + " 获得的物品被替换为 " + chosen + "。");
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 乐器·替换物品时异常：" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 刺杀：刺客从世界里拾取物品时，按概率把物品换成仪式匕首或吹箭筒；黑名单内的物品保持原样。
    /// </summary>
    public static class AssassinPickupPatch
    {
        /// <summary>
        /// A nesting counter, as in BandPickupPatch: items that the host itself gives pass through
        /// unchanged while any PushSuppress has no matching PopSuppress.
        /// </summary>
        private static int _suppress;
        /// <summary>
        /// Blacklist cache, parsed again only when the raw config string changes.
        /// </summary>
        private static string _blacklistRaw;
        private static readonly HashSet<string> _blacklist = new HashSet<string>();

        public static void PushSuppress() { _suppress++; }
        public static void PopSuppress() { if (_suppress > 0) { _suppress--; } }

        private static bool IsPickupBlacklisted(ushort itemID, out string itemName)
        {
            itemName = null;

            string raw = ModConfig.Assassin.PickupBlacklist.Value;
            if (raw != _blacklistRaw)
            {
                _blacklistRaw = raw;
                _blacklist.Clear();
                foreach (string n in WeightedPicker.ParseList(raw)) { _blacklist.Add(n); }
            }
            if (_blacklist.Count == 0) { return false; }

            if (!ItemDatabase.TryGetItem(itemID, out Item info) || info == null) { return false; }
            itemName = info.gameObject.name;
            return _blacklist.Contains(itemName);
        }

        /// <summary>
        /// Same ref itemID rewrite as the other pickup prefixes: changing itemID before the
        /// original runs changes which item the player receives.
        /// </summary>
        public static void Prefix(Player __instance, ref ushort itemID)
        {
            try
            {
                if (_suppress > 0) { return; }
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (__instance == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                Character character = __instance.character;
                if (character == null) { return; }
                if (HostClassManager.Instance.GetClassOf(character) != ClassType.Assassin) { return; }

                // The chance is not clamped. With 0.2, a roll below 0.2 goes on to the
                // replacement, and a value of 1 or more makes every roll pass.
                float chance = ModConfig.Assassin.PickupDaggerChance.Value;
                if (chance <= 0f || UnityEngine.Random.value >= chance) { return; }

                // The chance roll comes before the blacklist check, so blacklisted pickups are
                // logged only on rolls that would otherwise have replaced them.
                if (IsPickupBlacklisted(itemID, out string pickedName))
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 刺杀：" + character.characterName
                        + " 拾取 " + pickedName + " 命中黑名单，保持原样。");
                    return;
                }

                // Negative weights count as 0. If both are 0 the item is never changed.
                var pool = new List<WeightedItem>
                {
                    new WeightedItem(ItemNames.RitualDagger, Mathf.Max(0, ModConfig.Assassin.PickupDaggerWeight.Value)),
                    new WeightedItem(ItemNames.Blowgun, Mathf.Max(0, ModConfig.Assassin.PickupBlowgunWeight.Value)),
                };

                string chosen = WeightedPicker.Pick(pool);
                if (string.IsNullOrEmpty(chosen)) { return; }
                if (!ItemDatabase.TryGetItem(chosen, out Item target) || target == null) { return; }
                // If the rolled weapon is the item being picked up, the pickup is left unchanged.
                if (itemID == target.itemID) { return; }

                itemID = target.itemID;

                Plugin.Log.LogInfo("[RollOfTheScout] 刺杀：" + character.characterName
                    + " 拾取的物品被替换为 " + chosen + "。");
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 刺杀·替换物品时异常：" + ex.Message);
            }
        }
    }

    /// <summary>号角开始吹响（BugleSFX.StartToot）时，把吹奏者和号角名交给 HostClassManager。</summary>
    public static class BandBuglePatch
    {
        public static void StartTootPostfix(BugleSFX __instance)
        {
            Handle(__instance);
        }

        /// <summary>
        /// Works out who is playing and which bugle, then calls OnBandBlowStarted. itemName stays
        /// null if the object has no Item component.
        /// </summary>
        private static void Handle(BugleSFX sfx)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                if (sfx == null) { return; }
                if (HostClassManager.Instance == null) { return; }

                Item item = sfx.GetComponent<Item>();
                Character character = item != null ? item.holderCharacter : null;

                // When nobody holds the bugle item, the owner of its PhotonView is used as the
                // player. If no character is found either way, nothing is reported.
                if (character == null)
                {
                    var owner = sfx.photonView != null ? sfx.photonView.Owner : null;
                    if (owner == null) { return; }
                    character = HostClassManager.Instance.FindCharacterOfPlayer(owner);
                }
                if (character == null) { return; }

                // The prefab name from ItemDatabase is used when the ID is known, and the object's
                // own name otherwise.
                string itemName = null;
                if (item != null)
                {
                    if (ItemDatabase.TryGetItem(item.itemID, out Item info) && info != null)
                    {
                        itemName = info.gameObject.name;
                    }
                    else
                    {
                        itemName = item.gameObject.name;
                    }
                }

                HostClassManager.Instance.OnBandBlowStarted(character, itemName);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 演奏·处理吹响事件时异常：" + ex.Message);
            }
        }
    }
    /// <summary>攀登到达下一关（MapHandler.GoToSegment）时，通知 HostClassManager 重新发放每关物品。</summary>
    public static class NewLevelPatch
    {
        /// <summary>
        /// Only the master client notifies. If HostClassManager.Instance is null, the call is
        /// skipped.
        /// </summary>
        public static void Postfix()
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                HostClassManager.Instance?.NotifyNewLevel();
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 新关卡·通知时异常：" + ex.Message);
            }
        }
    }

    /// <summary>古老雕像被使用（RespawnChest.SpawnItems）、复活任何人之前，把雕像和生成点交给 HostClassManager。</summary>
    public static class AncientStatuePatch
    {
        /// <summary>
        /// As a prefix this passes the spawn spots before the original method uses them.
        /// </summary>
        public static void Prefix(RespawnChest __instance, List<Transform> spawnSpots)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                HostClassManager.Instance?.OnAncientStatueUsed(__instance, spawnSpots);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 神启·雕像使用时异常：" + ex.Message);
            }
        }
    }

    /// <summary>游戏的复活 RPC（Character.RPCA_ReviveAtPosition）前后，通知 HostClassManager 记录并恢复诅咒与石化。</summary>
    public static class RevivePatch
    {
        /// <summary>
        /// Prefix and Postfix bracket the game's revive: NotifyBeforeRevive must run before it and
        /// NotifyAfterRevive after it. Each has its own try block, so a failure in one does not
        /// stop the other.
        /// </summary>
        public static void Prefix(Character __instance)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                HostClassManager.Instance?.NotifyBeforeRevive(__instance);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 复活·记录状态时异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Runs after the original revive has completed, on the master client only.
        /// </summary>
        public static void Postfix(Character __instance)
        {
            try
            {
                if (!PhotonNetwork.IsMasterClient) { return; }
                HostClassManager.Instance?.NotifyAfterRevive(__instance);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("[RollOfTheScout] 复活·恢复状态时异常：" + ex.Message);
            }
        }
    }
}
