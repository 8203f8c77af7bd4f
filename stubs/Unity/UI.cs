// Stand-in for Unity's uGUI (Canvas, RenderMode, RectTransform; UnityEngine.UI Graphic and Image). Not Unity:
// nothing is rendered; the components hold their layout and colour so a test can read them back.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }

    public partial class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        // A graphic always sits on a RectTransform; AddComponent returns the one already there.
        public RectTransform rectTransform => (RectTransform)gameObject.AddComponent(typeof(RectTransform));
    }

    public partial class Image : Graphic { }
}
