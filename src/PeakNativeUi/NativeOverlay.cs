/*
 * Builds and drives a screen-space overlay canvas with two text blocks: a bold toast anchored
 * top-left and a panel anchored top-right. Ensure creates everything lazily once NativeFont yields
 * a CJK font, and it tries at most once per second. The Set methods must run after Ensure
 * succeeds, because each returns at once while Ready is false. Every Set call goes through
 * SetBlock, which hides the block for empty content and otherwise lays it out again only when the
 * text, font size or screen height has changed. Dispose destroys the canvas and resets all state
 * so Ensure can build it again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PeakNativeUi
{
    /// <summary>
    /// 顶层 Canvas（sortingOrder=32000，跨场景保留），绘制两块提示：
    ///   - 左上 toast：多行堆叠、加粗；
    ///   - 右上职业面板：可带标题。
    /// 字号随分辨率自适应（见 <see cref="CurrentFontSize"/>）。
    /// </summary>
    public static class NativeOverlay
    {
        /// <summary>
        /// Set only after Build completes; the Ready getter clears it when the root object has been
        /// destroyed.
        /// </summary>
        private static bool _ready;
        /// <summary>
        /// Time.time before which Ensure will not attempt another build. It is reset to zero by
        /// Dispose, so the next call tries at once.
        /// </summary>
        private static float _nextTry;
        private static GameObject _root;

        private sealed class Block
        {
            public RectTransform Root;
            public Image Bg;
            public TextMeshProUGUI Text;
            public float WidthFraction;   // 占屏宽比例（toast 宽、标记面板窄）
            public bool Bold;
            /// <summary>
            /// Content, font size and screen height from the last layout; SetBlock skips work when
            /// all three match. Last is reset to null on hide, so showing the same text again still
            /// lays it out.
            /// </summary>
            public string Last;
            public float LastSize;
            public int LastScreenHeight;
            /// <summary>
            /// Starts at -1 so that the first non-negative version passed to the versioned SetToast
            /// always differs from it and is applied.
            /// </summary>
            public int LastVersion = -1;
        }

        private static Block _toast;
        private static Block _panel;

        public static bool Ready
        {
            get
            {
                // Canvas/物体可能被销毁，需纠正状态。
                if (_ready && _root == null)
                {
                    _ready = false;
                }
                return _ready;
            }
        }

        public static bool Ensure()
        {
            if (Ready)
            {
                return true;
            }
            if (Time.time < _nextTry)
            {
                return false;
            }
            // Set before the attempt, so a null font and an exception are both limited to one
            // retry per second.
            _nextTry = Time.time + 1f;
            try
            {
                TMP_FontAsset font = NativeFont.Resolve();
                if (font == null)
                {
                    return false;
                }
                // _ready is set only after Build returns, so an exception during Build leaves
                // Ready false and the next attempt builds again.
                Build(font);
                _ready = true;
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogWarning("[PeakNativeUi] 创建原生字体叠加层失败（将回退旧绘制）：" + ex.Message);
                return false;
            }
        }

        // ---- 对外更新 API（行内容相同则跳过，避免 mesh 每帧重建）----

        public static void SetToast(IList<string> lines)
        {
            if (!Ready) return;
            SetBlock(_toast, Join(lines, null), _toast.Bold);
        }

        /// <summary>
        /// 版本门控版：调用方传一个「内容版本号」，
        /// version≥0 且未变 → 直接返回；变了才拼一次 toast
        /// 再走 SetBlock（其缓存再校验 content/size/height）。version=-1 时
        /// 每次都走完整流程。
        /// </summary>
        public static void SetToast(IList<string> lines, int version)
        {
            if (!Ready) return;
            var b = _toast;
            if (b == null) return;
            // Example: calls with versions 3, 3, 4 join and lay out the text only on the first and
            // third call. A version of -1 fails the version >= 0 test and always goes through.
            if (version >= 0 && version == b.LastVersion)
            {
                return;
            }
            b.LastVersion = version;
            SetBlock(b, Join(lines, null), b.Bold);
        }

        public static void SetPanel(string title, IList<string> lines, bool visible)
        {
            if (!Ready) return;
            if (!visible)
            {
                // Null content makes SetBlock deactivate the block.
                SetBlock(_panel, null, _panel.Bold);
                return;
            }
            SetBlock(_panel, Join(lines, title), _panel.Bold);
        }

        /// <summary>标记模式关闭时直接隐藏面板。</summary>
        public static void SetPanelHidden()
        {
            if (!Ready) return;
            SetBlock(_panel, null, _panel.Bold);
        }

        public static void Dispose()
        {
            try
            {
                if (_root != null)
                {
                    // Destroying the root also removes both child blocks. The fields below are
                    // cleared whether or not the destroy call succeeded.
                    UnityEngine.Object.Destroy(_root);
                }
            }
            catch
            {
            }
            _root = null;
            _toast = null;
            _panel = null;
            _ready = false;
            _nextTry = 0f;
        }

        // ---------------- 构建 ----------------

        private static void Build(TMP_FontAsset font)
        {
            _root = new GameObject("RollOfTheScout.NativeOverlay", typeof(RectTransform));
            // Survives scene loads, so one build serves every scene until Dispose.
            UnityEngine.Object.DontDestroyOnLoad(_root);
            var canvas = _root.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // The high sorting order draws this canvas above screen-space overlay canvases that
            // have lower orders.
            canvas.sortingOrder = 32000;

            _toast = CreateBlock("Toast", font, rightSide: false,
                widthFraction: 0.45f, bold: true);
            _panel = CreateBlock("ClassPanel", font, rightSide: true,
                widthFraction: 0.32f, bold: false);
        }

        private static Block CreateBlock(string name, TMP_FontAsset font,
            bool rightSide, float widthFraction, bool bold)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(_root.transform, false);
            var rt = go.GetComponent<RectTransform>();
            // ax picks the anchor corner: 0 pins the block top-left and 1 pins it top-right.
            // Because the pivot sits on the same corner, the ±12 offsets inset the block from both
            // edges of that corner.
            float ax = rightSide ? 1f : 0f;
            rt.anchorMin = new Vector2(ax, 1f);
            rt.anchorMax = new Vector2(ax, 1f);
            rt.pivot = new Vector2(ax, 1f);
            rt.anchoredPosition = rightSide
                ? new Vector2(-12f, -12f)
                : new Vector2(12f, -12f);
            // Placeholder size only; SetBlock replaces it on the first layout.
            rt.sizeDelta = new Vector2(400f, 40f);

            var bg = go.AddComponent<Image>();
            bg.color = new Color(0f, 0f, 0f, 0.6f);
            // Neither the background nor the text is a raycast target, so the overlay does not
            // take clicks meant for UI beneath it.
            bg.raycastTarget = false;

            var textGo = new GameObject("Text", typeof(RectTransform));
            textGo.transform.SetParent(go.transform, false);
            var trt = textGo.GetComponent<RectTransform>();
            trt.anchorMin = new Vector2(0f, 1f);
            trt.anchorMax = new Vector2(0f, 1f);
            trt.pivot = new Vector2(0f, 1f);
            // The text is inset 10 from the left and 6 from the top. SetBlock makes the background
            // 20 wider and 12 taller than the text, so the padding is even on both sides.
            trt.anchoredPosition = new Vector2(10f, -6f);

            var tmp = textGo.AddComponent<TextMeshProUGUI>();
            tmp.font = font;
            // 字体自带材质时沿用该材质。
            if (font.material != null)
            {
                tmp.fontSharedMaterial = font.material;
            }
            tmp.raycastTarget = false;
            tmp.alignment = TextAlignmentOptions.TopLeft;
            // Lines are never broken to fit the width; line breaks come only from the joined text.
            tmp.textWrappingMode = TextWrappingModes.NoWrap;
            tmp.overflowMode = TextOverflowModes.Overflow;
            tmp.color = Color.white;
            tmp.fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;

            return new Block
            {
                Root = rt,
                Bg = bg,
                Text = tmp,
                WidthFraction = widthFraction,
                Bold = bold,
            };
        }

        private static void SetBlock(Block b, string content, bool bold)
        {
            if (b == null || b.Root == null)
            {
                return;
            }

            // Empty or null content hides the block rather than destroying it.
            if (string.IsNullOrEmpty(content))
            {
                if (b.Root.gameObject.activeSelf)
                {
                    b.Root.gameObject.SetActive(false);
                }
                b.Last = null;
                return;
            }

            if (!b.Root.gameObject.activeSelf)
            {
                b.Root.gameObject.SetActive(true);
            }

            // The size is recomputed on every call, so a resolution change takes effect even when
            // the text is the same.
            float size = CurrentFontSize();
            if (content == b.Last
                && Mathf.Approximately(size, b.LastSize)
                && Screen.height == b.LastScreenHeight)
            {
                return;
            }
            b.Last = content;
            b.LastSize = size;
            b.LastScreenHeight = Screen.height;

            // Example: on a 1920×1080 screen the toast gets w = 864 with an 844-wide text box, and
            // the panel gets about 614 with about 594.
            float w = Screen.width * b.WidthFraction;
            var tmp = b.Text;
            tmp.fontSize = size;
            tmp.fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;
            tmp.text = content;

            // 宽高自适应：先按指定宽度排版求真实高度，再设背景。
            var trt = tmp.rectTransform;
            // A large temporary height keeps TMP from clipping the text while it measures.
            // ForceMeshUpdate makes preferredHeight reflect the new text and size within this
            // frame.
            trt.sizeDelta = new Vector2(w - 20f, 4000f);
            tmp.ForceMeshUpdate();
            float textH = tmp.preferredHeight;
            trt.sizeDelta = new Vector2(w - 20f, textH);
            // The background height is the text height plus 6 units of padding above and 6 below.
            b.Root.sizeDelta = new Vector2(w, textH + 12f);
        }

        /// <summary>
        /// 按屏幕高度自适应字号：高度 / 48 取整，最小 16
        /// （720p→16，1080p→22，1440p→30）。
        /// </summary>
        private static float CurrentFontSize()
        {
            // Mathf.RoundToInt rounds halves to the even number, so 1080/48 = 22.5 gives 22;
            // 2160/48 gives 45.
            return Mathf.Max(16f, Mathf.RoundToInt(Screen.height / 48f));
        }

        private static string Join(IList<string> lines, string title)
        {
            // Null means there is nothing to show, which SetBlock treats as a request to hide.
            if ((lines == null || lines.Count == 0) && string.IsNullOrEmpty(title))
            {
                return null;
            }
            var builder = new StringBuilder();
            if (!string.IsNullOrEmpty(title))
            {
                // The title comes first as bold, coloured rich text. Example: title "T" with lines
                // {"a", "", "b"} gives the title markup followed by "\na\nb", because empty lines
                // are skipped.
                builder.Append("<color=#FFE666><b>")
                    .Append(title)
                    .Append("</b></color>");
            }
            if (lines != null)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    if (string.IsNullOrEmpty(lines[i]))
                    {
                        continue;
                    }
                    if (builder.Length > 0)
                    {
                        builder.Append('\n');
                    }
                    builder.Append(lines[i]);
                }
            }
            // If there is no title and every line is empty, nothing is appended and null is
            // returned.
            return builder.Length > 0 ? builder.ToString() : null;
        }
    }
}
