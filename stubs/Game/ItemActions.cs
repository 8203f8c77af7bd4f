// Stand-in for the game's item actions and item parts (global namespace, Peak). Not the game: each
// host method does its plain work on the item's state and its holder.
using System.Linq;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;

public partial class ItemActionBase : MonoBehaviour
{
    protected Item item;

    protected void Awake() => item = GetComponent<Item>();
}

public partial class Action_RestoreHunger : ItemActionBase
{
    public float restorationAmount = 0.1f;

    internal void Feed(Character eater) => eater.refs.afflictions.SubtractStatus(CharacterAfflictions.STATUSTYPE.Hunger, restorationAmount);
}

/// <summary>Eating gives the eater a timed affliction of the type (FasterBoi or InfiniteStamina).</summary>
public partial class Action_GiveAffliction : ItemActionBase
{
    public Peak.Afflictions.Affliction.AfflictionType type;
    public float totalTime = 11f;

    internal void Feed(Character eater) => eater.refs.afflictions.AddAffliction(type == Peak.Afflictions.Affliction.AfflictionType.InfiniteStamina
        ? new Peak.Afflictions.Affliction_InfiniteStamina { totalTime = totalTime } : new Peak.Afflictions.Affliction_FasterBoi { totalTime = totalTime });
}

public partial class Action_ReduceUses : ItemActionBase
{
    /// <summary>One use of the item is spent: ItemUses goes down (not below 0), Uses goes up.</summary>
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void ReduceUsesRPC()
    {
        OptionableIntItemData uses = item.GetData<OptionableIntItemData>(DataEntryKey.ItemUses);
        if (uses.HasData && uses.Value > 0) uses.Value--;
        item.GetData<IntItemData>(DataEntryKey.Uses).Value++;
    }
}

public partial class Action_HealingGem : ItemActionBase
{
    public float healAmount = 0.3f;

    /// <summary>Heals the holder's injury.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunAction()
    {
        if (item.holderCharacter != null) item.holderCharacter.refs.afflictions.SubtractStatus(CharacterAfflictions.STATUSTYPE.Injury, healAmount);
    }
}

public partial class Action_SuperJumpAmulet : ItemActionBase
{
    public float jumpHeight = 10f;

    /// <summary>Throws the holder up by jumpHeight.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunAction()
    {
        if (item.holderCharacter != null) item.holderCharacter.transform.position += Vector3.up * jumpHeight;
    }
}

public partial class Action_CloneSelectedItem : ItemActionBase
{
    /// <summary>On success the holder gets one more of the first other item in their slots.</summary>
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void RPC_CloneResult(bool success)
    {
        Player player = item.holderCharacter != null ? item.holderCharacter.player : null;
        if (!success || player == null || player.itemSlots == null) return;
        ItemSlot source = player.itemSlots.FirstOrDefault(s => s != null && !s.IsEmpty() && s.prefab.itemID != item.itemID);
        if (source != null) player.AddItem(source.prefab.itemID, null, out ItemSlot _);
    }
}

public partial class AmuletBase : MonoBehaviourPun
{
    public Item item;
    public bool isActive;

    protected void Awake() => item = GetComponent<Item>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleGem() => RPC_SetActive(!isActive);

    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void RPC_SetActive(bool active) => isActive = active;
}

public partial class BugleSFX : MonoBehaviourPun
{
    public bool hold;
    public int currentClip;

    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void RPC_StartToot(int clip, float pitch)
    {
        hold = true;
        currentClip = clip;
    }
}

public partial class RescueHook : MonoBehaviour
{
    public Item item;

    protected void Awake() => item = GetComponent<Item>();

    /// <summary>Pulls the hooked character to the hook's holder.</summary>
    [PunRPC, MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_RescueCharacter(PhotonView characterView)
    {
        if (characterView != null && item.holderCharacter != null) characterView.transform.position = item.holderCharacter.transform.position;
    }
}

/// <summary>A planted checkpoint flag; Start runs Initialize. Give it a PhotonView owned by the planter.</summary>
public partial class CheckpointFlag : MonoBehaviour
{
    public bool initialized;

    private void Start() => Initialize();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize() => initialized = true;
}

namespace Peak
{
    public partial class Action_RaycastSpawnSomething : ItemActionBase
    {
        public GameObject prefabToSpawn;
    }
}
