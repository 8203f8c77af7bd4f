// Stand-in for the game's world state (global namespace, Peak): scene and services, map segments and
// biomes, day and night, ascent, climb progress, global events, language. Not the game: plain state
// that the driver sets and the plug-in reads, with the host methods its patches attach to.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static partial class GameHandler
{
    private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
    /// <summary>Whether a gameplay scene (not the airport or menus) is running; the driver sets it.</summary>
    public static bool IsInGameplayScene { get; set; }
    /// <summary>The game's service of type T (one per type, made on first use).</summary>
    public static T GetService<T>() where T : class, new()
    {
        if (!services.TryGetValue(typeof(T), out object s)) services[typeof(T)] = s = new T();
        return (T)s;
    }
}

public partial class Biome
{
    /// <summary>The game's biome kinds; the plug-in names Shore and uses 5 only by number.</summary>
    public enum BiomeType { Shore, Biome1, Biome2, Biome3, Biome4, Biome5, Biome6 }
}

/// <summary>The map's segments, in climbing order.</summary>
public enum Segment { Segment0, Segment1, Segment2, Segment3, Segment4, Segment5 }

public partial class MapHandler : MonoBehaviour
{
    public Segment currentSegment;
    /// <summary>The biome of each segment, indexed by Segment; the driver may change it.</summary>
    public Biome.BiomeType[] segmentBiomes = { Biome.BiomeType.Shore, Biome.BiomeType.Biome1, Biome.BiomeType.Biome2, Biome.BiomeType.Biome3, Biome.BiomeType.Biome4, Biome.BiomeType.Biome5 };
    public Biome.BiomeType GetCurrentBiome() => segmentBiomes[(int)currentSegment];
    /// <summary>The climb moves on to segment (the next level).</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GoToSegment(Segment segment) => currentSegment = segment;
}

public partial class MountainProgressHandler : MonoBehaviour
{
    public int maxProgressPointReached;
}

public partial class DayNightManager : MonoBehaviour
{
    public static DayNightManager instance;
    /// <summary>1 in full day, 0 in full night.</summary>
    public float isDay = 1f;
    private void Awake() => instance = this;
    private void OnDestroy() { if (instance == this) instance = null; }
}

public static partial class Ascents
{
    public static int currentAscent;
    public static bool isNightCold;
}

public static partial class GlobalEvents
{
    /// <summary>Raised when a character eats an item.</summary>
    public static Action<Item, Character> OnItemConsumed;
    /// <summary>Raised when a soul is freed, with the phase.</summary>
    public static Action<int> OnSoulFreed;
}

namespace Peak
{
    public static partial class VoidBiome
    {
        public static bool VoidBiomeActive;
    }
}

public partial class LocalizedText : MonoBehaviour
{
    public enum Language { English, French, Italian, German, SpanishSpain, SpanishLatam, BRPortuguese, Russian, Ukrainian, SimplifiedChinese, TraditionalChinese, Japanese, Korean, Polish, Turkish }
    /// <summary>The game's language; the driver sets it.</summary>
    public static Language CURRENT_LANGUAGE = Language.English;
}
