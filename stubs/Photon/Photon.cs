// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon). Not Photon: one
// process holds every peer's objects; RPCs call the named method here and events go to a room outbox.
namespace Photon.Pun { }
namespace Photon.Realtime { }
namespace ExitGames.Client.Photon { }
namespace Photon.Pun { internal class PunNamespace { } }
namespace Photon.Realtime { internal class RealtimeNamespace { } }
namespace ExitGames.Client.Photon { internal class ExitGamesNamespace { } }
namespace ExitGames.Client.Photon { public class EventData { } }
namespace Photon.Realtime { public interface IOnEventCallback { void OnEvent(ExitGames.Client.Photon.EventData photonEvent); } }
namespace Photon.Pun { public class PhotonView : UnityEngine.MonoBehaviour { } }
namespace Photon.Realtime { public class Player { } }
