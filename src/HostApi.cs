/*
 * Helpers that act on characters in a Photon room: status changes, stamina boosts, petrify, item
 * and backpack grants, world item spawns, player identity keys and character lists. Status,
 * stamina and petrify writes check whether this client owns the character's PhotonView. If it
 * does, they call the game method directly; otherwise they send the matching RPC only to that
 * view's owner. Every status change ends in SendStatuses as one float array indexed by status
 * type, and the single, pair and triple helpers differ only in how they pack that array. Item
 * grants require the master client, and each wraps Player.AddItem in a paired AssassinPickupPatch
 * push and pop. The only mutable shared state is the ExtraStaminaAdjust hook.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Zorro.Core;

namespace RollOfTheScout
{
    /// <summary>
    /// 房主权威的便捷静态 API —— 自动区分本地控制与远程角色。
    /// </summary>
    public static class HostApi
    {
        /// <summary>
        /// 数值状态数组长度（与游戏内部约定一致）= 15。
        /// </summary>
        public const int StatusArrayLength = 15;

        /// <summary>
        /// “增加额外体力”：本地控制时直接调用，否则向拥有者发送游戏内置 MoraleBoost RPC。
        /// </summary>
        public static void BoostExtraStamina(Character target, float amount)
        {
            if (target == null) return;
            // The hook runs before the zero test, so a hook that returns 0 cancels the boost
            // completely; for example, 10 adjusted to 0 sends nothing.
            if (ExtraStaminaAdjust != null)
                amount = ExtraStaminaAdjust(target, amount);
            if (Mathf.Approximately(amount, 0f)) return;

            PhotonView pv = target.photonView;
            if (pv == null) return;

            // The owner runs MoraleBoost directly, and remote targets get the same method by name
            // with the same two arguments, so both paths apply the same boost.
            if (pv.IsMine)
            {
                target.MoraleBoost(amount, 1);
                return;
            }

            // A view with no owner drops the boost; the RPC is addressed to the owner alone, not
            // broadcast to all clients.
            Photon.Realtime.Player owner = pv.Owner;
            if (owner == null) return;
            pv.RPC("MoraleBoost", owner, amount, 1);
        }

        /// <summary>体力加持调整钩子，未挂接为 null（此时不生效）</summary>
        public static Func<Character, float, float> ExtraStaminaAdjust;

        /// <summary>
        /// “减少自身状态”：<strong>仅当本地控制该角色时</strong>调用。
        /// </summary>
        public static bool TrySubtractStatusLocalOnly(Character target, CharacterAfflictions.STATUSTYPE type, float amount)
        {
            // Only positive amounts on the owning client are accepted, and nothing is sent over
            // the network; the bool lets callers branch on whether the subtraction happened.
            if (target == null || amount <= 0f) return false;
            PhotonView pv = target.photonView;
            if (pv == null || !pv.IsMine) return false;
            if (target.refs == null || target.refs.afflictions == null) return false;
            target.refs.afflictions.SubtractStatus(type, amount);
            return true;
        }

        /// <summary>施加一笔状态（负数为减免），经 <see cref="SendStatuses"/> 发送。</summary>
        public static void ApplyStatus(Character target, CharacterAfflictions.STATUSTYPE type, float amount)
        {
            // Zero amounts and type indices outside 0..StatusArrayLength-1 are dropped here, so
            // the pair and triple helpers can fall back to this call safely. For type index 3 and
            // amount 0.2, the array is all zeros except data[3] = 0.2.
            if (target == null || Mathf.Approximately(amount, 0f)) return;
            int idx = (int)type;
            if (idx < 0 || idx >= StatusArrayLength) return;
            var data = new float[StatusArrayLength];
            data[idx] = amount;
            SendStatuses(target, data);
        }

        /// <summary>
        /// Sends both amounts in one array when both are nonzero, in range and of different types;
        /// in every other case it falls back to separate ApplyStatus calls, which can mean two
        /// network messages.
        /// </summary>
        public static void ApplyStatusPair(
            Character target,
            CharacterAfflictions.STATUSTYPE typeA, float amountA,
            CharacterAfflictions.STATUSTYPE typeB, float amountB)
        {
            bool hasA = !Mathf.Approximately(amountA, 0f);
            bool hasB = !Mathf.Approximately(amountB, 0f);
            // If both amounts are approximately zero, nothing is sent; if only one is nonzero, it
            // goes alone through ApplyStatus.
            if (!hasA && !hasB) return;
            if (!hasB)
            {
                ApplyStatus(target, typeA, amountA);
                return;
            }
            if (!hasA)
            {
                ApplyStatus(target, typeB, amountB);
                return;
            }

            // The null check is needed only on this packing path, because the ApplyStatus
            // fallbacks above check the target themselves.
            if (target == null) return;
            int ia = (int)typeA, ib = (int)typeB;
            // When both types are the same, packing would let B overwrite A, so two separate sends
            // keep both amounts; for example, two entries of index 2 with 0.1 and 0.3 become two
            // arrays. If A is out of range, its ApplyStatus is a no-op and only B is sent.
            if (ia == ib || ia < 0 || ia >= StatusArrayLength)
            {
                ApplyStatus(target, typeA, amountA);
                ApplyStatus(target, typeB, amountB);
                return;
            }

            // At this point A is valid and B is out of range, so the B call does nothing and only
            // A is sent.
            if (ib < 0 || ib >= StatusArrayLength)
            {
                ApplyStatus(target, typeB, amountB);
                ApplyStatus(target, typeA, amountA);
                return;
            }

            // Both indices are distinct and valid, so a single array carries both amounts in one
            // send.
            var data = new float[StatusArrayLength];
            data[ia] = amountA;
            data[ib] = amountB;
            SendStatuses(target, data);
        }

        /// <summary>
        /// Each entry counts only when its amount is nonzero and its index is in range. Entries
        /// that fail either test are left out rather than causing an error.
        /// </summary>
        public static void ApplyStatuses(
            Character target,
            CharacterAfflictions.STATUSTYPE typeA, float amountA,
            CharacterAfflictions.STATUSTYPE typeB, float amountB,
            CharacterAfflictions.STATUSTYPE typeC, float amountC)
        {
            int ia = (int)typeA, ib = (int)typeB, ic = (int)typeC;
            bool hasA = !Mathf.Approximately(amountA, 0f) && ia >= 0 && ia < StatusArrayLength;
            bool hasB = !Mathf.Approximately(amountB, 0f) && ib >= 0 && ib < StatusArrayLength;
            bool hasC = !Mathf.Approximately(amountC, 0f) && ic >= 0 && ic < StatusArrayLength;
            bool anyEffective = hasA || hasB || hasC;
            // Duplicates are tested on the raw indices, including entries that are zero or out of
            // range. If A and C share a type but C's amount is 0, the code still takes the
            // one-send-per-entry fallback below.
            bool dup = ia == ib || ia == ic || ib == ic;
            if (anyEffective && target != null && !dup)
            {
                var data = new float[StatusArrayLength];
                if (hasA) data[ia] = amountA;
                if (hasB) data[ib] = amountB;
                if (hasC) data[ic] = amountC;
                SendStatuses(target, data);
                return;
            }

            // The fallback also covers a null target, where each ApplyStatus returns early, and
            // the case with no effective entries, where nothing is sent.
            if (hasA) ApplyStatus(target, typeA, amountA);
            if (hasB) ApplyStatus(target, typeB, amountB);
            if (hasC) ApplyStatus(target, typeC, amountC);
        }

        /// <summary>直接发送一个长度 = StatusArrayLength 的 float[]：本地控制直接应用，否则 RPC 给拥有者。</summary>
        public static void SendStatuses(Character target, float[] data)
        {
            if (target == null || data == null) return;
            PhotonView view = target.photonView;
            if (view == null) return;

            // The owner applies the array itself. Remote targets get it wrapped in an object[] so
            // the array travels as the single RPC parameter.
            if (view.IsMine)
            {
                target.refs.afflictions.ApplyStatusesFromFloatArray(data);
                return;
            }

            Photon.Realtime.Player owner = view.Owner;
            if (owner == null) return;
            view.RPC("RPC_ApplyStatusesFromFloatArray", owner, new object[] { data });
        }

        /// <summary>统一的物品授予入口，仅房主调用。</summary>
        /// <param name="target">正在被授予物品的 Character（多人下可以给任意玩家加物品）</param>
        /// <param name="prefabName">物品 prefab 名（与 <c>ItemDatabase</c> 匹配）</param>
        /// <param name="slot">成功添加后返回生成的 ItemSlot（失败时为 null）</param>
        /// <returns>是否成功添加</returns>
        public static bool GiveItem(Character target, string prefabName, out ItemSlot slot)
        {
            // The out slot is cleared first, so every early return reports null.
            slot = null;
            if (target == null || string.IsNullOrEmpty(prefabName)) return false;
            // A non-master caller gets false before any lookup or side effect.
            if (!PhotonNetwork.IsMasterClient) return false;

            Item item;
            if (!ItemDatabase.TryGetItem(prefabName, out item) || item == null)
            {
                Plugin.Log.LogWarning($"[HostApi] 未找到物品预制体：{prefabName}");
                return false;
            }

            Player player = target.player;
            if (player == null) return false;

            // The suppression is popped in finally, so an exception in AddItem cannot leave it
            // pushed. Push and Pop must stay paired here and in every other grant method.
            Patches.AssassinPickupPatch.PushSuppress();
            try
            {
                // AddItem's result is returned as it is. Unlike GiveItemToInventorySlots, there is
                // no empty-slot or backpack check here.
                return player.AddItem(item.itemID, null, out slot);
            }
            finally
            {
                Patches.AssassinPickupPatch.PopSuppress();
            }
        }

        /// <summary>
        /// 向物品栏空格发放物品（背包类道具跳过）。
        /// 仅房主调用；无空格返回 false。
        /// </summary>
        public static bool GiveItemToInventorySlots(Character target, string prefabName, out ItemSlot slot)
        {
            slot = null;
            if (string.IsNullOrEmpty(prefabName)) return false;
            Item item;
            if (!ItemDatabase.TryGetItem(prefabName, out item) || item == null) { Plugin.Log.LogWarning($"[HostApi] 未找到物品预制体：{prefabName}"); return false; }
            // Null target and master-client checks happen in the Item overload, after the name has
            // been resolved.
            return GiveItemToInventorySlots(target, item, out slot);
        }

        public static bool GiveItemToInventorySlots(Character target, Item itemPrefab, out ItemSlot slot)
        {
            slot = null;
            if (target == null || itemPrefab == null) return false;
            if (!PhotonNetwork.IsMasterClient) return false;
            Player player = target.player;
            if (player == null) return false;

            // Backpack prefabs are rejected before the inventory is examined, so a backpack never
            // reaches AddItem through this method.
            if (itemPrefab is Backpack) {
                Plugin.Log.LogWarning($"[HostApi] 物品 {itemPrefab.name} 属于背包类，无法放入物品栏，已跳过。");
                return false;
            }

            // With no empty entry in itemSlots, this returns false without calling AddItem at all.
            if (!HasEmptyItemSlot(player)) return false;

            Patches.AssassinPickupPatch.PushSuppress();
            try
            {
                return player.AddItem(itemPrefab.itemID, null, out slot);
            }
            finally
            {
                Patches.AssassinPickupPatch.PopSuppress();
            }
        }

        /// <summary>
        /// 强制发放到物品栏：先校验全部物品，再清空目标 itemSlots 的前若干格，把 prefabNames 依次放入。
        /// 全部成功返回 true。仅房主调用。
        /// </summary>
        public static bool ForceGiveItemsToInventorySlots(Character target, IList<string> prefabNames)
        {
            if (target == null || !PhotonNetwork.IsMasterClient) return false;
            if (prefabNames == null || prefabNames.Count == 0) return false;
            Player player = target.player;
            if (player == null) return false;
            ItemSlot[] slots = player.itemSlots;
            if (slots == null || slots.Length == 0) return false;

            // Only the first min(names, slots) entries are handled; for example, 5 names and 4
            // slots means the fifth name is ignored.
            int count = Math.Min(prefabNames.Count, slots.Length);
            // Every item is validated before any slot is touched, so one unknown or backpack name
            // leaves the whole inventory unchanged.
            for (int i = 0; i < count; i++)
            {
                Item item;
                if (!ItemDatabase.TryGetItem(prefabNames[i], out item) || item == null)
                {
                    Plugin.Log.LogWarning($"[HostApi] 强制发放：未找到物品预制体：{prefabNames[i]}");
                    return false;
                }
                if (item is Backpack)
                {
                    Plugin.Log.LogWarning($"[HostApi] 强制发放：物品 {item.name} 属于背包类，无法放入物品栏。");
                    return false;
                }
            }

            // Slots are emptied with ItemSlot.EmptyOut directly, not with the Player.EmptySlot
            // call used by the removal methods.
            for (int i = 0; i < count; i++)
                slots[i].EmptyOut();

            int success = 0;
            // Each grant repeats the lookup and needs an empty slot. AddItem decides where each
            // item lands, so the item for name i need not end up in slot i.
            for (int i = 0; i < count; i++)
            {
                if (GiveItemToInventorySlots(target, prefabNames[i], out _)) success++;
            }
            // Partial success returns false, but items already given stay in the inventory.
            return success == count;
        }

        /// <summary>
        /// 强制发放物品（不检查空格，直接走 player.AddItem）。
        /// 仅房主调用；背包类道具不走此通道。
        /// </summary>
        public static bool GiveItemForceHold(Character target, string prefabName, out ItemSlot slot)
        {
            slot = null;
            if (target == null || string.IsNullOrEmpty(prefabName)) return false;
            if (!PhotonNetwork.IsMasterClient) return false;

            Item item;
            if (!ItemDatabase.TryGetItem(prefabName, out item) || item == null)
            {
                Plugin.Log.LogWarning($"[HostApi] 未找到物品预制体：{prefabName}");
                return false;
            }

            Player player = target.player;
            if (player == null) return false;

            if (item is Backpack)
            {
                Plugin.Log.LogWarning($"[HostApi] 物品 {item.name} 属于背包类，无法走此发放通道。");
                return false;
            }

            // This uses the same suppression pairing as GiveItem, with the result captured so the
            // hold step below can run after the pop.
            Patches.AssassinPickupPatch.PushSuppress();
            bool added;
            try
            {
                added = player.AddItem(item.itemID, null, out slot);
            }
            finally
            {
                Patches.AssassinPickupPatch.PopSuppress();
            }

            // A grant that reports success but yields no slot is treated as a failure.
            if (!added || slot == null) return false;

            // 若该物品落入第二持有槽（itemSlotID = 250），向拥有者发送 OnPickupAccepted 完成手持。
            if (slot.itemSlotID == 250)
            {
                // The RPC is sent on the character's view but addressed to the owner of the
                // player's view. If either is missing, the RPC is skipped, yet the item stays
                // added and true is still returned.
                PhotonView characterView = target.refs != null ? target.refs.view : null;
                Photon.Realtime.Player owner = target.player != null && target.player.photonView != null
                    ? target.player.photonView.Owner : null;
                if (characterView != null && owner != null)
                {
                    characterView.RPC("OnPickupAccepted", owner, slot.itemSlotID);
                }
            }

            return true;
        }

        /// <summary>物品栏是否存在可写入的空格。</summary>
        public static bool HasEmptyItemSlot(Character target)
        {
            // Returns false for a missing target or player; otherwise it defers to the private
            // scan.
            if (target == null || target.player == null) return false;
            return HasEmptyItemSlot(target.player);
        }

        /// <summary>角色物品栏是否已初始化（itemSlots 非空）。</summary>
        public static bool IsInventoryReady(Character target)
        {
            // This checks only that itemSlots exists, not that any slot is empty.
            if (target == null) return false;
            Player player = target.player;
            return player != null && player.itemSlots != null;
        }

        /// <summary>
        /// Null entries are skipped, and the scan returns on the first empty slot.
        /// </summary>
        private static bool HasEmptyItemSlot(Player inventory)
        {
            ItemSlot[] slots = inventory.itemSlots;
            if (slots == null) return false;
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null && slots[i].IsEmpty()) return true;
            }
            return false;
        }

        /// <summary>
        /// 按 prefab 名清空 itemSlots 中<strong>所有匹配</strong>的物品（含第二持有槽），返回清空数量。仅房主调用。
        /// </summary>
        public static int RemoveItemsFromInventorySlots(Character target, string prefabName)
        {
            if (target == null || target.player == null) return 0;
            if (!PhotonNetwork.IsMasterClient) return 0;
            if (string.IsNullOrEmpty(prefabName)) return 0;

            Item item;
            // Unknown prefabs return 0 without logging, unlike the grant methods.
            if (!ItemDatabase.TryGetItem(prefabName, out item) || item == null) return 0;

            Player player = target.player;
            int cleared = 0;

            // 1) 主物品栏（itemSlots 数组里所有匹配格）
            ItemSlot[] slots = player.itemSlots;
            if (slots != null)
            {
                // A byte index matches the Optionable<byte> that EmptySlot takes.
                for (byte i = 0; i < slots.Length; i++)
                {
                    ItemSlot s = slots[i];
                    if (s == null || s.IsEmpty()) continue;
                    Item slotItem = s.prefab;
                    if (slotItem == null) continue;
                    // Matching is by itemID, so every copy of the same item counts. With the same
                    // item in slots 0 and 2, both are emptied and cleared is 2.
                    if (slotItem.itemID != item.itemID) continue;
                    player.EmptySlot(Optionable<byte>.Some(i), true);
                    cleared++;
                }
            }

            // 2) 第二持有槽 tempFullSlot（itemSlotID = 250）
            ItemSlot temp = player.tempFullSlot;
            // The temp slot is checked separately because it is not in itemSlots. It uses the same
            // itemID match and can add one more to the count.
            if (temp != null && !temp.IsEmpty() && temp.prefab != null
                && temp.prefab.itemID == item.itemID)
            {
                player.EmptySlot(Optionable<byte>.Some(250), true);
                cleared++;
            }

            return cleared;
        }

        /// <summary>
        /// 把目标角色身上的背包槽清空（走 Player.EmptySlot 的网络通道）。仅房主调用。
        /// 槽已为空返回 false。
        /// </summary>
        public static bool RemoveBackpack(Character target)
        {
            if (target == null || target.player == null) return false;
            if (!PhotonNetwork.IsMasterClient) return false;
            Player player = target.player;
            // An empty or missing backpack slot returns false, so callers can tell that nothing
            // was removed.
            if (player.backpackSlot == null || player.backpackSlot.IsEmpty()) return false;
            player.EmptySlot(Optionable<byte>.Some(3), true);
            return true;
        }

        public static bool HasBackpack(Character target)
        {
            // This is a read only, with no master-client check, so any client may call it.
            if (target == null || target.player == null) return false;
            Player player = target.player;
            if (player.backpackSlot == null) return false;
            return !player.backpackSlot.IsEmpty();
        }

        /// <summary>给玩家装备一个背包。
        /// 仅房主调用 —— 内部的 Player.AddItem 会走房主权威的拾取管线。</summary>
        /// <param name="target">目标角色</param>
        /// <param name="prefabNames">背包初始物品 prefab 名列表（最多 4 个）</param>
        public static bool EquipBackpack(Character target, IList<string> prefabNames)
            => EquipBackpack(target, ItemNames.Backpack, prefabNames);

        /// <summary>指定背包 prefab 名的装备重载。</summary>
        public static bool EquipBackpack(Character target, string backpackPrefab, IList<string> prefabNames)
        {
            if (target == null || !PhotonNetwork.IsMasterClient) return false;
            Player player = target.player;
            if (player == null || player.backpackSlot == null) return false;

            // A missing or unknown name falls back to ItemNames.Backpack. The second lookup then
            // guards against the default itself being missing.
            if (string.IsNullOrEmpty(backpackPrefab) || !ItemDatabase.TryGetItem(backpackPrefab, out _)) backpackPrefab = ItemNames.Backpack;
            Item bpItem;
            if (!ItemDatabase.TryGetItem(backpackPrefab, out bpItem) || bpItem == null)
            {
                Plugin.Log.LogWarning($"[HostApi] 未找到背包预制体：{backpackPrefab}");
                return false;
            }

            // The instance data, including the child item entries, is built before the slot is
            // touched and handed to AddItem with the backpack ID.
            ItemInstanceData data = BuildBackpackInstanceData(prefabNames);

            // 背包已装备时，先强制腾空背包槽，避免 AddItem 因"已有背包"拒绝。
            if (!player.backpackSlot.IsEmpty()) player.backpackSlot.EmptyOut();

            // AddItem's result decides success; a backpack slot emptied above stays empty if this
            // fails.
            return player.AddItem(bpItem.itemID, data, out _);
        }

        /// <summary>构造背包实例数据：最多放入 4 个初始物品，跳过空名与未找到的 prefab。</summary>
        private static ItemInstanceData BuildBackpackInstanceData(IList<string> prefabNames)
        {
            // Each instance data object gets a fresh Guid and is registered with
            // ItemInstanceDataHandler before use. The container entry is registered under
            // DataEntryKey.Backpack.
            ItemInstanceData data = new ItemInstanceData(Guid.NewGuid());
            ItemInstanceDataHandler.AddInstanceData(data);
            BackpackData bp = data.RegisterNewEntry<BackpackData>(DataEntryKey.Backpack);
            int placed = 0;
            if (prefabNames != null)
            {
                foreach (string prefabName in prefabNames)
                {
                    // placed counts only successful adds, so skipped names do not use up a
                    // position. For the names "", X, an unknown name, Y, Z, W, V, the result is X
                    // at 0, Y at 1, Z at 2 and W at 3, and V is dropped.
                    if (placed >= 4) break;
                    if (string.IsNullOrEmpty(prefabName)) continue;
                    Item itemProto;
                    if (!ItemDatabase.TryGetItem(prefabName, out itemProto) || itemProto == null)
                    {
                        Plugin.Log.LogWarning($"[HostApi] 背包物品未找到：{prefabName}");
                        continue;
                    }
                    ItemInstanceData child = new ItemInstanceData(Guid.NewGuid());
                    ItemInstanceDataHandler.AddInstanceData(child);
                    bp.AddItem(itemProto, child, (byte)placed);
                    placed++;
                }
            }
            return data;
        }

        /// <summary>随机抽一个"神秘"道具 prefab。
        /// 优先读 ModConfig.Leader.DivineItemPool：非空时从配置池中随机抽一个；
        /// 否则退回全数据库按 itemTags 随机抽取。</summary>
        public static Item PickRandomMysticalPrefab()
        {
            // 1) 配置池优先
            List<string> pool = WeightedPicker.ParseList(ModConfig.Leader.DivineItemPool.Value);
            // When the configured pool is non-empty but none of its names resolve, the method
            // returns null instead of falling back to the database.
            if (pool.Count > 0)
            {
                var found = new List<Item>();
                foreach (string name in pool)
                {
                    Item p;
                    if (ItemDatabase.TryGetItem(name, out p) && p != null) found.Add(p);
                    else Plugin.Log.LogWarning($"[HostApi] 神启物品池中未找到物品，已跳过：{name}");
                }
                if (found.Count == 0) return null;
                // Random.Range with int bounds excludes the upper bound, so each found item is
                // equally likely.
                return found[UnityEngine.Random.Range(0, found.Count)];
            }

            // 2) 退回：全数据库 Mystical 随机
            var db = ItemDatabase.Instance;
            if (db == null || db.Objects == null) return null;
            var candidates = new List<Item>();
            foreach (Item p in db.Objects)
            {
                if (p == null) continue;
                // A candidate must carry the Mystical tag and neither the BackpackItem nor the
                // NoInventory tag.
                if (!p.itemTags.HasFlag(Item.ItemTags.Mystical)) continue;
                if (p.itemTags.HasFlag(Item.ItemTags.BackpackItem)) continue;
                if (p.itemTags.HasFlag(Item.ItemTags.NoInventory)) continue;
                candidates.Add(p);
            }
            if (candidates.Count == 0) return null;
            return candidates[UnityEngine.Random.Range(0, candidates.Count)];
        }

        /// <summary>用 <see cref="PickRandomMysticalPrefab"/> 抽一件并经 <see cref="GiveItemToInventorySlots(Character, Item, out ItemSlot)"/> 放入目标物品栏。</summary>
        public static bool GiveRandomMysticalItemToInventory(Character target, out string prefabName)
        {
            prefabName = null;
            Item proto = PickRandomMysticalPrefab();
            if (proto == null) return false;
            // prefabName is set only after a successful grant, so it stays null on any failure.
            if (!GiveItemToInventorySlots(target, proto, out _)) return false;
            prefabName = proto.name;
            return true;
        }

        /// <summary>在离 fallbackOrigin 最近的篝火旁生成一件固定（kinematic）道具。仅房主调用。</summary>
        public static UnityEngine.GameObject SpawnItemFixedNearCampfire(string prefabName, UnityEngine.Vector3 fallbackOrigin)
        {
            if (!PhotonNetwork.IsMasterClient || string.IsNullOrEmpty(prefabName)) return null;
            Item itemProto;
            if (!ItemDatabase.TryGetItem(prefabName, out itemProto) || itemProto == null) return null;
            // The spawn point is chosen before instantiation, and the same point is reused to pin
            // the item.
            UnityEngine.Vector3 pos = FindGroundNearCampfire(fallbackOrigin);
            // The Photon resource path is the prefab name under 0_Items/, so the name must match
            // that resource folder as well as ItemDatabase.
            var go = PhotonNetwork.Instantiate($"0_Items/{prefabName}", pos, UnityEngine.Quaternion.identity);
            if (go == null) return null;
            var item = go.GetComponent<Item>();
            // The item is made kinematic over the network at the spawn point with identity
            // rotation, so it stays where it was placed.
            if (item != null) item.SetKinematicNetworked(true, pos, UnityEngine.Quaternion.identity);
            return go;
        }

        /// <summary>在场景内所有篝火中找离 position 最近的一个；没有返回 null。</summary>
        private static Campfire FindNearestCampfire(UnityEngine.Vector3 position)
        {
            Campfire nearest = null;
            float best = float.MaxValue;
            // Resources.FindObjectsOfTypeAll also returns inactive objects and assets. The
            // scene.IsValid test below keeps only instances that are in a loaded scene.
            Campfire[] fires = UnityEngine.Resources.FindObjectsOfTypeAll<Campfire>();
            if (fires == null) return null;
            for (int i = 0; i < fires.Length; i++)
            {
                Campfire fire = fires[i];
                if (fire == null) continue;
                if (!fire.gameObject.scene.IsValid()) continue;  // 跳过未在场景中的预制体
                float dist = UnityEngine.Vector3.Distance(fire.transform.position, position);
                // The strict less-than keeps the first fire found when two are equally far away.
                if (dist < best)
                {
                    best = dist;
                    nearest = fire;
                }
            }
            return nearest;
        }

        /// <summary>取最近篝火（无篝火则用 fallbackOrigin）周围 2m 的随机方向点，向下射线贴地后略微抬高。</summary>
        private static UnityEngine.Vector3 FindGroundNearCampfire(UnityEngine.Vector3 fallbackOrigin)
        {
            UnityEngine.Vector3 center = fallbackOrigin;
            Campfire fire = FindNearestCampfire(fallbackOrigin);
            if (fire != null) center = fire.transform.position;

            // The random direction is flattened to the horizontal plane. If flattening leaves
            // almost nothing, such as (0, 0.7, 0), forward is used so Normalize never sees a zero
            // vector.
            UnityEngine.Vector3 dir = UnityEngine.Random.insideUnitSphere;
            dir.y = 0f;
            if (dir.sqrMagnitude < 0.0001f) dir = UnityEngine.Vector3.forward;
            dir.Normalize();

            UnityEngine.Vector3 pos = center + dir * 2f;
            UnityEngine.RaycastHit hit;
            // The ray starts 4 m above the ring point and travels 12 m down through all layers
            // (-1), ignoring triggers. It finds ground between 4 m above and 8 m below the point;
            // on a miss, the unadjusted point is kept.
            if (UnityEngine.Physics.Raycast(pos + UnityEngine.Vector3.up * 4f, UnityEngine.Vector3.down, out hit, 12f, -1, UnityEngine.QueryTriggerInteraction.Ignore))
                pos = hit.point;
            // The small lift keeps the item from spawning exactly on the hit surface.
            return pos + UnityEngine.Vector3.up * 0.05f;
        }

        /// <summary>
        /// SpawnItemAtFeet refuses to spawn within 250 units of this fixed point.
        /// </summary>
        private static readonly UnityEngine.Vector3 DeathSentinelPosition = new UnityEngine.Vector3(0f, 5000f, -5000f);

        /// <summary>短流程临时生成点：Y = -500 处于角色到不了的地下。</summary>
        private static readonly UnityEngine.Vector3 TransientSpawnPosition = new UnityEngine.Vector3(0f, -500f, 0f);

        /// <summary>候选角色身份键（按优先级排序）。
        /// 顺序：①账号 UserId ②玩家自定义属性 UserID ③角色数据 userID ④ActorNumber。
        /// 同一玩家可能产生多个候选键。</summary>
        public static void FillStableIdCandidates(Character target, List<string> into)
        {
            if (into == null) return;
            PhotonView view = target != null ? target.photonView : null;
            Photon.Realtime.Player owner = view != null ? view.Owner : null;

            // Keys are added in priority order with no deduplication, so the same "u:" key can
            // appear more than once when several sources agree.
            if (owner != null && !string.IsNullOrEmpty(owner.UserId)) into.Add("u:" + owner.UserId);

            string userIdField = UserPropertyId(owner);
            if (!string.IsNullOrEmpty(userIdField)) into.Add(userIdField);

            if (target != null && target.data != null && !string.IsNullOrEmpty(target.data.userID))
                into.Add("u:" + target.data.userID);

            // The ActorNumber key is added whenever there is an owner, so the list is never empty
            // while an owner exists.
            if (owner != null) into.Add("a:" + owner.ActorNumber);
        }

        /// <summary>同 <see cref="FillStableIdCandidates(Character, List&lt;string&gt;)"/>，
        /// 取最优先的一个；无可用键返回 null。</summary>
        public static string StableId(Character target)
        {
            // A capacity of 4 matches the most keys FillStableIdCandidates can add.
            var candidates = new List<string>(4);
            FillStableIdCandidates(target, candidates);
            return candidates.Count > 0 ? candidates[0] : null;
        }

        /// <summary>按 Photon 玩家取身份键：UserId → 自定义属性 UserID → ActorNumber。</summary>
        public static string StableId(Photon.Realtime.Player owner)
        {
            if (owner == null) return null;
            // This uses the same priority as the candidate list but skips the character-data
            // userID, which a bare Photon player does not have.
            if (!string.IsNullOrEmpty(owner.UserId)) return "u:" + owner.UserId;
            string userIdValue = UserPropertyId(owner);
            if (!string.IsNullOrEmpty(userIdValue)) return userIdValue;
            return "a:" + owner.ActorNumber;
        }

        /// <summary>读 Player 自定义属性 "UserID"。跳过 null/空/"0"。
        /// 返回 "u:&lt;值&gt;"，不存在返回 null。</summary>
        private static string UserPropertyId(Photon.Realtime.Player owner)
        {
            if (owner == null) return null;
            try
            {
                ExitGames.Client.Photon.Hashtable props = owner.CustomProperties;
                if (props == null) return null;
                object value;
                if (!props.TryGetValue("UserID", out value) || value == null) return null;
                string s = value as string;
                // String values that are empty or "0" are rejected. Other types go through
                // ToString with the same rule: a value of 0 gives null, and 12345 gives "u:12345".
                if (s != null) return (s.Length > 0 && s != "0") ? ("u:" + s) : null;
                string asStr = value.ToString();
                return (!string.IsNullOrEmpty(asStr) && asStr != "0") ? ("u:" + asStr) : null;
            }
            catch (Exception e)
            {
                // Any exception while reading properties is logged and treated as "no key", so
                // identity lookup falls through to the next source.
                Plugin.Log.LogError($"[HostApi] 读取玩家自定义属性 UserID 时异常：{e.Message}");
                return null;
            }
        }

        /// <summary>在指定位置上实例化一个地图物品（网络同步）。仅房主调用。</summary>
        public static UnityEngine.GameObject SpawnWorldItem(string prefabName, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation)
        {
            if (!PhotonNetwork.IsMasterClient || string.IsNullOrEmpty(prefabName)) return null;
            // This has no lookup in ItemDatabase; an unknown name is left to
            // PhotonNetwork.Instantiate.
            return PhotonNetwork.Instantiate($"0_Items/{prefabName}", position, rotation);
        }

        /// <summary>在角色脚下生成一件道具。若角色当前位置接近 <see cref="DeathSentinelPosition"/>
        /// 则直接返回 null。</summary>
        public static UnityEngine.GameObject SpawnItemAtFeet(Character target, string prefabName)
        {
            if (target == null) return null;
            // A character whose Center is within 250 units of the sentinel point gets no spawn.
            if (UnityEngine.Vector3.Distance(target.Center, DeathSentinelPosition) < 250f) return null;
            // The item is placed 0.6 units below Center, with no ground raycast.
            return SpawnWorldItem(prefabName, target.Center + UnityEngine.Vector3.down * 0.6f, UnityEngine.Quaternion.identity);
        }

        /// <summary>在地下临时位置生成一件道具，仅用于短流程。仅房主调用。</summary>
        public static UnityEngine.GameObject SpawnTransientItem(string prefabName)
        {
            if (!PhotonNetwork.IsMasterClient || string.IsNullOrEmpty(prefabName)) return null;
            return PhotonNetwork.Instantiate($"0_Items/{prefabName}", TransientSpawnPosition, UnityEngine.Quaternion.identity);
        }

        // ------------------------------------------------------------------
        // 状态辅助
        // ------------------------------------------------------------------

        /// <summary>读取角色当前某项状态值。</summary>
        public static float GetStatus(Character target, CharacterAfflictions.STATUSTYPE type)
        {
            // A missing refs or afflictions reads as 0, which cannot be told apart from a real
            // zero status.
            if (target == null || target.refs == null || target.refs.afflictions == null) return 0f;
            return target.refs.afflictions.GetCurrentStatus(type);
        }

        /// <summary>读取角色当前石化百分比（0..100）。</summary>
        public static int GetPetrify(Character target)
        {
            if (target == null || target.data == null) return 0;
            // The value is clamped on read as well, so callers always see 0..100.
            return UnityEngine.Mathf.Clamp(target.data.petrifyAmount, 0, 100);
        }

        /// <summary>设置角色石化百分比 0..100。本地控制时直接 data.SetPetrify，否则向拥有者发 RPC_SyncPetrify。</summary>
        public static void SetPetrify(Character target, int percent)
        {
            if (target == null || target.data == null) return;
            PhotonView pv = target.photonView;
            if (pv == null) return;
            // The value is clamped before either path, so 150 becomes 100 and -5 becomes 0.
            int clamped = UnityEngine.Mathf.Clamp(percent, 0, 100);

            if (pv.IsMine)
            {
                target.data.SetPetrify(clamped);
                return;
            }

            if (pv.Owner == null) return;
            pv.RPC("RPC_SyncPetrify", pv.Owner, new object[] { clamped });
        }

        /// <summary>把某项状态值设为绝对值：先施加 -1 清掉当前值，value &gt; 0 时再施加 value。</summary>
        public static void SetStatusAbsolute(Character target, CharacterAfflictions.STATUSTYPE type, float value)
        {
            // For a remote target, each ApplyStatus call is a separate RPC. The clearing send is
            // issued first so it comes before the new value.
            if (target == null) return;
            // 1) 先负增量清掉当前值
            ApplyStatus(target, type, -1f);
            // 2) 再灌正增量（value>0 时；value ≤ 0 则保持清空）
            if (value > 0f) ApplyStatus(target, type, +value);
        }

        /// <summary>清空角色身上的负面状态：本地控制直接 ClearAllStatus；
        /// 远程向拥有者发送全 -1 数组（可排除诅咒 / 石化）。</summary>
        public static void ClearNegativeStatuses(Character target, bool excludeCurse, bool excludePetrify)
        {
            if (target == null || target.data == null) return;
            PhotonView pv = target.photonView;
            if (pv == null) return;

            // 本地控制的角色直接内部清，避免自发 RPC
            if (pv.IsMine)
            {
                if (target.refs == null || target.refs.afflictions == null) return;
                target.refs.afflictions.ClearAllStatus(excludeCurse, excludePetrify);
                return;
            }

            if (pv.Owner == null) return;
            // The enum values cast to int give the array positions to spare.
            const int curseIndex = (int)CharacterAfflictions.STATUSTYPE.Curse;
            const int petrifyIndex = (int)CharacterAfflictions.STATUSTYPE.Petrify;
            var uploadStatusArray = new float[StatusArrayLength];
            for (int i = 0; i < StatusArrayLength; i++)
            {
                // Excluded indices get 0, and every other index gets -1. With only excludeCurse
                // set, every entry is -1 except the Curse index.
                bool keepIt = (excludeCurse && i == curseIndex)
                           || (excludePetrify && i == petrifyIndex);
                uploadStatusArray[i] = keepIt ? 0f : -1f;
            }

            // This goes through the same owner RPC as SendStatuses, with the array wrapped as one
            // parameter.
            pv.RPC("RPC_ApplyStatusesFromFloatArray", pv.Owner, new object[] { uploadStatusArray });
        }

        /// <summary>清空全部负面状态（不排除诅咒与石化）。</summary>
        public static void ClearAllNegativeStatuses(Character target)
        {
            ClearNegativeStatuses(target, false, false);
        }

        public static List<Character> GetActiveCharacters()
        {
            var result = new List<Character>();
            FillActiveCharacters(result);
            return result;
        }

        /// <summary>把活跃角色写入调用方持有的列表（复用容量，避免每次调用都分配一个新 List）。</summary>
        public static void FillActiveCharacters(List<Character> into)
        {
            if (into == null) return;
            // The caller's list is cleared first, so anything already in it is lost even when
            // AllCharacters is null.
            into.Clear();
            List<Character> all = Character.AllCharacters;
            if (all == null) return;
            for (int i = 0; i < all.Count; i++)
            {
                Character c = all[i];
                if (c == null) continue;
                if (c.inAirport) continue;  // 不包含仍在机场的角色
                if (c.photonView == null) continue;
                if (c.photonView.Owner == null) continue;  // 已离线的幽灵角色
                into.Add(c);
            }
        }

        /// <summary>返回 origin 周围 radius 范围内的角色（radius &lt; 0 时不限距离；是否过滤已死角色由调用方按需）。</summary>
        public static List<Character> GetCharactersInRadius(UnityEngine.Vector3 origin, float radius)
        {
            // Unlike FillActiveCharacters, this does not skip characters in the airport or without
            // an owner.
            var result = new List<Character>();
            List<Character> all = Character.AllCharacters;
            if (all == null) return result;
            for (int i = 0; i < all.Count; i++)
            {
                Character c = all[i];
                if (c == null) continue;
                // A negative radius disables the distance test. The test is strictly greater-than,
                // so a character exactly at the radius is included.
                if (radius >= 0f && UnityEngine.Vector3.Distance(c.Center, origin) > radius) continue;
                result.Add(c);
            }
            return result;
        }

        /// <summary>是否没有玩家死亡或倒地（依据 <see cref="Character.PlayerIsDeadOrDown"/>）。</summary>
        public static bool EveryoneAlive()
        {
            // This negates Character.PlayerIsDeadOrDown, so the result is true only when that
            // check reports nobody dead or down.
            return !Character.PlayerIsDeadOrDown();
        }
    }
}
