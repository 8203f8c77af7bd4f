// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon). Not Photon: one
// process holds every peer's objects; RPCs call the named method here and events go to a room outbox.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public partial class Hashtable : Dictionary<object, object> { }

    public partial struct SendOptions
    {
        public bool Reliability;
        public static readonly SendOptions SendReliable = new SendOptions { Reliability = true };
    }

    public partial class EventData
    {
        public byte Code;
        public object CustomData;
        public int Sender;
    }
}

namespace Photon.Realtime
{
    using ExitGames.Client.Photon;
    using Photon.Pun;

    public partial class Player
    {
        public Player(int actorNumber, string nickName, string userId = null)
        {
            ActorNumber = actorNumber;
            NickName = nickName;
            UserId = userId;
        }

        public int ActorNumber { get; }
        public string NickName { get; set; }
        public string UserId { get; set; }
        public Hashtable CustomProperties { get; } = new Hashtable();
        public bool IsLocal => PhotonNetwork.CurrentRoom?.localActor == ActorNumber && PhotonNetwork.CurrentRoom.Players.ContainsKey(ActorNumber);
        public bool IsMasterClient => PhotonNetwork.CurrentRoom?.masterActor == ActorNumber && PhotonNetwork.CurrentRoom.Players.ContainsKey(ActorNumber);
        public override string ToString() => $"#{ActorNumber} '{NickName}'";
    }

    public partial class Room
    {
        internal int localActor, masterActor;
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public Player GetPlayer(int id) => Players.TryGetValue(id, out Player p) ? p : null;
    }

    public enum ReceiverGroup { Others = 0, All = 1, MasterClient = 2 }

    public partial class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}

namespace Photon.Pun
{
    using ExitGames.Client.Photon;
    using Photon.Realtime;
    using Player = Photon.Realtime.Player;

    /// <summary>
    /// In this stub RpcTarget has only All, which Photon gives as 0 too, and the RPC overload that
    /// takes it ignores the value.
    /// </summary>
    public enum RpcTarget { All = 0 }

    [AttributeUsage(AttributeTargets.Method)]
    public partial class PunRPC : Attribute { }

    public partial class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public static partial class PhotonNetwork
    {
        internal static readonly List<object> callbackTargets = new List<object>();

        /// <summary>Driver hook: creates a new object for a prefab name ("0_Items/Apple", "Tornado"), or null if there is none.</summary>
        public static Func<string, GameObject> PrefabFactory;

        public static Room CurrentRoom { get; internal set; }
        public static bool InRoom => CurrentRoom != null;
        public static Player LocalPlayer => CurrentRoom?.GetPlayer(CurrentRoom.localActor);
        public static Player MasterClient => CurrentRoom?.GetPlayer(CurrentRoom.masterActor);
        public static bool IsMasterClient => LocalPlayer != null && LocalPlayer.IsMasterClient;

        public static void AddCallbackTarget(object target) { if (!callbackTargets.Contains(target)) callbackTargets.Add(target); }
        public static void RemoveCallbackTarget(object target) => callbackTargets.Remove(target);

        public static PhotonView GetPhotonView(int viewID) => PhotonView.Find(viewID);

        /// <summary>
        /// This stub ignores sendOptions and sends nothing over a network: the event waits in
        /// PhotonTestRoom.Outbox until PhotonTestRoom.Deliver hands it out. A null
        /// raiseEventOptions means Others, as in Photon.
        /// </summary>
        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (!InRoom) return false;
            int sender = LocalPlayer?.ActorNumber ?? 0;
            ReceiverGroup group = raiseEventOptions?.Receivers ?? ReceiverGroup.Others;
            List<int> receivers = CurrentRoom.Players.Keys.Where(a =>
                group == ReceiverGroup.All || (group == ReceiverGroup.Others ? a != sender : a == CurrentRoom.masterActor)).ToList();
            PhotonTestRoom.Outbox.Add(new SentEvent { Code = eventCode, Content = eventContent, Sender = sender, Receivers = receivers });
            return true;
        }

