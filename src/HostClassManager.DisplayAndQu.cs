/*
 * Shows each player's class and runs the Qu class mechanics for a Photon-based mod. The host reads
 * classes from its local `_ledger` and `PublishClassSnapshot` broadcasts two messages through
 * `ClassDisplayNet`: an actor-number-to-class-code snapshot and a code-to-name table. Clients
 * apply these in `OnEvent`, which also queues toasts from the master. Lookups, overhead name
 * prefixes and the class list branch on `PhotonNetwork.IsMasterClient`, reading the ledger on the
 * host and the received snapshot on clients. `PushNativeOverlay` feeds toasts and the panel to the
 * native overlay, and `OnGUI` draws the same content with IMGUI only while that overlay is not
 * ready. The Qu section combines a per-frame `TickQu` (forced climb release, timed "blockchain"
 * spores and infection, "many Qu" stacks) with item hooks for decomposing and for eating early
 * worms.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Bootstrap;
using ExitGames.Client.Photon;
using HarmonyLib;
using Photon.Pun;
using Photon.Realtime;
using NativeOverlay = PeakNativeUi.NativeOverlay;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using TextAnchor = UnityEngine.TextAnchor;
using UComponent = UnityEngine.Component;
using UVector3 = UnityEngine.Vector3;
using UDebug = UnityEngine.Debug;
using UColor = UnityEngine.Color;
using UGameObject = UnityEngine.GameObject;
using UKeyCode = UnityEngine.KeyCode;
using UMath = UnityEngine.Mathf;
using URandom = UnityEngine.Random;
using UCursor = UnityEngine.Cursor;
using UCursorLockMode = UnityEngine.CursorLockMode;
using UInput = UnityEngine.Input;
using UTexture2D = UnityEngine.Texture2D;
using UMaterial = UnityEngine.Material;
using UTime = UnityEngine.Time;
using UScreen = UnityEngine.Screen;
using UGUI = UnityEngine.GUI;
using UGUIStyle = UnityEngine.GUIStyle;
using UFontStyle = UnityEngine.FontStyle;
using URect = UnityEngine.Rect;

namespace RollOfTheScout
{
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        // 仅在配置值变化时才更新缓存（避免每帧字符串解析/枚举分配）。
        private void RefreshClassListInputCache()
        {
            // The config is read on every call, but the key is re-parsed and the mode
            // re-classified only when the raw string differs from the cached one, so a frame with
            // no change does no parsing.
            string key = ModConfig.General.ClassListKey.Value;
            if (!string.Equals(_classListKeyRaw, key))
            {
                _classListKeyRaw = key;
                // Unrecognised or empty key text falls back to Tab inside ParseKey, so the cached
                // key is always a usable KeyCode.
                _classListKeyParsed = ParseKey(key);
            }
            // A null mode is turned into an empty string so that Contains and ToLowerInvariant
            // below cannot throw; an empty mode ends up as kind 0.
            string mode = ModConfig.General.ClassListMode.Value ?? string.Empty;
            if (!string.Equals(_classListModeRaw, mode))
            {
                _classListModeRaw = mode;
                string ml = mode.ToLowerInvariant();
                // Kind 1 is hold, kind 2 is toggle, and 0 is anything else (a timed press). The
                // Chinese words are matched on the original text and the English ones on the
                // lower-cased copy, so "Hold" gives 1. Hold is tested first, so text that contains
                // both words counts as hold.
                _classListModeKind = mode.Contains("按住") || ml.Contains("hold") ? 1
                    : mode.Contains("切换") || ml.Contains("toggle") ? 2 : 0;
            }
        }

        /// <summary>
        /// The text is trimmed and matched case-insensitively against the KeyCode names, so " tab "
        /// parses to Tab; null, empty or unparseable text returns Tab.
        /// </summary>
        private static UKeyCode ParseKey(string text)
        {
            if (!string.IsNullOrEmpty(text) &&
                Enum.TryParse(text.Trim(), true, out UKeyCode key))
            {
                return key;
            }
            return UKeyCode.Tab;
        }

        /// <summary>
        /// Refreshes the cached mode first so a config change applies on the very next check.
        /// </summary>
        private bool ClassListVisible()
        {
            RefreshClassListInputCache();
            if (_classListModeKind == 1) { return _classListHeld; }
            if (_classListModeKind == 2) { return _classListToggled; }
            // In the default timed mode, the list stays visible while the game clock is before
            // _classListPressUntil.
            return UTime.time < _classListPressUntil;
        }

        /// <summary>
        /// Resolves one character's class code. The host asks the ledger directly. A client maps
        /// the character's owner actor number through the last received snapshot. A null character,
        /// view or owner, or an actor missing from the snapshot, gives None.
        /// </summary>
        private int GetLocalClassCode(Character character)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                return (int)_ledger.GetClass(character);
            }
            Photon.Realtime.Player owner = character != null && character.photonView != null
                ? character.photonView.Owner
                : null;
            if (owner != null && _remoteClassMap.TryGetValue(owner.ActorNumber, out int code))
            {
                return code;
            }
            return (int)ClassType.None;
        }

        // 按 Photon Actor 查询职业码：主机读本地台账，客户端读广播快照。
        public int GetLocalClassCodeByActor(int actor)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                // The host has no actor-keyed index, so it scans every character for the one whose
                // owner has this actor number; the first match wins and entries without a view or
                // owner are skipped.
                List<Character> list = Character.AllCharacters;
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        Character candidate = list[i];
                        if (candidate == null || candidate.photonView == null) { continue; }
                        if (candidate.photonView.Owner == null) { continue; }
                        if (candidate.photonView.Owner.ActorNumber == actor)
                        {
                            return (int)_ledger.GetClass(candidate);
                        }
                    }
                }
                // No character owned by that actor exists on the host, so None is returned rather
                // than a stale value.
                return (int)ClassType.None;
            }
            // A client answers only from the snapshot map; actors the host did not include report
            // None.
            if (_remoteClassMap.TryGetValue(actor, out int code))
            {
                return code;
            }
            return (int)ClassType.None;
        }

        /// <summary>
        /// Prefers the name text the host broadcast for this code. An empty or missing entry falls
        /// back to the local description of the enum value.
        /// </summary>
        private string RemoteClassNameOf(int code)
        {
            if (_remoteClassNames.TryGetValue(code, out string name) &&
                !string.IsNullOrEmpty(name))
            {
                return name;
            }
            return ClassLedger.Describe((ClassType)code);
        }

        // 与 GetLocalClassCodeByActor 配对使用；无记录时返回空串。
        public string GetLocalClassNameByActor(int actor)
        {
            // None maps to an empty string instead of a "none" label, so callers can treat an
            // empty result as "no class".
            int code = GetLocalClassCodeByActor(actor);
            if (code != (int)ClassType.None)
            {
                return RemoteClassNameOf(code);
            }
            return string.Empty;
        }

        // 职业列表文本：主机按台账生成，客户端按广播快照生成。
        private List<string> BuildClassListLines()
        {
            List<string> lines = new List<string>();
            // The host builds one line per active character, in the order HostApi returns them, as
            // "nick：class".
            if (PhotonNetwork.IsMasterClient)
            {
                foreach (Character character in HostApi.GetActiveCharacters())
                {
                    lines.Add(Nick(character) + "：" + ClassLedger.Describe(_ledger.GetClass(character)));
                }
            }
            else
            {
                Room room = PhotonNetwork.CurrentRoom;
                // A client iterates the ordered snapshot list, not the map, so lines follow the
                // host's broadcast order.
                foreach (KeyValuePair<int, int> kv in _remoteClasses)
                {
                    Photon.Realtime.Player player = room != null ? room.GetPlayer(kv.Key) : null;
                    // A player who has left the room or has no nickname is shown by actor number,
                    // for example actor 7 becomes "#7".
                    string name = player != null && !string.IsNullOrEmpty(player.NickName)
                        ? player.NickName
                        : $"#{kv.Key}";
                    lines.Add(name + "：" + RemoteClassNameOf(kv.Value));
                }
            }
            return lines;
        }

        // =========================================================================================
        // 职业广播：主机把职业快照（Actor -> 职业码）与职业名称表广播给所有客户端。
        // =========================================================================================
        private void PublishClassSnapshot()
        {
            // Nothing is sent while the ledger is empty or no character is active, so clients keep
            // their previous snapshot.
            if (_ledger.Count == 0) { return; }
            List<Character> characters = HostApi.GetActiveCharacters();
            if (characters.Count == 0) { return; }
            List<KeyValuePair<int, int>> pairs = new List<KeyValuePair<int, int>>(characters.Count);
            List<KeyValuePair<int, string>> names = new List<KeyValuePair<int, string>>();
            // Tracks which class codes already have a name entry, so each name is sent once. For
            // example, three players with codes 2, 2 and 5 give three pairs but only two names.
            HashSet<int> seenCodes = new HashSet<int>();
            foreach (Character character in characters)
            {
                // A character whose view or owner is missing cannot be keyed by actor number and
                // is left out of the snapshot.
                Photon.Realtime.Player owner = character.photonView != null ? character.photonView.Owner : null;
                if (owner != null)
                {
                    int code = (int)_ledger.GetClass(character);
                    pairs.Add(new KeyValuePair<int, int>(owner.ActorNumber, code));
                    if (seenCodes.Add(code))
                    {
                        names.Add(new KeyValuePair<int, string>(code, ClassLedger.Describe((ClassType)code)));
                    }
                }
            }
            if (pairs.Count == 0) { return; }  // 拿不到任何 owner → 跳过本次广播
            // The snapshot is sent before the name table; clients look names up when drawing, so
            // either order still resolves once both have arrived.
            ClassDisplayNet.BroadcastClassSnapshot(pairs);
            ClassDisplayNet.BroadcastClassNames(names);
        }

        void IOnEventCallback.OnEvent(EventData photonEvent)
        {
            // Ignores every Photon event that does not carry this mod's event code.
            if (photonEvent == null || photonEvent.Code != ClassDisplayNet.EventCode)
            {
                return;
            }
            // The host is the source of these messages, so it never applies them to itself.
            if (PhotonNetwork.IsMasterClient)
            {
                return;
            }
            Photon.Realtime.Player masterClient = PhotonNetwork.MasterClient;
            // Only events sent by the current master client's actor are accepted; the same payload
            // from any other sender is dropped.
            if (masterClient == null || photonEvent.Sender != masterClient.ActorNumber)
            {
                return;
            }
            try
            {
                // The expected payload is an object array of mod id string, operation byte and
                // string body. Shorter arrays, a foreign id or an empty body are ignored. A bad
                // operation value throws from Convert.ToByte and is caught below.
                object[] args = photonEvent.CustomData as object[];
                if (args == null || args.Length < 3) { return; }
                string ns = args[0] as string;
                if (ns == null || ns != ClassDisplayNet.ModId) { return; }
                byte op = Convert.ToByte(args[1]);
                string payload = args[2] as string;
                if (string.IsNullOrEmpty(payload)) { return; }
                if (op == ClassDisplayNet.KindClassSnapshot)
                {
                    // A snapshot replaces all previous state. Both the ordered list and the lookup
                    // map are cleared and refilled together. If an actor repeats, the list keeps
                    // both entries while the map keeps the last one.
                    _remoteClasses.Clear();
                    _remoteClassMap.Clear();
                    foreach (KeyValuePair<int, int> pair in ClassDisplayNet.ParseSnapshot(payload))
                    {
                        _remoteClasses.Add(pair);
                        _remoteClassMap[pair.Key] = pair.Value;
                    }
                    // A snapshot that parses to nothing clears the flag, which hides the client's
                    // class list until a non-empty snapshot arrives.
                    _hasRemoteSnapshot = _remoteClasses.Count > 0;
                }
                else if (op == ClassDisplayNet.KindClassNames)
                {
                    // Names are merged into the existing table rather than replacing it, so a code
                    // keeps its last known name until a later message overwrites it.
                    foreach (KeyValuePair<int, string> entry in ClassDisplayNet.ParseClassNames(payload))
                    {
                        _remoteClassNames[entry.Key] = entry.Value;
                    }
                }
                else if (op == ClassDisplayNet.KindToast)
                {
                    // When the cap is reached, the oldest toast and its expiry are removed
                    // together, keeping the two lists index-aligned.
                    if (_toasts.Count >= ToastMaxCount)
                    {
                        _toasts.RemoveAt(0);
                        _toastExpiries.RemoveAt(0);
                    }
                    _toasts.Add(payload);
                    _toastExpiries.Add(UTime.time + ToastDuration);
                    // The version counter changes on every added toast and is handed to the native
                    // overlay together with the list.
                    _toastVersion++;
                }
            }
            catch (Exception ex)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 处理职业显示广播时异常：" + ex.Message);
            }
        }

        // 头顶名字前缀：为 playerNameText[index] 对应的角色注入职业名前缀。
        public void OnOverheadNameTick(UIPlayerNames ui, int index)
        {
            // The prefix feature is gated by config. The index is bounds-checked against the UI's
            // name array before use.
            if (!ModConfig.General.NamePrefix.Value) { return; }
            if (ui == null) { return; }
            PlayerName[] array = ui.playerNameText;
            if (array == null || index < 0 || index >= array.Length) { return; }
            PlayerName pn = array[index];
            if (pn == null) { return; }
            CharacterInteractible ci = pn.characterInteractable;
            Character character = ci != null ? ci.character : null;
            if (character == null) { return; }
            // The class name is supplied as a callback, which returns an empty string for
            // characters without a class.
            OverheadNamePrefix.Apply(pn, character, OverheadClassNameOf);
        }

        private string OverheadClassNameOf(Character character)
        {
            int code = GetLocalClassCode(character);
            if (code != (int)ClassType.None)
            {
                return RemoteClassNameOf(code);
            }
            return string.Empty;
        }

        // 原生 overlay 未就绪时回退 IMGUI 绘制 Toast 与职业列表。
        private void OnGUI()
        {
            // When the native overlay is ready, IMGUI draws nothing, so toasts and the list are
            // not shown twice.
            if (NativeOverlay.Ready)
            {
                return;
            }
            DrawToasts();
            DrawClassList();
        }

        // 原生 uGUI overlay：推送 Toast 与职业列表面板。
        private void PushNativeOverlay()
        {
            // If the overlay cannot be set up, nothing is pushed this call.
            if (!NativeOverlay.Ensure())
            {
                return;
            }
            // Toasts are pushed on every call, independent of whether the class panel is wanted.
            NativeOverlay.SetToast(_toasts, _toastVersion);
            // Applies the same gate as DrawClassList: visible, mod enabled, and data present (a
            // non-empty ledger on the host, a received non-empty snapshot on a client).
            bool panelWanted = ClassListVisible() && ModConfig.General.Enabled.Value &&
                (PhotonNetwork.IsMasterClient ? _ledger.Count > 0 : _hasRemoteSnapshot);
            if (!panelWanted)
            {
                NativeOverlay.SetPanelHidden();
                return;
            }
            List<string> lines = BuildClassListLines();
            // An empty line list hides the panel instead of showing a title with no rows.
            if (lines.Count == 0)
            {
                NativeOverlay.SetPanelHidden();
                return;
            }
            NativeOverlay.SetPanel(ClassListTitle(), lines, true);
        }

        // 标题按键值缓存，键变化时才重新拼接。
        private string ClassListTitle()
        {
            // The title is cached against the raw config string and rebuilt only when that string
            // changes. It shows the text as typed, so "tab" appears as "tab" rather than the
            // parsed key name.
            string key = ModConfig.General.ClassListKey.Value;
            if (_classListTitleCache != null &&
                string.Equals(_classListTitleCacheKey, key))
            {
                return _classListTitleCache;
            }
            _classListTitleCacheKey = key;
            return _classListTitleCache = "[职业分配] 按 " + key + " 显示";
        }

        // IMGUI 职业列表（屏幕右上角）。
        private void DrawClassList()
        {
            if (!ClassListVisible()) { return; }
            if (!ModConfig.General.Enabled.Value) { return; }
            if (PhotonNetwork.IsMasterClient)
            {
                if (_ledger.Count == 0) { return; }
            }
            else if (!_hasRemoteSnapshot)
            {
                return;
            }
            List<string> lines = BuildClassListLines();
            if (lines.Count == 0) { return; }
            // Styles are built once, on the first draw, because GUI.skin is only usable inside
            // OnGUI. Font size is screen height / 48, rounded, with a minimum of 16. For example,
            // 1440 gives 30 and 720 gives 16. The size is fixed at creation and does not follow
            // later resolution changes.
            if (_classListStyle == null)
            {
                int fontSize = UMath.Max(16, UMath.RoundToInt(UScreen.height / 48f));
                _classListTitleStyle = new UGUIStyle(UGUI.skin.label)
                {
                    fontSize = fontSize,
                    fontStyle = UFontStyle.Bold,
                    alignment = TextAnchor.MiddleLeft
                };
                _classListTitleStyle.normal.textColor = new UColor(1f, 0.9f, 0.4f);
                _classListStyle = new UGUIStyle(UGUI.skin.label)
                {
                    fontSize = fontSize,
                    alignment = TextAnchor.MiddleLeft
                };
                _classListStyle.normal.textColor = UColor.white;
            }
            // The title goes in as row 0 so the loop below draws it with the bold yellow title
            // style.
            lines.Insert(0, ClassListTitle());
            // The box is 32% of the screen width, 12 px from the top-right corner. Its height is
            // rows × 1.6 × font size plus 12. For example, font 30 with a title and three players
            // gives 48 px rows and a 204 px box.
            float boxWidth = UScreen.width * 0.32f;
            float lineHeight = _classListStyle.fontSize * 1.6f;
            float boxHeight = lineHeight * lines.Count + 12f;
            URect box = new URect(UScreen.width - boxWidth - 12f, 12f, boxWidth, boxHeight);
            // The white texture is tinted 60% black through GUI.color for the backdrop. The colour
            // is then reset to white so the labels are not tinted as well.
            UGUI.color = new UColor(0f, 0f, 0f, 0.6f);
            UGUI.DrawTexture(box, UTexture2D.whiteTexture);
            UGUI.color = UColor.white;
            for (int i = 0; i < lines.Count; i++)
            {
                UGUI.Label(new URect(box.x + 10f, box.y + 6f + lineHeight * i, box.width - 20f, lineHeight),
                    lines[i], i == 0 ? _classListTitleStyle : _classListStyle);
            }
        }

        // IMGUI Toast（屏幕左上角）。
        private void DrawToasts()
        {
            // With no toasts nothing is drawn, which also defers creating the style.
            if (_toasts.Count == 0) { return; }
            if (_toastStyle == null)
            {
                _toastStyle = new UGUIStyle(UGUI.skin.label)
                {
                    fontSize = UMath.Max(16, UMath.RoundToInt(UScreen.height / 48f)),
                    fontStyle = UFontStyle.Bold,
                    alignment = TextAnchor.MiddleLeft
                };
                _toastStyle.normal.textColor = UColor.white;
            }
            // The toast box sits 12 px from the top-left corner at 45% of screen width, and its
            // height grows with the toast count in the same way as the class list.
            float boxWidth = UScreen.width * 0.45f;
            float lineHeight = _toastStyle.fontSize * 1.6f;
            float boxHeight = lineHeight * _toasts.Count + 12f;
            URect box = new URect(12f, 12f, boxWidth, boxHeight);
            UGUI.color = new UColor(0f, 0f, 0f, 0.6f);
            UGUI.DrawTexture(box, UTexture2D.whiteTexture);
            UGUI.color = UColor.white;
            for (int i = 0; i < _toasts.Count; i++)
            {
                UGUI.Label(new URect(box.x + 10f, box.y + 6f + lineHeight * i, box.width - 20f, lineHeight),
                    _toasts[i], _toastStyle);
            }
        }
        // 死亡或完全昏迷都视为倒下。
        private static bool IsDead(Character character)
        {
            // Treats a fully passed-out character as downed too, so every Qu check that uses
            // IsDead skips unconscious players. A null character or data counts as not downed.
            if (character == null || character.data == null)
            {
                return false;
            }
            return character.data.dead || character.data.fullyPassedOut;
        }

        // 骷髅状态：data.isSkeleton。
        private static bool IsSkeleton(Character character)
        {
            // Null-safe: a missing character or data counts as not a skeleton.
            return character != null && character.data != null && character.data.isSkeleton;
        }

        // 列表中处于骷髅状态的玩家人数。
        private static int CountSkeletonPlayers(List<Character> characters)
        {
            // Returns 0 for a null list; null entries are not counted because IsSkeleton rejects
            // them.
            int count = 0;
            if (characters == null)
            {
                return 0;
            }
            foreach (Character candidate in characters)
            {
                if (IsSkeleton(candidate))
                {
                    count++;
                }
            }
            return count;
        }

        // 仅 data.dead 视为真正死亡。
        private static bool IsTrueDead(Character character)
        {
            // Unlike IsDead, this ignores the passed-out state and reports only data.dead.
            if (character == null || character.data == null)
            {
                return false;
            }
            return character.data.dead;
        }

        // 分解器物品：配置列表中的物品或任意指南书页。
        public bool IsDecomposerItem(ushort itemID, out string itemName)
        {
            // itemName stays null whenever the item id is unknown.
            itemName = null;
            string raw = ModConfig.Qu.DecomposerItems.Value;
            // The configured list is re-parsed only when the raw config text changes; otherwise
            // the cached set is reused.
            if (raw != _quDecomposerRaw)
            {
                _quDecomposerRaw = raw;
                _quDecomposerItems.Clear();
                foreach (string entry in WeightedPicker.ParseList(raw))
                {
                    _quDecomposerItems.Add(entry);
                }
            }
            // Matching is done on the prefab GameObject name looked up from the item id, not on
            // the runtime instance.
            if (!ItemDatabase.TryGetItem(itemID, out Item prefab) || prefab == null) { return false; }
            itemName = prefab.gameObject.name;
            if (_quDecomposerItems.Contains(itemName)) { return true; }
            // Any item whose name begins with the guidebook-page prefix (ordinal, case-sensitive)
            // counts even when it is not listed.
            return itemName.StartsWith(ItemNames.GuidebookPagePrefix, StringComparison.Ordinal);
        }

        public void OnQuDecomposed(Character qu)
        {
            // Runs only during a run. The hunger relief is applied before the id check, so a Qu
            // with no ledger id still gets it but is not counted.
            if (!_inRun || qu == null) { return; }
            float hunger = ModConfig.Qu.DecomposerHunger.Value;
            if (hunger > 0f)
            {
                HostApi.ApplyStatus(qu, CharacterAfflictions.STATUSTYPE.Hunger, -hunger);
            }
            string id = _ledger.IdOf(qu);
            if (string.IsNullOrEmpty(id)) { return; }
            // The per-id count is kept even while the many-Qu feature is off, so turning it on
            // later continues from the existing total.
            _quDecomposedCount.TryGetValue(id, out int count);
            count++;
            _quDecomposedCount[id] = count;
            // A negative trigger is clamped to 0, and 0 disables the reward; this also keeps the
            // modulo below from dividing by zero.
            int trigger = UMath.Max(0, ModConfig.Qu.ManyQuTriggerCount.Value);
            if (!ModConfig.Qu.ManyQuEnabled.Value || trigger <= 0) { return; }
            // A worm is granted on every trigger-th decomposition. For example, with trigger 3,
            // counts 3, 6 and 9 each grant one.
            if (count % trigger != 0) { return; }
            GrantQuWorm(qu, $"好多区（第 {count} 次分解）");
        }

        // 发放早起虫儿：优先放进物品栏，满了则在脚下生成。
        private void GrantQuWorm(Character qu, string reason)
        {
            if (qu == null) { return; }
            // Tries the inventory first, then spawning at the character's feet; only when both
            // fail is a warning logged.
            if (HostApi.GiveItemToInventorySlots(qu, ItemNames.EarlyWorm, out ItemSlot slot))
            {
                Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：" + Nick(qu) + " 获得 1 只早起虫儿。");
                return;
            }
            if (HostApi.SpawnItemAtFeet(qu, ItemNames.EarlyWorm) != null)
            {
                Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：" + Nick(qu) + " 物品栏已满，早起虫儿改在脚下生成。");
                return;
            }
            Plugin.Log.LogWarning("[RollOfTheScout] " + reason + "：" + Nick(qu) + " 的早起虫儿发放失败（物品栏已满且脚下生成失败）。");
        }

        public void OnQuItemConsumed(Item item, Character consumer)
        {
            // Both effects apply only to early worms, identified by the consumed item's prefab
            // name.
            if (!_inRun || item == null || consumer == null) { return; }
            if (!ItemDatabase.TryGetItem(item.itemID, out Item prefab) || prefab == null) { return; }
            if (prefab.gameObject.name != ItemNames.EarlyWorm) { return; }
            float curse = ModConfig.Qu.ToxinCurse.Value;
            // Curse is applied only when the consumer is a Qu. The log multiplies by 100 for
            // display, so a curse of 0.05 prints as 5.
            if (ModConfig.Qu.ToxinEnabled.Value && curse > 0f && _ledger.GetClass(consumer) == ClassType.Qu)
            {
                HostApi.ApplyStatus(consumer, CharacterAfflictions.STATUSTYPE.Curse, curse);
                Plugin.Log.LogInfo($"[RollOfTheScout] 区毒不食子：{Nick(consumer)} 食用了早起虫儿，诅咒+{curse * 100f:0.#}");
            }
            float spore = ModConfig.Qu.BlockchainFeedSpore.Value;
            if (!ModConfig.Qu.BlockchainEnabled.Value || spore <= 0f) { return; }
            // The feeder is the item's true holder. Self-feeding and non-Qu feeders add no spores.
            // The consumer's own class is not checked, so a Qu fed by another Qu can get both the
            // curse and the spores.
            Character feeder = item.trueHolderCharacter;
            if (feeder == null || feeder == consumer) { return; }
            if (_ledger.GetClass(feeder) != ClassType.Qu) { return; }
            HostApi.ApplyStatus(consumer, CharacterAfflictions.STATUSTYPE.Spores, spore);
            Plugin.Log.LogInfo($"[RollOfTheScout] 区块链：{Nick(feeder)} 喂 {Nick(consumer)} 食用早起虫儿，被喂者孢子+{spore * 100f:0.#}");
        }

        /// <summary>
        /// Climb release is checked on every call. Blockchain and many-Qu each accumulate frame
        /// time against an interval clamped to at least 1 second. Each timer resets to 0 rather
        /// than subtracting the interval, so any overshoot is discarded.
        /// </summary>
        private void TickQu(List<Character> characters)
        {
            if (!ModConfig.Qu.Enabled.Value) { return; }
            TickQuClimb(characters);
            if (ModConfig.Qu.BlockchainEnabled.Value)
            {
                _quBlockchainTimer += UTime.deltaTime;
                float interval = UMath.Max(1f, ModConfig.Qu.BlockchainInterval.Value);
                if (_quBlockchainTimer >= interval)
                {
                    _quBlockchainTimer = 0f;
                    DoQuBlockchain(characters);
                }
            }
            if (ModConfig.Qu.ManyQuEnabled.Value)
            {
                _quManyTimer += UTime.deltaTime;
                float interval = UMath.Max(1f, ModConfig.Qu.ManyQuInterval.Value);
                if (_quManyTimer >= interval)
                {
                    _quManyTimer = 0f;
                    DoQuMany(characters);
                }
            }
        }

        // 区在攀爬中每隔一段时间被强制脱手。
        private void TickQuClimb(List<Character> characters)
        {
            if (!ModConfig.Qu.ClimbEnabled.Value) { return; }
            // A zero or negative interval disables the forced release.
            float interval = ModConfig.Qu.ClimbInterval.Value;
            if (interval <= 0f) { return; }
            foreach (Character character in characters)
            {
                if (_ledger.GetClass(character) != ClassType.Qu) { continue; }
                string id = _ledger.IdOf(character);
                if (string.IsNullOrEmpty(id)) { continue; }
                // Counts as an aid when rope or vine climbing or holding a climb handle. With
                // ClimbIgnoreAids on, any aid exempts the character; for example, rope climbing
                // then does not count as climbing at all.
                bool onAid = character.data != null &&
                    (character.data.isRopeClimbing || character.data.isVineClimbing || character.data.currentClimbHandle != null);
                bool climbing = character.data != null &&
                    (character.data.isClimbing || character.data.isRopeClimbing || character.data.isVineClimbing) &&
                    !(ModConfig.Qu.ClimbIgnoreAids.Value && onAid);
                // Stopping climbing or going down removes the per-id timer, so the next climb
                // starts again from zero.
                if (!climbing || IsDead(character))
                {
                    _quClimbDrainTimer.Remove(id);
                    continue;
                }
                // A missing entry reads as 0, which starts a fresh timer on the first climbing
                // frame.
                _quClimbDrainTimer.TryGetValue(id, out float elapsed);
                elapsed += UTime.deltaTime;
                if (elapsed < interval)
                {
                    _quClimbDrainTimer[id] = elapsed;
                    continue;
                }
                // The timer resets whether or not the interrupt succeeds, so a failed attempt
                // waits a full interval before retrying; only success is logged.
                _quClimbDrainTimer[id] = 0f;
                if (InterruptClimbing(character))
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 区区？！：" + Nick(character) + " 攀爬中（雨林湿滑），强制脱手。");
                }
            }
        }

        // 区块链：区清自身孢子，附近非区玩家叠孢子，超阈值则被传染为区。
        private void DoQuBlockchain(List<Character> characters)
        {
            // A negative radius is clamped to 0. The other values are read raw and checked for
            // being positive where they are used.
            float radius = UMath.Max(0f, ModConfig.Qu.BlockchainRadius.Value);
            float selfClear = ModConfig.Qu.BlockchainSelfSporeClear.Value;
            float allySpore = ModConfig.Qu.BlockchainAllySpore.Value;
            float convertThreshold = ModConfig.Qu.BlockchainConvertThreshold.Value;
            bool convertEnabled = ModConfig.Qu.BlockchainConvertEnabled.Value;
            List<Character> converted = null;
            // The first pass lets every alive Qu clear its own spores before any other player is
            // affected.
            foreach (Character character in characters)
            {
                if (_ledger.GetClass(character) == ClassType.Qu && !IsDead(character) && selfClear > 0f)
                {
                    HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Spores, -selfClear);
                }
            }
            // The second pass considers only alive non-Qu players with an alive Qu in range.
            foreach (Character character in characters)
            {
                if (character == null || _ledger.GetClass(character) == ClassType.Qu || IsDead(character)) { continue; }
                if (!HasAliveQuWithin(character, radius)) { continue; }
                if (IsTranscendent(character))
                {
                    // A transcendent player is skipped entirely. The notice is logged once per
                    // ledger id, or per nick when the id is null.
                    if (_transcendentBlockchainLogged.Add(_ledger.IdOf(character) ?? Nick(character)))
                    {
                        Plugin.Log.LogInfo("[RollOfTheScout] 超然物外：" + Nick(character) + " 免疫区·区块链（不会被选为目标）。");
                    }
                }
                else if (convertEnabled && convertThreshold > 0f &&
                    HostApi.GetStatus(character, CharacterAfflictions.STATUSTYPE.Spores) >= convertThreshold &&
                    TryQuInfect(character))
                {
                    if (converted == null)
                    {
                        converted = new List<Character>();
                    }
                    converted.Add(character);
                }
                else if (allySpore > 0f)
                {
                    HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Spores, allySpore);
                }
            }
            // The reward needs at least one conversion this pass. It then gives one worm to every
            // alive Qu, however many players were converted.
            if (converted == null || !ModConfig.Qu.BlockchainRewardWorm.Value) { return; }
            foreach (Character character in characters)
            {
                if (_ledger.GetClass(character) == ClassType.Qu && !IsDead(character))
                {
                    GrantQuWorm(character, "区块链传染奖励");
                }
            }
        }

        private bool HasAliveQuWithin(Character target, float radius)
        {
            // Uses HostApi's radius query around the target's centre. This differs from
            // CountAliveQuWithin, which measures distances over a supplied list.
            foreach (Character other in HostApi.GetCharactersInRadius(target.Center, radius))
            {
                if (other == null || other == target || IsDead(other)) { continue; }
                if (_ledger.GetClass(other) == ClassType.Qu)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fails on a null target, a missing ledger id, a target that is already Qu, or a refused
        /// ForceAssign. Only after all of these pass are the class change, log and toast applied.
        /// </summary>
        private bool TryQuInfect(Character target)
        {
            if (target == null) { return false; }
            string id = _ledger.IdOf(target);
            if (string.IsNullOrEmpty(id)) { return false; }
            ClassType previous = _ledger.GetClass(target);
            if (previous == ClassType.Qu) { return false; }
            if (!_ledger.ForceAssign(target, ClassType.Qu)) { return false; }
            ApplyClassChange(target, id, previous, ClassType.Qu);
            Plugin.Log.LogInfo("[RollOfTheScout] 区块链：" + Nick(target) + " 孢子过量，职业 " + ClassLedger.Describe(previous) + " → 区。");
            ShowToast(Nick(target) + " 区块链：" + ClassLedger.Describe(previous) + " → 区");
            return true;
        }

        // 好多区：按物品栏虫儿与附近区的数量叠层，减饥饿、加额外体力，并按人数给予冲刺/无限体力。
        private void DoQuMany(List<Character> characters)
        {
            // Both radii are clamped to at least 0. Stack, speed and infinite counts of 0 or less
            // disable their respective checks.
            float quRadius = UMath.Max(0f, ModConfig.Qu.ManyQuQuRadius.Value);
            float thresholdRadius = UMath.Max(0f, ModConfig.Qu.ManyQuThresholdRadius.Value);
            float hunger = ModConfig.Qu.ManyQuHunger.Value;
            float stamina = ModConfig.Qu.ManyQuStamina.Value;
            int maxStacks = ModConfig.Qu.ManyQuMaxStacks.Value;
            int speedWormCount = ModConfig.Qu.ManyQuSpeedWormCount.Value;
            int speedQuCount = ModConfig.Qu.ManyQuSpeedQuCount.Value;
            int infiniteQuCount = ModConfig.Qu.ManyQuInfiniteQuCount.Value;
            foreach (Character qu in characters)
            {
                if (_ledger.GetClass(qu) != ClassType.Qu || IsDead(qu)) { continue; }
                int wormCount = CountItemInInventory(qu, ItemNames.EarlyWorm);
                // The stack count excludes self within quRadius, while the threshold count below
                // includes self within thresholdRadius.
                int nearbyQu = CountAliveQuWithin(qu, characters, quRadius, true);
                // Stacks are worms plus nearby Qu, capped at maxStacks when that is positive. For
                // example, 2 worms and 3 nearby with a cap of 4 give 4 stacks, and hunger 0.02
                // then removes 0.08.
                int stacks = wormCount + nearbyQu;
                if (maxStacks > 0 && stacks > maxStacks)
                {
                    stacks = maxStacks;
                }
                if (stacks > 0)
                {
                    if (hunger > 0f)
                    {
                        HostApi.ApplyStatus(qu, CharacterAfflictions.STATUSTYPE.Hunger, -hunger * stacks);
                    }
                    if (stamina > 0f)
                    {
                        HostApi.BoostExtraStamina(qu, stamina * stacks);
                    }
                }
                // The threshold count includes the Qu itself, so a lone Qu counts 1. A speed or
                // infinite count of 1 is therefore met by any alive Qu.
                int thresholdQu = CountAliveQuWithin(qu, characters, thresholdRadius, false);
                // Sprint is granted when either the worm count or the threshold count reaches its
                // setting.
                if ((speedWormCount > 0 && wormCount >= speedWormCount) || (speedQuCount > 0 && thresholdQu >= speedQuCount))
                {
                    GrantSprint(qu, "好多区", true, -1f);
                }
                if (infiniteQuCount > 0 && thresholdQu >= infiniteQuCount)
                {
                    GrantInfiniteStamina(qu, "好多区");
                }
                // The log shows the capped stack count and the totals derived from it.
                Plugin.Log.LogInfo(
                    $"[RollOfTheScout] 好多区：{Nick(qu)} 物品栏虫儿 {wormCount} 只、附近区 {nearbyQu} 名、判定区 {thresholdQu} 名（含自己）→ " +
                    $"层数 {stacks}（上限 {maxStacks}）、饥饿-{hunger * stacks * 100f:0.#}、额外体力+{stamina * stacks * 100f:0.#}。");
            }
        }

        /// <summary>
        /// Returns 0 for a null self or list. Null entries, downed characters and non-Qu are
        /// skipped, and self is skipped only when excludeSelf is set.
        /// </summary>
        private int CountAliveQuWithin(Character self, List<Character> characters, float radius, bool excludeSelf)
        {
            int count = 0;
            if (self == null || characters == null)
            {
                return 0;
            }
            foreach (Character other in characters)
            {
                if (other == null) { continue; }
                if (excludeSelf && other == self) { continue; }
                if (_ledger.GetClass(other) != ClassType.Qu || IsDead(other)) { continue; }
                // A negative radius would disable the distance limit. The shown callers clamp to
                // 0, so a radius of 0 counts only Qu at exactly the same centre.
                if (radius >= 0f && UVector3.Distance(other.Center, self.Center) > radius) { continue; }
                count++;
            }
            return count;
        }

        // 区死亡时在脚下生成一只烤熟的早起虫儿。
        private void SpawnQuCookedWorm(Character qu)
        {
            // Gated by config. A failed spawn logs a warning and stops before any cooking.
            if (!ModConfig.Qu.DeathWormEnabled.Value) { return; }
            if (qu == null) { return; }
            UGameObject spawned = HostApi.SpawnItemAtFeet(qu, ItemNames.EarlyWorm);
            if (spawned == null)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 区区？！：" + Nick(qu) + " 死亡后生成早起虫儿失败（位置未就绪或预制体缺失）。");
                return;
            }
            Item worm = spawned.GetComponent<Item>();
            if (worm != null)
            {
                try
                {
                    // Marks the spawned worm as cooked for all clients through an RPC with value
                    // 1. Exceptions are logged instead of aborting.
                    worm.photonView.RPC("SetCookedAmountRPC", RpcTarget.All, new object[] { 1 });
                }
                catch (Exception ex)
                {
                    Plugin.Log.LogWarning("[RollOfTheScout] 区区？！：把虫儿标记为「烤熟」时异常：" + ex.Message);
                }
            }
            // The success line is logged even when the spawned object has no Item component and
            // was not cooked.
            Plugin.Log.LogInfo("[RollOfTheScout] 区区？！：" + Nick(qu) + " 死亡，尸体处生成了一只烤熟的早起虫儿。");
        }

        private void TieBalloons(Character character, int count, string reason)
        {
            if (character == null || character.refs == null || character.refs.balloons == null) { return; }
            if (count <= 0) { return; }
            // Colour indexes are drawn from 0 up to, but not including, the colour count. If no
            // colour array is available, 5 is used as the count.
            UMaterial[] colors = character.refs.balloons.balloonColors;
            int colorCount = colors != null && colors.Length != 0 ? colors.Length : 5;
            for (int i = 0; i < count; i++)
            {
                // One balloon is tied per iteration, each with its own random colour.
                character.refs.balloons.TieNewBalloon(URandom.Range(0, colorCount));
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] {reason}：{Nick(character)} 身上绑了 {count} 只气球。");
        }

        // 宇航员开局只绑一次初始气球。
        private void EnsureAstronautBalloons(List<Character> characters)
        {
            // A negative setting is clamped to 0, and 0 disables the initial balloons.
            int count = UMath.Max(0, ModConfig.Astronaut.FloatInitialBalloons.Value);
            if (count == 0) { return; }
            foreach (Character character in characters)
            {
                if (_ledger.GetClass(character) != ClassType.Astronaut) { continue; }
                string id = _ledger.IdOf(character);
                // Each ledger id is handled once per tracked set. Downed astronauts are skipped
                // without being recorded, so they get their balloons on a later call once they are
                // up.
                if (string.IsNullOrEmpty(id) || _astronautInitialBalloons.Contains(id) || IsDead(character)) { continue; }
                TieBalloons(character, count, "轻飘飘·开局");
                // The id is recorded only after tying, which prevents repeats on later calls.
                _astronautInitialBalloons.Add(id);
            }
        }
    }
}
