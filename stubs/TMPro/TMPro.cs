// Stand-in for TextMeshPro (TMPro). Not TextMeshPro: text components that hold their text so it can be read back.
namespace TMPro { }
namespace TMPro { internal class TMProNamespace { } }
namespace TMPro { public class TMP_FontAsset : UnityEngine.Object { } }
namespace TMPro { public class TextMeshProUGUI : UnityEngine.MonoBehaviour { } }
