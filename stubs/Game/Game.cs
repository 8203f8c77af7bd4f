// Stand-in for the game's own types (global namespace, Peak, Peak.Afflictions). Not the game: plain
// state that the plug-in reads and changes, with the host methods its patches attach to.
namespace Peak { }
namespace Peak.Afflictions { }
namespace Peak { internal class PeakNamespace { } }
namespace Peak.Afflictions { internal class AfflictionsNamespace { } }
public class Action_CloneSelectedItem : UnityEngine.MonoBehaviour { }
public class Action_HealingGem : UnityEngine.MonoBehaviour { }
public class Action_ReduceUses : UnityEngine.MonoBehaviour { }
public class Action_SuperJumpAmulet : UnityEngine.MonoBehaviour { }
namespace Peak.Afflictions
{
    public class Affliction
    {
        /// <summary>The game's affliction kinds; the plug-in names the others only by number.</summary>
        public enum AfflictionType { Type0, InfiniteStamina, FasterBoi, Type3, Type4, Type5, Type6, Type7, Type8, Type9, Type10, AdjustDrowsyOverTime }
    }
}
namespace Peak.Afflictions { public class Affliction_Sunscreen : Affliction { } }
public class AmuletBase : UnityEngine.MonoBehaviour { }
public class BugleSFX : UnityEngine.MonoBehaviour { }
public class Campfire : UnityEngine.MonoBehaviour { }
public class Character : UnityEngine.MonoBehaviour { }
public class CharacterAfflictions : UnityEngine.MonoBehaviour
{
    /// <summary>The game's status kinds; the plug-in names 4, 12 and 14 only by number.</summary>
    public enum STATUSTYPE { Injury, Hunger, Cold, Poison, Status4, Curse, Drowsy, Weight, Hot, Thorns, Spores, Web, Status12, Petrify, Status14 }
}
public class CharacterAnimations : UnityEngine.MonoBehaviour { }
public class CharacterCustomizationData { }
public class CharacterGrabbing : UnityEngine.MonoBehaviour { }
public class CheckpointFlag : UnityEngine.MonoBehaviour { }
public class DataEntryKey { }
public class DataEntryValue { }
public class Item : UnityEngine.MonoBehaviour { }
public class ItemActionBase : UnityEngine.MonoBehaviour { }
public class ItemCooking : UnityEngine.MonoBehaviour { }
public class ItemInstanceData { }
public class ItemSlot { }
public class PersistentPlayerDataService : UnityEngine.MonoBehaviour { }
public class RescueHook : UnityEngine.MonoBehaviour { }
public class RespawnChest : UnityEngine.MonoBehaviour { }
public class Tornado : UnityEngine.MonoBehaviour { }
public class UIPlayerNames : UnityEngine.MonoBehaviour { }
public class Player : UnityEngine.MonoBehaviour { }
public class LocalizedText : UnityEngine.MonoBehaviour
{
    public enum Language { English, French, Italian, German, SpanishSpain, SpanishLatam, BRPortuguese, Russian, Ukrainian, SimplifiedChinese, TraditionalChinese, Japanese, Korean, Polish, Turkish }
    /// <summary>The game's language; the driver sets it.</summary>
    public static Language CURRENT_LANGUAGE = Language.English;
}
