// Stand-in for Unity's player loop, Time, Debug and Application. Not Unity: the example and the tests
// step frames by hand through Loop.Step, which runs Start, Update, LateUpdate, OnGUI and coroutines,
// then destroys what Object.Destroy marked during the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Loop
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(float at, Action action)> Timers = new List<(float, Action)>();
        /// <summary>Objects that Object.Destroy marked; they go at the end of the frame, as in Unity.</summary>
        internal static readonly List<Object> Doomed = new List<Object>();

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt = 0.02f)
        {
            Time.deltaTime = dt;
            // This stub has no time scale, so time and unscaledTime always advance by the same dt.
            Time.time += dt;
            Time.unscaledTime += dt;
            Time.frameCount++;
            foreach (var t in Timers.Where(t => t.at <= Time.time).ToList()) { Timers.Remove(t); t.action(); }
            Run(mb => { if (!mb.started) { mb.started = true; mb.SafeCall("Start"); } });
            Run(mb => mb.SafeCall("Update"));
            foreach (var co in Coroutines.ToList()) if (!co.done && co.waitUntil <= Time.time) Advance(co);
            Coroutines.RemoveAll(c => c.done);
            Run(mb => mb.SafeCall("LateUpdate"));
            Event.current = new Event { type = EventType.Repaint };
            GUI.BeginPass();
            // In this stub OnGUI runs once per frame, with a Repaint event only, while Unity calls
            // it at least twice per frame, once for Layout and once for Repaint.
            Run(mb => mb.SafeCall("OnGUI"));
            Input.EndFrame();
            DestroyDoomed();
        }

        private static void DestroyDoomed()
        {
            while (Doomed.Count > 0) { Object o = Doomed[0]; Doomed.RemoveAt(0); o.DestroyNow(); }
        }

        /// <summary>Steps whole frames until the given seconds have passed.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        private static void Run(Action<MonoBehaviour> call)
        {
            Behaviours.RemoveAll(b => !b);
            foreach (var mb in Behaviours.ToList())
                if (mb && mb.isActiveAndEnabled) call(mb);
        }

        internal static void Later(float seconds, Action action) => Timers.Add((Time.time + seconds, action));

        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (!co.owner || co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; return;
                    case WaitUntil u: if (u.predicate()) continue; co.stack.Push(WaitFor(u.predicate)); return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine other: co.stack.Push(WaitFor(() => other.done)); return;
                    default: co.waitUntil = 0f; return;
                }
            }
        }

        private static IEnumerator WaitFor(Func<bool> done) { while (!done()) yield return null; }

        /// <summary>Destroys every object and stops the loop: a fresh start for the next test.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.All.ToList()) Object.Destroy(go);
            DestroyDoomed();
            GameObject.All.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Timers.Clear();
            Time.time = Time.unscaledTime = 0f;
            Time.deltaTime = 0.02f;
            Input.Clear();
            GUI.BeginPass();
        }
    }

    public static partial class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static partial class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
        public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);
    }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, Unknown = 42, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static partial class Application
    {
        /// <summary>The operating system's language; the driver sets it.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
    }
}
