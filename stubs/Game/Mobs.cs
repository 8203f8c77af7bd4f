// Stand-in for the game's creatures and world hazards (global namespace, Peak): Mob, Beetle,
// MushroomZombie, Scoutmaster, Tornado, TornadoSpawner, AntiSphere. Not the game: plain state, no AI or physics.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;

public partial class Mob : MonoBehaviourPun
{
    public bool sleeping = true;
    public bool hasBrain;
    public float aggroDistance = 10f;
    public int mobState;
    public Character forcedTarget, targetCharacter;

    public void SetForcedTarget(Character target) => forcedTarget = target;

    public void UpdateSleeping() => sleeping = !hasBrain || forcedTarget == null;

    [PunRPC]
    public void RPC_SyncMobState(int state) => mobState = state;

    [PunRPC]
    public void RPC_SyncTargetCharacter(int viewID)
    {
        PhotonView view = PhotonNetwork.GetPhotonView(viewID);
        targetCharacter = view != null ? view.GetComponent<Character>() : null;
    }
}

public partial class Beetle : Mob
{
    public static Dictionary<Photon.Realtime.Player, float> playersIgnoredUntil = new Dictionary<Photon.Realtime.Player, float>();
}

public partial class MushroomZombie : MonoBehaviourPun
{
    public enum State { Sleeping, Awake }

    public float initialWakeUpTime = 5f;
    public State currentState;
}

/// <summary>Keeps the chase target and time that RPCA_SetCurrentTarget sends; WarpPlayerRPC moves it.</summary>
public partial class Scoutmaster : MonoBehaviourPun
{
    public Character currentTarget;
    public float chaseTime;

    [PunRPC] public void WarpPlayerRPC(Vector3 position, bool poof) => transform.position = position;

    [PunRPC]
    public void RPCA_SetCurrentTarget(int viewID, float chase)
    {
        PhotonView view = PhotonNetwork.GetPhotonView(viewID);
        currentTarget = view != null ? view.GetComponent<Character>() : null;
        chaseTime = chase;
    }
}

/// <summary>Drifts between the children of targetParent (the spawner's "TornadoPoints"), which
/// RPCA_InitTornado sets; Update picks a new target whenever it has none.</summary>
public partial class Tornado : MonoBehaviourPun
{
    public float speed = 5f;
    private Transform targetParent;
    private Transform target;

    [PunRPC]
    public void RPCA_InitTornado(int viewID)
    {
        PhotonView view = PhotonNetwork.GetPhotonView(viewID);
        if (view != null) targetParent = view.transform.Find("TornadoPoints") ?? view.transform;
    }

    private void Update()
    {
        if (target == null) { PickTarget(); return; }
        Vector3 to = target.position - transform.position;
        float step = speed * Time.deltaTime;
        if (to.magnitude <= step) { transform.position = target.position; target = null; }
        else transform.position += to.normalized * step;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PickTarget() => target = targetParent.GetChild(Random.Range(0, targetParent.childCount));
}

public partial class TornadoSpawner : MonoBehaviour { }

namespace Peak
{
    public partial class AntiSphere : MonoBehaviour { }
}
