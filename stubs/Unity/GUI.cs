namespace UnityEngine { public static class Cursor { } }
namespace UnityEngine { public enum CursorLockMode { None, Locked, Confined } }
namespace UnityEngine { public enum FontStyle { Normal, Bold, Italic, BoldAndItalic } }
namespace UnityEngine { public static class GUI { } }
namespace UnityEngine { public class GUIStyle { } }
namespace UnityEngine { public class Material : Object { } }
namespace UnityEngine { public struct Rect { } }
namespace UnityEngine { public class RectTransform : Transform { } }
namespace UnityEngine { public static class Screen { } }
namespace UnityEngine { public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight } }
namespace UnityEngine { public class Texture2D : Texture { } }
namespace UnityEngine { public class Texture : Object { } }
