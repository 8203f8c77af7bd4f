// Stand-in for the game's world objects (global namespace): campfires and the ancient statue. Not the
// game: plain state, with the host methods the patches attach to.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class Campfire : MonoBehaviour { }

/// <summary>The ancient statue: SpawnItems revives every dead character at the spawn spots.</summary>
public partial class RespawnChest : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnItems(List<Transform> spawnSpots)
    {
        int i = 0;
        foreach (Character c in Character.AllCharacters.ToArray())
        {
            if (!c || !c.data.dead) continue;
            Vector3 at = spawnSpots != null && spawnSpots.Count > 0 ? spawnSpots[i++ % spawnSpots.Count].position : transform.position;
            c.RPCA_ReviveAtPosition(at, true, 0);
        }
    }
}
