// Stand-in for the game's per-player objects (global namespace): the inventory Player, persistent
// player data, overhead names and the local interaction target. Not the game: plain state that the
// plug-in reads and changes, with the host methods its patches attach to.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;
using Zorro.Core;

/// <summary>The game's player object: a character's inventory (3 item slots, backpack slot 3, temporary slot 250).</summary>
public partial class Player : MonoBehaviourPun
{
    public Character character;
    public ItemSlot[] itemSlots;
    public ItemSlot backpackSlot;
    /// <summary>Holds an item given while every item slot is full.</summary>
    public ItemSlot tempFullSlot;

    internal static Player Create(Character character, Photon.Realtime.Player owner)
    {
        var go = new GameObject("Player " + owner.NickName);
        go.AddComponent<PhotonView>().OwnerActorNr = owner.ActorNumber;
        var p = go.AddComponent<Player>();
        p.character = character;
        p.itemSlots = new[] { new ItemSlot(0), new ItemSlot(1), new ItemSlot(2) };
        p.backpackSlot = new ItemSlot(3);
        p.tempFullSlot = new ItemSlot(250);
        return p;
    }

    public ItemSlot GetItemSlot(byte slotID)
    {
        if (slotID < itemSlots.Length) return itemSlots[slotID];
        return slotID == 3 ? backpackSlot : slotID == 250 ? tempFullSlot : null;
    }

    /// <summary>Puts the item into the first empty item slot (a backpack into the backpack slot; with
    /// every item slot full, into the temporary slot). Fails for an item the game does not have or no room.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddItem(ushort itemID, ItemInstanceData instanceData, out ItemSlot slot)
    {
        slot = null;
        if (!ItemDatabase.TryGetItem(itemID, out Item prefab) || prefab == null) return false;
        if (prefab is Backpack) slot = backpackSlot.IsEmpty() ? backpackSlot : null;
        else slot = System.Array.Find(itemSlots, s => s.IsEmpty()) ?? (tempFullSlot.IsEmpty() ? tempFullSlot : null);
        if (slot == null) return false;
        slot.prefab = prefab;
        slot.data = instanceData ?? new ItemInstanceData(System.Guid.NewGuid());
        ItemInstanceDataHandler.AddInstanceData(slot.data);
        return true;
    }

    public void EmptySlot(Optionable<byte> slot, bool isHost)
    {
        if (slot.IsSome) GetItemSlot(slot.Value)?.EmptyOut();
    }
}

public partial class PersistentPlayerData
{
    public CharacterCustomizationData customizationData = new CharacterCustomizationData();
}

/// <summary>Each player's saved data (customization), by actor number.</summary>
public partial class PersistentPlayerDataService
{
    private readonly Dictionary<int, PersistentPlayerData> byActor = new Dictionary<int, PersistentPlayerData>();
    public PersistentPlayerData GetPlayerData(Photon.Realtime.Player player)
    {
        if (!byActor.TryGetValue(player.ActorNumber, out PersistentPlayerData d)) byActor[player.ActorNumber] = d = new PersistentPlayerData();
        return d;
    }
    public void SetPlayerData(Photon.Realtime.Player player, PersistentPlayerData data) => byActor[player.ActorNumber] = data;
}

/// <summary>The overhead name labels: each frame a label is added for every player's character that
/// has none, and every label is updated.</summary>
public partial class UIPlayerNames : MonoBehaviour
{
    public PlayerName[] playerNameText = new PlayerName[0];

    private void AddName(Character character)
    {
        var go = new GameObject("PlayerName " + character.characterName);
        go.transform.SetParent(transform, false);
        var pn = go.AddComponent<PlayerName>();
        pn.text = go.AddComponent<TMPro.TextMeshProUGUI>();
        pn.text.text = character.characterName;
        pn.characterInteractable = character.GetComponent<CharacterInteractible>();
        playerNameText = new List<PlayerName>(playerNameText) { pn }.ToArray();
    }

    private void Update()
    {
        foreach (Character c in Character.AllCharacters.ToArray())
            if (c && c.player && System.Array.FindIndex(playerNameText, pn => pn && pn.characterInteractable?.character == c) < 0) AddName(c);
        for (int i = 0; i < playerNameText.Length; i++)
        {
            Character c = playerNameText[i] ? playerNameText[i].characterInteractable?.character : null;
            if (c == null) continue;
            AnimatedMouth mouth = c.GetComponent<AnimatedMouth>();
            UpdateName(i, c.Center + Vector3.up, c != Character.localCharacter && !c.data.dead, mouth != null && mouth.isSpeaking ? 1 : 0);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateName(int index, Vector3 position, bool visible, int speakingAmplitude)
    {
        PlayerName pn = playerNameText[index];
        pn.visible = visible;
        pn.transform.position = position;
        pn.speakingAmplitude = speakingAmplitude;
    }
}

public partial class PlayerName : UnityEngine.MonoBehaviour
{
    public TMPro.TextMeshProUGUI text;
    public CharacterInteractible characterInteractable;
    public bool visible;
    public int speakingAmplitude;
}

public partial class CharacterInteractible : MonoBehaviour
{
    public Character character;
}

/// <summary>The local player's interaction: bestCharacter is the character it looks at (the driver sets it).</summary>
public partial class Interaction : MonoBehaviour
{
    public static Interaction instance;
    public CharacterInteractible bestCharacter;
    private void Awake() => instance = this;
    private void OnDestroy() { if (instance == this) instance = null; }
}
