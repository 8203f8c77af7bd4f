// Stand-in for the game's characters (global namespace): Character with its data and parts. Not the
// game: plain state that the plug-in reads and changes, with the host methods its patches attach to.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Peak.Afflictions;
using Photon.Pun;
using UnityEngine;

public partial class Character : MonoBehaviourPun
{
    public static Character localCharacter;
    public static List<Character> AllCharacters = new List<Character>();
    public CharacterData data = new CharacterData();
    public CharacterRefs refs = new CharacterRefs();
    public Player player;
    public bool inAirport;
    public string characterName => name;
    public Vector3 Center => transform.position;

    private void Awake() { if (!AllCharacters.Contains(this)) AllCharacters.Add(this); }
    private void OnDestroy() { AllCharacters.Remove(this); if (localCharacter == this) localCharacter = null; }

    /// <summary>Builds a player's character at position: Character and its parts, a PhotonView owned by
    /// owner, and the game's Player (inventory) with empty slots. Registered in AllCharacters.</summary>
    public static Character Spawn(Photon.Realtime.Player owner, Vector3 position)
    {
        var go = new GameObject("Character");
        go.transform.position = position;
        var c = go.AddComponent<Character>();
        c.name = owner.NickName;
        c.data.userID = owner.UserId;
        c.AddParts();
        c.refs.view.OwnerActorNr = owner.ActorNumber;
        c.player = Player.Create(c, owner);
        if (owner.IsLocal && !localCharacter) localCharacter = c;
        return c;
    }

    /// <summary>The parts every character has, a player's or a mob's (the mushroom zombie).</summary>
    internal void AddParts()
    {
        GameObject go = gameObject;
        refs.view = go.AddComponent<PhotonView>();
        refs.afflictions = go.AddComponent<CharacterAfflictions>();
        refs.animations = go.AddComponent<CharacterAnimations>();
        go.AddComponent<CharacterGrabbing>();
        refs.balloons = go.AddComponent<CharacterBalloons>();
        refs.ragdoll = go.AddComponent<CharacterRagdoll>();
        refs.customization = go.AddComponent<CharacterCustomization>();
        go.AddComponent<CharacterItems>();
        refs.hip = new GameObject("Hip").transform;
        refs.hip.SetParent(go.transform, false);
        go.AddComponent<AnimatedMouth>();
        go.AddComponent<CharacterInteractible>().character = this;
    }

    public static bool PlayerIsDeadOrDown()
    {
        foreach (Character c in AllCharacters)
            if (c && (c.data.dead || c.data.fullyPassedOut)) return true;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddExtraStamina(float add) => data.extraStamina = Mathf.Max(0f, data.extraStamina + add);
    [PunRPC] public void MoraleBoost(float staminaAdd, int scoutCount) => AddExtraStamina(staminaAdd);

    /// <summary>The character eats the item: the item is consumed with this character as consumer.</summary>
    public void FeedItem(Item item) => item.Consume(photonView.ViewID);

    /// <summary>Passes out (downed, still alive).</summary>
    [PunRPC] public void RPCA_PassOut() { if (!data.dead) data.fullyPassedOut = true; }
    [PunRPC] public void RPCA_Die() { data.dead = true; data.fullyPassedOut = false; data.isClimbing = data.isRopeClimbing = data.isVineClimbing = false; }
    /// <summary>Brings a dead or passed-out character back at position with its statuses cleared.</summary>
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)] public void RPCA_ReviveAtPosition(Vector3 position, bool applyStatus, int segmentIndex)
    {
        data.dead = data.fullyPassedOut = data.isSkeleton = false;
        refs.afflictions.ClearAllStatus(false, false);
        transform.position = position;
    }
    [PunRPC] public void WarpPlayerRPC(Vector3 position, bool poof) => transform.position = position;
    [PunRPC] public void RPCA_Fall(float seconds, float screenShake) => data.fallSeconds = Mathf.Max(data.fallSeconds, seconds);
    [PunRPC] public void StopClimbingRpc(float setFall) { data.isClimbing = false; data.currentClimbHandle = null; }
    [PunRPC] public void StopRopeClimbingRpc(bool fall) => data.isRopeClimbing = false;
    [PunRPC] public void StopVineClimbingRpc(bool fall) => data.isVineClimbing = false;
    [PunRPC] public void RPC_SyncPetrify(int amount) => data.SetPetrify(amount);
}

public partial class CharacterData
{
    public bool dead, fullyPassedOut, isSkeleton, isClimbing, isRopeClimbing, isVineClimbing;
    public float extraStamina, fallSeconds, currentRagdollControll;
    /// <summary>Petrify in percent: the character's Petrify status (0..1) × 100.</summary>
    public int petrifyAmount { get => Mathf.RoundToInt(statuses[13] * 100f); set => statuses[13] = Mathf.Clamp(value, 0, 100) / 100f; }
    internal float[] statuses = new float[15];
    public string userID;
    public Item currentItem;
    public Character carriedPlayer;
    public Component currentClimbHandle;
    public void SetPetrify(int amount) => petrifyAmount = Mathf.Clamp(amount, 0, 100);
    public void SetSkeleton(bool skeleton) => isSkeleton = skeleton;
}

public partial class CharacterRefs
{
    public PhotonView view;
    public CharacterAfflictions afflictions;
    public CharacterAnimations animations;
    public CharacterBalloons balloons;
    public CharacterRagdoll ragdoll;
    public CharacterCustomization customization;
    public Transform hip;
}

