// Stand-in for the game's items (global namespace): Item, its instance data, inventory slots, backpacks
// and cooking. Not the game: plain state, with the host methods the patches attach to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;

public partial class Item : MonoBehaviourPun
{
    [Flags]
    public enum ItemTags { None = 0, Berry = 1, PackagedFood = 2, Mushroom = 4, Beachfood = 8, Mystical = 16, GourmandRequirement = 32, BackpackItem = 64, NoInventory = 128 }

    public ushort itemID;
    public ItemTags itemTags;
    /// <summary>Uses a fresh item has; -1 = unlimited (no uses bar).</summary>
    public int totalUses = -1;
    public bool canUseOnFriend;
    public Item isSecretlyOtherItemPrefab;
    /// <summary>Who holds the item in hand; the driver sets it (with the holder's data.currentItem).</summary>
    public Character holderCharacter, trueHolderCharacter;
    public ItemInstanceData data;
    public bool kinematic;

    protected void Awake()
    {
        data = new ItemInstanceData(Guid.NewGuid());
        ItemInstanceDataHandler.AddInstanceData(data);
    }

    /// <summary>The entry under key, registered on first read (ItemUses starts from totalUses).</summary>
    public T GetData<T>(DataEntryKey key) where T : DataEntryValue, new()
    {
        if (data.TryGetDataEntry(key, out T entry)) return entry;
        entry = data.RegisterNewEntry<T>(key);
        if (key == DataEntryKey.ItemUses && entry is OptionableIntItemData uses) { uses.HasData = totalUses != -1; uses.Value = totalUses; }
        return entry;
    }

    public void SetUseRemainingPercentage(float percentage)
    {
        OptionableIntItemData uses = GetData<OptionableIntItemData>(DataEntryKey.ItemUses);
        if (uses.HasData && totalUses > 0) uses.Value = Mathf.Clamp((int)Math.Round(percentage * totalUses), 0, totalUses);
    }

    public void SetKinematicNetworked(bool value, Vector3 position, Quaternion rotation)
    {
        kinematic = value;
        transform.SetPositionAndRotation(position, rotation);
    }

    /// <summary>Host side of a pickup: the item goes into the picker's inventory and leaves the world.</summary>
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void RequestPickup(PhotonView characterView)
    {
        Character character = characterView != null ? characterView.GetComponent<Character>() : null;
        if (character == null || character.player == null) return;
        if (character.player.AddItem(itemID, data, out ItemSlot _)) PhotonNetwork.Destroy(gameObject);
    }

    /// <summary>Eating or drinking: restores hunger, gives its affliction, raises GlobalEvents.OnItemConsumed, then uses one use
    /// (an item with no uses left, or without a uses count, leaves its slot and the world).</summary>
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void Consume(int consumerID)
    {
        PhotonView view = PhotonNetwork.GetPhotonView(consumerID);
        Character consumer = view != null ? view.GetComponent<Character>() : null;
        if (consumer != null)
        {
            foreach (Action_RestoreHunger food in GetComponents<Action_RestoreHunger>()) food.Feed(consumer);
            foreach (Action_ApplyAffliction effect in GetComponents<Action_ApplyAffliction>()) effect.Apply(consumer);
        }
        GlobalEvents.OnItemConsumed?.Invoke(this, consumer);
        GetData<IntItemData>(DataEntryKey.Uses).Value++;
        OptionableIntItemData uses = GetData<OptionableIntItemData>(DataEntryKey.ItemUses);
        if (uses.HasData && --uses.Value > 0) return;
        Player player = holderCharacter != null ? holderCharacter.player : null;
        if (player != null && player.itemSlots != null)
            foreach (ItemSlot slot in player.itemSlots)
                if (slot != null && slot.data == data) slot.EmptyOut();
        PhotonNetwork.Destroy(gameObject);
    }

    /// <summary>Using the item on a friend: the interaction's best character eats it.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FinishCastSecondary()
    {
        CharacterInteractible target = Interaction.instance != null ? Interaction.instance.bestCharacter : null;
        Character friend = target != null ? target.character : null;
        if (canUseOnFriend && friend != null && friend.photonView != null) Consume(friend.photonView.ViewID);
    }

    /// <summary>Tells every client that giverID starts feeding this item to recieverID (no state here).</summary>
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void SendFeedDataRPC(int giverID, int recieverID, int itemID, float totalUsingTime) { }
}

public partial class Backpack : Item { }

public partial class ItemSlot
{
    public byte itemSlotID;
    /// <summary>The database prototype of the item in the slot; null = empty.</summary>
    public Item prefab;
    public ItemInstanceData data;

    public ItemSlot(byte slotID) { itemSlotID = slotID; }
    public bool IsEmpty() => prefab == null;
    public void EmptyOut() { prefab = null; data = null; }
}

public enum DataEntryKey { ItemUses, Cooked, Uses, Consumable, Backpack }

public partial class DataEntryValue { }
public partial class IntItemData : DataEntryValue { public int Value; }
public partial class OptionableIntItemData : DataEntryValue { public bool HasData; public int Value; }

public partial class BackpackData : DataEntryValue
{
    public ItemSlot[] itemSlots = Enumerable.Range(0, 4).Select(i => new ItemSlot((byte)i)).ToArray();

    public void AddItem(Item prefab, ItemInstanceData data, byte backpackSlotID)
    {
        itemSlots[backpackSlotID].prefab = prefab;
        itemSlots[backpackSlotID].data = data;
    }
}

public partial class ItemInstanceData
{
    public Guid guid;
    public Dictionary<DataEntryKey, DataEntryValue> data = new Dictionary<DataEntryKey, DataEntryValue>();

    public ItemInstanceData(Guid guid) { this.guid = guid; }

    public bool TryGetDataEntry<T>(DataEntryKey key, out T value) where T : DataEntryValue
    {
        value = data.TryGetValue(key, out DataEntryValue v) ? v as T : null;
        return value != null;
    }

    public T RegisterNewEntry<T>(DataEntryKey key) where T : DataEntryValue, new()
    {
        var entry = new T();
        data[key] = entry;
        return entry;
    }
}

public static partial class ItemInstanceDataHandler
{
    private static readonly Dictionary<Guid, ItemInstanceData> instances = new Dictionary<Guid, ItemInstanceData>();
    public static void AddInstanceData(ItemInstanceData data) => instances[data.guid] = data;
}

public partial class ItemCooking : MonoBehaviour
{
    public Item item;

    protected void Awake() => item = GetComponent<Item>();

    /// <summary>Cooking finished: the item's cooked count (DataEntryKey.Cooked) goes up by one.</summary>
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void FinishCookingRPC() => item.GetData<IntItemData>(DataEntryKey.Cooked).Value++;
}
