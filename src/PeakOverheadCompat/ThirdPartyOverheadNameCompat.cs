/*
 * Adds a coloured class-name prefix to the overhead player names drawn by two other plugins,
 * without compiling against them. Initialize supplies the actor-to-class lookup and a logger.
 * Tick, called each frame, checks once a second whether each plugin's dll sits under the BepInEx
 * plugin folder and, if so, finds its types by reflection and installs Harmony patches. The
 * patches find the actor behind a label, build the prefix from ClassNameOf and ColorHexOf, and
 * splice it in with Rebuild, which strips any earlier prefix first so repeated updates never
 * stack. Reflection handles and per-actor caches are static fields shared by all patches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace PeakOverheadCompat
{
    /// <summary>
    /// 兼容第三方「头顶显示玩家 id」模组（BetterPlayerDistance / Sense of Direction）：
    /// 在它们显示的玩家名前加上本模组的「【职业】」前缀（按玩家颜色着色），
    /// 使职业名随第三方标签一起显示 / 更新 / 隐藏。
    /// 不引用第三方程序集：仅当插件目录中存在对应 dll 且已加载时，通过反射挂补丁：
    ///   · BetterPlayerDistance：Tracking.ExtractDisplayName 后置补丁改写返回值；
    ///     PlayerLabel.UpdateState 后置补丁改写 _displayName 并清空 _lastContent；
    ///   · Sense of Direction：PlayerLabel.Refresh(string, ...) 前置补丁改写名字参数，
    ///     通过 PlayerLabelController._entries 找到对应 Character。
    /// 所有补丁都包在 try/catch 里，异常时原样放行。
    /// </summary>
    public static class ThirdPartyOverheadNameCompat
    {
        private const string BpdDll = "BetterPlayerDistance.dll";
        private const string SodDll = "SenseOfDirection.dll";

        /// <summary>
        /// Returns the class name for an actor number; a null or empty result means no prefix is
        /// shown.
        /// </summary>
        private static Func<int, string> _classNameByActor;
        private static Action<string> _warn;
        private static bool _initialized;
        private static float _nextTry;
        /// <summary>
        /// "Done" means no further attempts: the plugin is absent, was patched, or threw while
        /// being patched. "Applied" means its patches were actually installed.
        /// </summary>
        private static bool _bpdDone;
        private static bool _sodDone;
        private static bool _bpdApplied;
        private static bool _sodApplied;
        /// <summary>
        /// Ensures the success message is logged at most once, and only after both plugins have
        /// been patched.
        /// </summary>
        private static bool _loggedApplied;

        private static FieldInfo _bpdCharacterField;
        private static FieldInfo _bpdDisplayNameField;
        private static FieldInfo _bpdLastContentField;
        private static FieldInfo _sodEntriesField;
        private static FieldInfo _sodEntryLabelField;
        private static PropertyInfo _sodInstanceProp;
        private static FieldInfo _sodInstanceField;

        private const string ColorFallback = "FFFFFF";
        private const float ColorRetrySeconds = 0.5f;

        public static void Initialize(Func<int, string> classNameByActor, Action<string> warn)
        {
            _classNameByActor = classNameByActor;
            _warn = warn;
            // Until this runs, Tick does nothing and Active is false, so any patches already
            // installed pass names through unchanged.
            _initialized = true;
        }

        /// <summary>
        /// <para>每帧调用一次。</para>
        /// <para>补丁尚未挂完时每秒重试一次（目标模组可能在本模组之后才加载）。</para>
        /// </summary>
        public static void Tick(HarmonyLib.Harmony harmony)
        {
            if (!_initialized || harmony == null) return;
            if (_bpdDone && _sodDone) return;
            if (Time.time < _nextTry) return;
            _nextTry = Time.time + 1f;
            // A missing dll marks that plugin done at once. If the dll is installed but its types
            // are not loaded yet, Apply returns false and the plugin is retried on the next
            // one-second tick.
            if (!_bpdDone) _bpdDone = !Installed(BpdDll) || ApplyBpd(harmony);
            if (!_sodDone) _sodDone = !Installed(SodDll) || ApplySod(harmony);
            if (_bpdApplied && _sodApplied && !_loggedApplied)
            {
                _loggedApplied = true;
                Warn("[兼容] 已挂载第三方头顶id显示模组兼容补丁（BetterPlayerDistance / Sense of Direction）。");
            }
        }
        private static bool Installed(string dllFileName)
        {
            try
            {
                var pluginPath = BepInEx.Paths.PluginPath;
                if (!string.IsNullOrEmpty(pluginPath) && System.IO.Directory.Exists(pluginPath))
                {
                    // Subfolders are searched too, so a plugin in its own directory is found; any
                    // IO error reads as not installed.
                    return System.IO.Directory.GetFiles(pluginPath, dllFileName, System.IO.SearchOption.AllDirectories).Length > 0;
                }
            }
            catch
            {
            }
            return false;
        }
        private static void Warn(string msg)
        {
            try
            {
                _warn?.Invoke(msg);
            }
            catch
            {
            }
        }
        private static Type FindType(string assemblyName, string simpleName)
        {
            try
            {
                Assembly asm = FindAssembly(assemblyName);
                // Matches by simple type name inside the named assembly and takes the first match.
                // A failing GetTypes call yields null.
                if (asm != null) foreach (var t in asm.GetTypes()) if (t != null && t.Name == simpleName) return t;
            }
            catch { }
            return null;
        }
        private static Assembly FindAssembly(string simpleName)
        {
            try
            {
                // Only the simple assembly name is compared, so version and culture do not matter.
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if (a != null && a.GetName().Name == simpleName) return a;
            }
            catch { }
            return null;
        }

        private static bool ApplyBpd(HarmonyLib.Harmony harmony)
        {
            try
            {
                Type tracking = FindType("BetterPlayerDistance", "Tracking");
                Type playerLabel = FindType("BetterPlayerDistance", "PlayerLabel");
                if (tracking == null || playerLabel == null) return false;
                var extract = tracking.GetMethod("ExtractDisplayName", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                var updateState = playerLabel.GetMethod("UpdateState", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                _bpdCharacterField = playerLabel.GetField("_character", BindingFlags.Instance | BindingFlags.NonPublic);
                _bpdDisplayNameField = playerLabel.GetField("_displayName", BindingFlags.Instance | BindingFlags.NonPublic);
                _bpdLastContentField = playerLabel.GetField("_lastContent", BindingFlags.Instance | BindingFlags.NonPublic);
                // All five members must be found before anything is patched; otherwise false keeps
                // the plugin pending for another try.
                if (extract == null || updateState == null || _bpdCharacterField == null || _bpdDisplayNameField == null || _bpdLastContentField == null) return false;
                harmony.Patch(extract, postfix: new HarmonyMethod(AccessTools.Method(typeof(BpdExtractNamePatch), nameof(BpdExtractNamePatch.Postfix))));
                harmony.Patch(updateState, postfix: new HarmonyMethod(AccessTools.Method(typeof(BpdLabelPatch), nameof(BpdLabelPatch.Postfix))));
                _bpdApplied = true;
                return true;
            }
            catch (Exception e)
            {
                Warn("[兼容] BetterPlayerDistance 补丁失败：" + e.Message);
                // Returning true after an exception marks the plugin done, so the failure is
                // logged once and patching is not attempted again.
                return true;
            }
        }

        private static bool ApplySod(HarmonyLib.Harmony harmony)
        {
            try
            {
                Type controller = FindType("SenseOfDirection", "PlayerLabelController");
                Type playerLabel = FindType("SenseOfDirection", "PlayerLabel");
                if (controller == null || playerLabel == null) return false;
                _sodEntriesField = controller.GetField("_entries", BindingFlags.Instance | BindingFlags.NonPublic);
                _sodInstanceProp = controller.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                // The static field is looked up only when there is no Instance property; one of
                // the two is required below.
                _sodInstanceField = _sodInstanceProp == null ? controller.GetField("_instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) : null;
                Type entryType = controller.GetNestedType("Entry", BindingFlags.NonPublic);
                _sodEntryLabelField = entryType?.GetField("Label", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                MethodInfo refreshInstance = null;
                // The first Refresh overload whose first parameter is a string is chosen, because
                // that string is the name the prefix rewrites.
                foreach (var m in playerLabel.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    if (m.Name != "Refresh") continue;
                    var pa = m.GetParameters();
                    if (pa.Length >= 1 && pa[0].ParameterType == typeof(string)) { refreshInstance = m; break; }
                }
                if (refreshInstance == null || _sodEntriesField == null || (_sodInstanceProp == null && _sodInstanceField == null) || _sodEntryLabelField == null) return false;
                harmony.Patch(refreshInstance, prefix: new HarmonyMethod(AccessTools.Method(typeof(SodRefreshPatch), nameof(SodRefreshPatch.Prefix))));
                _sodApplied = true;
                return true;
            }
            catch (Exception e)
            {
                Warn("[兼容] Sense of Direction 补丁失败：" + e.Message);
                return true;
            }
        }
        // ===================== 对外 API =====================

        /// <summary>核心是否已初始化且能查职业（否则所有补丁原样放行）。</summary>
        internal static bool Active => _initialized && _classNameByActor != null;

        /// <summary>
        /// 本 actor 当前已知职业名；未知或查询出错时返回 null。
        /// </summary>
        internal static string ClassNameOf(int actor)
        {
            // Null before Initialize; a lookup that throws is treated as an unknown class.
            if (_classNameByActor == null)
            {
                return null;
            }
            try
            {
                return _classNameByActor(actor);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 按 actor 查找对应 Character（带缓存），只读不写任何游戏状态。
        /// </summary>
        internal static Character CharacterOf(int actor)
        {
            Character ch;
            // Unity's null check also rejects a destroyed Character, which leads to a fresh scan
            // whose hit overwrites the stale entry.
            if (_characterByActor.TryGetValue(actor, out ch) && ch != null)
            {
                return ch;
            }
            var all = Character.AllCharacters;
            if (all != null)
            {
                for (int i = 0; i < all.Count; i++)
                {
                    var c = all[i];
                    // Characters without a networked owner cannot be matched to an actor number,
                    // so they are skipped.
                    if (c == null || c.photonView == null || c.photonView.Owner == null) continue;
                    if (c.photonView.Owner.ActorNumber == actor)
                    {
                        _characterByActor[actor] = c;
                        return c;
                    }
                }
            }
            // Misses are not cached, so a character that spawns later is found on a later call.
            return null;
        }

        /// <summary>
        /// 该玩家角色 PlayerColor 的十六进制值（按 ViewID 缓存）；
        /// 读取失败时返回白色，并在短时间内不再重试。
        /// </summary>
        internal static string ColorHexOf(int actor)
        {
            var ch = CharacterOf(actor);
            // viewId stays 0 when there is no character or view, and 0 turns off the colour cache
            // for this call.
            int viewId = (ch != null && ch.photonView != null) ? ch.photonView.ViewID : 0;

            if (viewId != 0)
            {
                string cached;
                // A cached colour for the view takes priority over any pending retry delay.
                if (_colorByViewId.TryGetValue(viewId, out cached))
                {
                    return cached;
                }
            }
            float retryAt;
            // After a failed read, the actor gets white for 0.5 seconds before another read is
            // attempted.
            if (_colorRetryAt.TryGetValue(actor, out retryAt) && Time.time < retryAt)
            {
                return ColorFallback;
            }
            string read;
            if (TryReadColorOf(ch, out read))
            {
                // A successful read without a view is returned but not cached, so it is read again
                // on the next call.
                if (viewId != 0)
                {
                    _colorByViewId[viewId] = read;
                }
                return read;
            }
            _colorRetryAt[actor] = Time.time + ColorRetrySeconds;
            return ColorFallback;
        }
        private static bool TryReadColorOf(Character ch, out string hex)
        {
            hex = ColorFallback;
            try
            {
                if (ch == null || ch.refs == null || ch.refs.customization == null)
                {
                    return false;
                }
                // ToHtmlStringRGB yields six hex digits with no '#' and no alpha, which
                // BuildPrefix places after "<color=#".
                hex = UnityEngine.ColorUtility.ToHtmlStringRGB(ch.refs.customization.PlayerColor);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Example: class "Medic" with colour FF8800 gives
        /// &lt;color=#FF8800&gt;【Medic】&lt;/color&gt;. With no class, or before Initialize, it
        /// returns null.
        /// </summary>
        internal static string BuildPrefix(int actor)
        {
            if (!Active)
            {
                return null;
            }
            string cls = ClassNameOf(actor);
            if (string.IsNullOrEmpty(cls))
            {
                return null;
            }
            return "<color=#" + ColorHexOf(actor) + ">【" + cls + "】</color>";
        }
        /// <summary>
        /// Removes only a prefix shaped like the one BuildPrefix makes: the text must start with a
        /// colour tag and have 】 before its first &lt;/color&gt;. Example:
        /// "&lt;color=#FF8800&gt;【Medic】&lt;/color&gt;Bob" becomes "Bob", while
        /// "&lt;color=#FF8800&gt;Bob&lt;/color&gt;" has no 】 and is returned unchanged.
        /// </summary>
        internal static string Strip(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            if (!text.StartsWith("<color=#", StringComparison.Ordinal))
            {
                return text;
            }
            int closeTag = text.IndexOf("</color>", StringComparison.Ordinal);
            if (closeTag < 0)
            {
                return text;
            }
            int close = text.IndexOf('】');
            if (close < 0 || close > closeTag)
            {
                return text;
            }
            return text.Substring(closeTag + "</color>".Length);
        }
        internal static string Rebuild(string text, int actor)
        {
            // Stripping first makes repeated calls safe: an already prefixed name has its old
            // prefix replaced instead of gaining a second one. An unknown class yields the bare
            // name.
            string tail = Strip(text);
            string prefix = BuildPrefix(actor);
            return prefix != null ? prefix + tail : tail;
        }

        /// <summary>
        /// 从形如 "NAME (12345) [9p:4]" 的 PlayerName 对象名里取出 actor（最后一个冒号之后的数字）。
        /// </summary>
        internal static bool TryActorFromObjName(string objName, out int actor)
        {
            actor = 0;
            if (string.IsNullOrEmpty(objName))
            {
                return false;
            }
            // Example: in "Bob [x:12]" the last ':' follows '['. The text after it, "12]", loses
            // its ']' and parses as 12. "Bob:1 [x]" fails because its only colon comes before the
            // bracket.
            int open = objName.IndexOf('[');
            int sep = objName.LastIndexOf(':');
            if (open == -1 || sep == -1 || sep <= open)
            {
                return false;
            }
            return int.TryParse(objName.Substring(sep + 1).Trim().TrimEnd(']').Trim(), out actor);
        }
        // =================== 缓存 ===================
        private static readonly Dictionary<int, string> _colorByViewId = new Dictionary<int, string>();
        /// <summary>
        /// Entries in these caches are only ever added or overwritten. Colours are keyed by view,
        /// so a character with a new view has its colour read again.
        /// </summary>
        private static readonly Dictionary<int, Character> _characterByActor = new Dictionary<int, Character>();
        private static readonly Dictionary<int, float> _colorRetryAt = new Dictionary<int, float>();
        /// <summary>
        /// Postfix on the other plugin's name extraction. It reads the actor from the object name
        /// and, when a class is known, replaces the result with the prefixed name. In every other
        /// case, or on an exception, __result stays as the original returned it.
        /// </summary>
        internal static class BpdExtractNamePatch
        {
            public static void Postfix(string objName, ref string __result)
            {
                try
                {
                    if (!Active || string.IsNullOrEmpty(__result))
                    {
                        return;
                    }
                    int actor;
                    if (!TryActorFromObjName(objName, out actor))
                    {
                        return;
                    }
                    string cls = ClassNameOf(actor);
                    if (string.IsNullOrEmpty(cls))
                    {
                        return;
                    }
                    __result = Rebuild(__result, actor);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// BPD PlayerLabel.UpdateState 后置：补上职业前缀（只在期望文本变化时写入）。
        /// </summary>
        internal static class BpdLabelPatch
        {
            private sealed class LabelState
            {
                public string Original;
                public string Desired;
            }
            /// <summary>
            /// State is keyed weakly by the label object, so an entry goes away once its label is
            /// collected. Original is the first display name seen, with any prefix stripped;
            /// Desired is the text last written.
            /// </summary>
            private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, LabelState> States = new System.Runtime.CompilerServices.ConditionalWeakTable<object, LabelState>();
            public static void Postfix(object __instance)
            {
                try
                {
                    if (__instance == null)
                    {
                        return;
                    }
                    if (_bpdDisplayNameField == null || _bpdCharacterField == null || _bpdLastContentField == null)
                    {
                        return;
                    }
                    Character ch = _bpdCharacterField.GetValue(__instance) as Character;
                    if (ch == null || ch.photonView == null || ch.photonView.Owner == null)
                    {
                        return;
                    }
                    int actor = ch.photonView.Owner.ActorNumber;
                    LabelState st = States.GetOrCreateValue(__instance);
                    if (st.Original == null)
                    {
                        // Captured once per label. Later calls rebuild from this value, because
                        // the field itself already holds the prefixed text.
                        st.Original = Strip(_bpdDisplayNameField.GetValue(__instance) as string);
                    }
                    // Recomputed on every update, so a change of class or colour, or a class
                    // becoming unknown, shows up. An empty original is kept as it is.
                    string desired = string.IsNullOrEmpty(st.Original) ? st.Original : Rebuild(st.Original, actor);
                    // When the desired text is unchanged, no reflection writes happen on this
                    // update.
                    if (st.Desired == desired)
                    {
                        return;
                    }
                    st.Desired = desired;
                    _bpdDisplayNameField.SetValue(__instance, desired);
                    // _lastContent is set to null together with each write of a new display name.
                    _bpdLastContentField.SetValue(__instance, null);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Prefix on the other plugin's label Refresh. It finds the controller entry whose Label is
        /// this label, takes that entry's Character key, and rewrites the name argument before
        /// Refresh uses it.
        /// </summary>
        internal static class SodRefreshPatch
        {
            public static void Prefix(object __instance, ref string name)
            {
                try
                {
                    if (__instance == null || string.IsNullOrEmpty(name))
                    {
                        return;
                    }
                    if (!Active)
                    {
                        return;
                    }
                    if (_sodEntriesField == null || _sodEntryLabelField == null)
                    {
                        return;
                    }
                    if (_sodInstanceProp == null && _sodInstanceField == null)
                    {
                        return;
                    }

                    // The static controller comes from the Instance property when it exists,
                    // otherwise from the _instance field.
                    object controller = _sodInstanceProp != null ? _sodInstanceProp.GetValue(null) : _sodInstanceField.GetValue(null);
                    if (controller == null)
                    {
                        return;
                    }
                    // The non-generic IDictionary lets the entries be read without knowing their
                    // generic types.
                    System.Collections.IDictionary entries = _sodEntriesField.GetValue(controller) as System.Collections.IDictionary;
                    if (entries == null)
                    {
                        return;
                    }
                    // A linear scan. The first matching entry ends the search whether or not it
                    // yields an actor; with no match, the name passes through unchanged.
                    foreach (System.Collections.DictionaryEntry kv in entries)
                    {
                        if (_sodEntryLabelField.GetValue(kv.Value) != __instance)
                        {
                            continue;
                        }
                        Character ch = kv.Key as Character;
                        if (ch == null)
                        {
                            return;
                        }
                        if (ch.photonView == null || ch.photonView.Owner == null)
                        {
                            return;
                        }
                        name = Rebuild(name, ch.photonView.Owner.ActorNumber);
                        return;
                    }
                }
                catch
                {
                }
            }
        }
    }
}
