// Stand-in for Unity's UnityEngine.UI. Not Unity: UI components that hold their state so it can be read back.
namespace UnityEngine.UI { }
namespace UnityEngine.UI { internal class UINamespace { } }
namespace UnityEngine.UI { public class Image : Graphic { } }
namespace UnityEngine.UI { public class Graphic : MonoBehaviour { } }
