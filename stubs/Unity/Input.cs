// Stand-in for Unity's Input, KeyCode, Event and SceneManagement. Not Unity: the driver presses and
// releases keys with Input.SetKey and switches scenes with SceneManager.LoadScene.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, BackQuote = 96,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static partial class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();

        /// <summary>The driver presses (true) or releases (false) a key; a press counts as down for the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && Held.Add(key)) Down.Add(key);
            if (!pressed) Held.Remove(key);
        }
        public static bool GetKey(KeyCode key) => Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        internal static void EndFrame() { Down.Clear(); }
        internal static void Clear() { Held.Clear(); EndFrame(); }
    }

    public enum EventType { MouseDown = 0, KeyDown = 4, Repaint = 7, Layout = 8 }

    public partial class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; set; } = EventType.Repaint;
    }
}

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => name != null;
    }

    public enum LoadSceneMode { Single, Additive }

    public static partial class SceneManager
    {
        private static Scene _active = new Scene { name = "Title", buildIndex = 0 };
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => _active;
        /// <summary>Switches the active scene: every object not kept with DontDestroyOnLoad is destroyed.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in new List<GameObject>(GameObject.All))
                if (go && !go.dontDestroy && go.transform.parent == null) Object.Destroy(go);
            // In this stub the scene swap and sceneLoaded happen during the call, while Unity
            // finishes a LoadScene in the next frame. The buildIndex just counts up by one instead
            // of coming from the build settings.
            _active = new Scene { name = sceneName, buildIndex = _active.buildIndex + 1 };
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
