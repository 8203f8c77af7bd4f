// Stand-in for the game's afflictions (Peak.Afflictions): timed effects a character carries in
// CharacterAfflictions.afflictionList. Not the game: plain state, with the host methods the patches attach to.
using System.Runtime.CompilerServices;

namespace Peak.Afflictions
{
    public partial class Affliction
    {
        /// <summary>The game's affliction kinds; the plug-in names the others only by number.</summary>
        public enum AfflictionType { Type0, InfiniteStamina, FasterBoi, Type3, Type4, Type5, Type6, Type7, Type8, Type9, Type10, AdjustDrowsyOverTime, Sunscreen }

        public Character character;
        /// <summary>How long the affliction lasts (seconds) and how long it has run.</summary>
        public float totalTime, timeElapsed;

        public virtual AfflictionType GetAfflictionType() => AfflictionType.Type0;
        /// <summary>Runs when the affliction is added to a character that does not have its type yet.</summary>
        public virtual void OnApplied() { }
        /// <summary>Runs on the affliction a character has when another of its type is added: the time starts again.</summary>
        public virtual void Stack(Affliction incomingAffliction) => timeElapsed = 0f;
    }

    public partial class Affliction_InfiniteStamina : Affliction
    {
        public override AfflictionType GetAfflictionType() => AfflictionType.InfiniteStamina;
    }

    public partial class Affliction_FasterBoi : Affliction
    {
        public override AfflictionType GetAfflictionType() => AfflictionType.FasterBoi;
    }

    public partial class Affliction_AdjustDrowsyOverTime : Affliction
    {
        public override AfflictionType GetAfflictionType() => AfflictionType.AdjustDrowsyOverTime;
    }

    public partial class Affliction_Sunscreen : Affliction
    {
        public override AfflictionType GetAfflictionType() => AfflictionType.Sunscreen;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplied() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Stack(Affliction incomingAffliction) => timeElapsed = 0f;
    }
}
