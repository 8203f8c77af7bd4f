// Stand-in for Photon PUN's room and event transport (driver side). Not Photon: the one in-process room
// that the example program and the tests open, with its players and the outbox of raised events.
namespace Photon.Pun
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ExitGames.Client.Photon;
    using Photon.Realtime;
    using UnityEngine;
    using Player = Photon.Realtime.Player;

    /// <summary>An event raised with PhotonNetwork.RaiseEvent, waiting for the actors in Receivers.</summary>
    public sealed partial class SentEvent
    {
        public byte Code;
        public object Content;
        public int Sender;
        public List<int> Receivers;
    }

    /// <summary>Driver-facing control of the single in-process Photon room.</summary>
    public static partial class PhotonTestRoom
    {
        public static List<SentEvent> Outbox { get; } = new List<SentEvent>();

        /// <summary>Opens a room holding these players; the first one is the local player and master client.</summary>
        public static Room JoinRoom(params Player[] players)
        {
            var room = new Room();
            foreach (Player p in players) room.Players.Add(p.ActorNumber, p);
            room.localActor = room.masterActor = players.Length > 0 ? players[0].ActorNumber : 0;
            Outbox.Clear();
            PhotonNetwork.CurrentRoom = room;
            return room;
        }

        public static void LeaveRoom()
        {
            PhotonNetwork.CurrentRoom = null;
            Outbox.Clear();
        }

        public static void SetLocalPlayer(int actorNumber) => RoomWith(actorNumber).localActor = actorNumber;
        public static void SetMasterClient(int actorNumber) => RoomWith(actorNumber).masterActor = actorNumber;

        public static Player AddPlayer(Player player)
        {
            PhotonNetwork.CurrentRoom.Players.Add(player.ActorNumber, player);
            return player;
        }

        /// <summary>The player leaves; if it was the master client, the lowest remaining actor number becomes master.</summary>
        public static void RemovePlayer(int actorNumber)
        {
            Room room = RoomWith(actorNumber);
            room.Players.Remove(actorNumber);
            if (room.masterActor == actorNumber) room.masterActor = room.Players.Keys.DefaultIfEmpty(0).Min();
            foreach (SentEvent e in Outbox) e.Receivers.Remove(actorNumber);
            Outbox.RemoveAll(e => e.Receivers.Count == 0);
        }

        /// <summary>Delivers the queued events addressed to this actor, in order, to the IOnEventCallback targets,
        /// with the local player switched to that actor. Returns how many events were delivered.</summary>
        public static int Deliver(int receiverActor)
        {
            int n = 0;
            foreach (SentEvent e in Outbox.Where(e => e.Receivers.Contains(receiverActor)).ToList())
            {
                e.Receivers.Remove(receiverActor);
                n++;
                var data = new EventData { Code = e.Code, CustomData = e.Content, Sender = e.Sender };
                AsActor(receiverActor, () =>
                {
                    foreach (IOnEventCallback cb in PhotonNetwork.callbackTargets.OfType<IOnEventCallback>().ToList())
                    {
                        if (cb is UnityEngine.Object o && !o) continue;
                        try { cb.OnEvent(data); }
                        catch (Exception ex) { Debug.LogException(ex); }
                    }
                });
            }
            Outbox.RemoveAll(e => e.Receivers.Count == 0);
            return n;
        }

        internal static void AsActor(int actorNumber, Action action)
        {
            Room room = RoomWith(actorNumber);
            int saved = room.localActor;
            room.localActor = actorNumber;
            try { action(); }
            finally { room.localActor = saved; }
        }

        private static Room RoomWith(int actorNumber)
        {
            Room room = PhotonNetwork.CurrentRoom ?? throw new InvalidOperationException("No Photon room: call PhotonTestRoom.JoinRoom first.");
            if (!room.Players.ContainsKey(actorNumber)) throw new ArgumentException($"Actor {actorNumber} is not in the room.");
            return room;
        }
    }
}
