/*
 * Finds a TextMeshPro font asset that can render CJK text and keeps the first one found in a
 * static field. Resolve tries four sources in a fixed order and returns as soon as one passes
 * HasCjk. Each source has its own try/catch, so a failure in one source moves the search on to the
 * next. A null result is not stored, so callers can call Resolve again later and pick up a font
 * that has loaded since.
 */
using System;
using TMPro;
using UnityEngine;

namespace PeakNativeUi
{
    /// <summary>
    /// 解析一个支持中文的 TMP 字体资产，按以下顺序尝试：
    ///   1) FontFallbackSwapper.mainBaseFont —— 游戏主字体；
    ///   2) 场景内已存在的 PlayerName.text.font；
    ///   3) 已加载资源里的 TMP_FontAsset：优先名称含 "Daruma" 的，
    ///      否则取第一个含中文字符的；
    ///   4) TMP_Settings.defaultFontAsset（兜底）。
    /// 每一步都要求字体含中文字符。
    /// </summary>
    // 刻意不缓存「解析失败」：游戏场景首帧可能尚未加载出可用的中文字体，
    // 缓存 null 会使后续调用永远拿不到字体；只缓存成功结果。
    public static class NativeFont
    {
        /// <summary>
        /// Assigned only on success. Unity's overloaded null check treats a destroyed asset as
        /// null, which sends Resolve back through the full search.
        /// </summary>
        private static TMP_FontAsset _resolved;

        public static TMP_FontAsset Resolve()
        {
            if (_resolved != null)
            {
                return _resolved;
            }

            // 1) 主字体
            try
            {
                var swapper = FontFallbackSwapper.instance;
                if (swapper != null && swapper.mainBaseFont != null
                    && HasCjk(swapper.mainBaseFont))
                {
                    return _resolved = swapper.mainBaseFont;
                }
            }
            catch
            {
            }

            // 2) 场景 PlayerName
            try
            {
                // FindObjectsOfTypeAll also returns inactive objects, so a PlayerName that is
                // loaded but hidden still counts.
                foreach (var playerName in Resources.FindObjectsOfTypeAll<PlayerName>())
                {
                    if (playerName == null || playerName.text == null)
                    {
                        continue;
                    }
                    var f = playerName.text.font;
                    if (HasCjk(f))
                    {
                        return _resolved = f;
                    }
                }
            }
            catch
            {
            }

            // 3) 已加载字体资源中找中文字体；优先名称含 Daruma 的字体。
            TMP_FontAsset darumaFont = null;
            TMP_FontAsset fallbackFont = null;
            try
            {
                foreach (var candidate in Resources.FindObjectsOfTypeAll<TMP_FontAsset>())
                {
                    if (candidate == null)
                    {
                        continue;
                    }
                    // Both candidates are gathered in one pass, and the loop ends early only once
                    // both are set. The Daruma match is made by name alone, so its CJK support is
                    // checked separately below.
                    if (darumaFont == null && candidate.name != null
                        && candidate.name.IndexOf("Daruma", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        darumaFont = candidate;
                    }
                    if (fallbackFont == null && HasCjk(candidate))
                    {
                        fallbackFont = candidate;
                    }
                    if (darumaFont != null && fallbackFont != null)
                    {
                        break;
                    }
                }
            }
            catch
            {
            }

            // A Daruma-named font that lacks the probe glyph falls through to the first
            // CJK-capable font found in the same pass.
            if (darumaFont != null && HasCjk(darumaFont))
            {
                return _resolved = darumaFont;
            }
            if (fallbackFont != null)
            {
                return _resolved = fallbackFont;
            }

            // 4) 兜底
            try
            {
                var def = TMP_Settings.defaultFontAsset;
                if (def != null && HasCjk(def))
                {
                    return _resolved = def;
                }
            }
            catch
            {
            }

            // Not stored, so the next call searches again from step 1.
            return null;
        }

        private static bool HasCjk(TMP_FontAsset font)
        {
            try
            {
                // The probe glyph is looked up with fallback fonts searched (second argument true)
                // and without adding it to a dynamic atlas. A font that reaches CJK only through
                // its fallback chain still passes, and any exception counts as no support.
                return font != null && font.HasCharacter('职', true, false);
            }
            catch
            {
                return false;
            }
        }
    }
}