public partial class CharacterAfflictions : MonoBehaviour
{
    /// <summary>The game's status kinds; the plug-in names 4, 12 and 14 only by number.</summary>
    public enum STATUSTYPE { Injury, Hunger, Cold, Poison, Status4, Curse, Drowsy, Weight, Hot, Thorns, Spores, Web, Status12, Petrify, Status14 }
    public Character character;
    /// <summary>Each status from 0 to 1, indexed by STATUSTYPE.</summary>
    public float[] currentStatuses = new float[15];
    public List<Affliction> afflictionList = new List<Affliction>();

    private void Awake()
    {
        character = GetComponent<Character>();
        if (character != null) currentStatuses = character.data.statuses;
    }
    /// <summary>Afflictions run out after their totalTime (0 = no end).</summary>
    private void Update()
    {
        foreach (Affliction a in afflictionList.ToArray())
            if (a.totalTime > 0f && (a.timeElapsed += Time.deltaTime) >= a.totalTime) afflictionList.Remove(a);
    }

    public float GetCurrentStatus(STATUSTYPE type) => currentStatuses[(int)type];
    public void SetStatus(STATUSTYPE type, float amount) => currentStatuses[(int)type] = Mathf.Clamp01(amount);
    public void AddStatus(STATUSTYPE type, float amount) => SetStatus(type, GetCurrentStatus(type) + amount);
    public void SubtractStatus(STATUSTYPE type, float amount) => SetStatus(type, GetCurrentStatus(type) - amount);
    /// <summary>Adds each entry to its status (negative entries subtract).</summary>
    public void ApplyStatusesFromFloatArray(float[] deltas)
    {
        for (int i = 0; i < deltas.Length && i < currentStatuses.Length; i++)
            if (deltas[i] != 0f) AddStatus((STATUSTYPE)i, deltas[i]);
    }
    [PunRPC] public void RPC_ApplyStatusesFromFloatArray(float[] deltas) => ApplyStatusesFromFloatArray(deltas);
    public void ClearAllStatus(bool excludeCurse, bool excludePetrify)
    {
        for (int i = 0; i < currentStatuses.Length; i++)
            if (!(excludeCurse && i == (int)STATUSTYPE.Curse) && !(excludePetrify && i == (int)STATUSTYPE.Petrify)) currentStatuses[i] = 0f;
    }
    /// <summary>Gives the character the affliction; if it has one of that type already, that one is stacked instead.</summary>
    public void AddAffliction(Affliction affliction)
    {
        if (HasAfflictionType(affliction.GetAfflictionType(), out Affliction had)) { had.Stack(affliction); return; }
        affliction.character = character;
        afflictionList.Add(affliction);
        affliction.OnApplied();
    }
    public bool HasAfflictionType(Affliction.AfflictionType type, out Affliction affliction)
    {
        affliction = afflictionList.Find(a => a.GetAfflictionType() == type);
        return affliction != null;
    }
}

public partial class CharacterAnimations : MonoBehaviour
{
    /// <summary>The emote the character plays now; the driver reads it.</summary>
    public string currentEmote;
    public float forceSpeed = 1f;
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_PlayRemove(string emoteName, bool remove) => currentEmote = emoteName;
    public void ResetForceSpeed() => forceSpeed = 1f;
}

public partial class CharacterGrabbing : MonoBehaviour
{
    public bool isReaching;
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_StartReaching() => isReaching = true;
    [PunRPC] public void RPCA_StopReaching() => isReaching = false;
    [PunRPC] public void RPCA_KickImpact(Vector3 position) { }
}

public partial class CharacterBalloons : MonoBehaviour
{
    public Material[] balloonColors = new Material[0];
    /// <summary>Colour index of each balloon tied to the character.</summary>
    public List<int> tiedBalloons = new List<int>();
    public void TieNewBalloon(int colorIndex) => tiedBalloons.Add(colorIndex);
}

public partial class CharacterRagdoll : MonoBehaviour
{
    public bool kinematic;
    public void ToggleKinematic(bool value) => kinematic = value;
}

public partial class CharacterCustomization : MonoBehaviour
{
    public Color PlayerColor = Color.white;
}

public partial class CharacterItems : MonoBehaviour
{
    /// <summary>Inventory slot id the character holds in hand (250 = the temporary full-inventory slot).</summary>
    public byte? currentSelectedSlot;
    /// <summary>The owner takes the item just added to that slot into hand.</summary>
    [PunRPC] public void OnPickupAccepted(byte slotID) => currentSelectedSlot = slotID;
}

public partial class CharacterCustomizationData
{
    public int currentSkin, currentAccessory, currentEyes, currentMouth, currentOutfit, currentHat, currentSash, currentMedal;
    /// <summary>Negative ids (no choice) fall back to 0.</summary>
    public void CorrectValues()
    {
        currentSkin = Mathf.Max(0, currentSkin); currentAccessory = Mathf.Max(0, currentAccessory); currentEyes = Mathf.Max(0, currentEyes);
        currentMouth = Mathf.Max(0, currentMouth); currentOutfit = Mathf.Max(0, currentOutfit); currentHat = Mathf.Max(0, currentHat);
        currentSash = Mathf.Max(0, currentSash); currentMedal = Mathf.Max(0, currentMedal);
    }
}

public partial class AnimatedMouth : MonoBehaviour
{
    /// <summary>Whether the character talks now; the driver sets it.</summary>
    public bool isSpeaking;
}