        /// <summary>
        /// In this stub the group and data arguments are ignored, so no instantiation data reaches
        /// the new views, unlike Photon. The object comes from PrefabFactory instead of a prefab
        /// lookup.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom) { Debug.LogError($"PhotonNetwork.Instantiate({prefabName}): not in a room."); return null; }
            return Spawn(prefabName, position, rotation, LocalPlayer?.ActorNumber ?? 0);
        }

        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!IsMasterClient) { Debug.LogError($"PhotonNetwork.InstantiateRoomObject({prefabName}): only the master client can do this."); return null; }
            return Spawn(prefabName, position, rotation, 0);
        }

        private static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int ownerActor)
        {
            GameObject go = PrefabFactory?.Invoke(prefabName);
            if (go == null) { Debug.LogError($"PhotonNetwork: prefab '{prefabName}' not found."); return null; }
            go.transform.SetPositionAndRotation(position, rotation);
            PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
            if (views.Length == 0) views = new[] { go.AddComponent<PhotonView>() };
            foreach (PhotonView v in views) v.OwnerActorNr = ownerActor;
            return go;
        }

        /// <summary>
        /// In this stub the object is destroyed only in this process, with no ownership or
        /// master-client check, unlike Photon's networked destroy.
        /// </summary>
        public static void Destroy(GameObject targetGo)
        {
            if (targetGo != null) UnityEngine.Object.Destroy(targetGo);
        }
    }

    public partial class PhotonView : MonoBehaviour
    {
        private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
        private static int lastViewId;

        public int ViewID { get; internal set; }
        /// <summary>Actor number of the owning player; 0 = a room object, owned by the master client.</summary>
        public int OwnerActorNr { get; set; }
        public Player Owner => OwnerActorNr == 0 ? PhotonNetwork.MasterClient : PhotonNetwork.CurrentRoom?.GetPlayer(OwnerActorNr);
        public bool IsMine => Owner != null && Owner.IsLocal;

        private void Awake()
        {
            // In this stub one process-wide counter numbers every view as it wakes, whatever its
            // owner. Photon derives instantiated view IDs from the owner's actor number.
            ViewID = ++lastViewId;
            views[ViewID] = this;
        }

        private void OnDestroy()
        {
            if (views.TryGetValue(ViewID, out PhotonView v) && ReferenceEquals(v, this)) views.Remove(ViewID);
        }

        public static PhotonView Find(int viewID) => views.TryGetValue(viewID, out PhotonView v) && v ? v : null;

        /// <summary>
        /// In this stub the target is ignored and the method runs once, at once, in this process,
        /// rather than being sent to every client.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters) => Call(methodName, parameters);

        /// <summary>Runs the RPC as the target player's process would: the local player is that player during the call.</summary>
        public void RPC(string methodName, Player targetPlayer, params object[] parameters)
        {
            if (targetPlayer == null || PhotonNetwork.CurrentRoom?.GetPlayer(targetPlayer.ActorNumber) == null)
            {
                Debug.LogError($"PhotonView.RPC({methodName}): target player {targetPlayer} is not in the room.");
                return;
            }
            PhotonTestRoom.AsActor(targetPlayer.ActorNumber, () => Call(methodName, parameters));
        }

        private void Call(string methodName, object[] parameters)
        {
            if (!this) return;
            parameters ??= new object[0];
            int calls = 0;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindRpc(mb.GetType(), methodName, parameters);
                if (m == null) continue;
                calls++;
                try { m.Invoke(mb, parameters); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            if (calls == 0)
                Debug.LogError($"PhotonView.RPC: no [PunRPC] method '{methodName}' taking ({string.Join(", ", parameters.Select(p => p?.GetType().Name ?? "null"))}) on '{gameObject.name}' (view {ViewID}).");
        }

        private static MethodInfo FindRpc(Type type, string name, object[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || !m.IsDefined(typeof(PunRPC), true)) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != args.Length) continue;
                    bool fits = true;
                    for (int i = 0; i < ps.Length && fits; i++)
                        fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                    if (fits) return m;
                }
            return null;
        }
    }
}
