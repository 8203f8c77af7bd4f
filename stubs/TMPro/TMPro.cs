// Stand-in for TextMeshPro (TMPro). Not TextMeshPro: nothing is rendered; text components hold their text
// and settings so a test can read them back, and a font asset knows which characters it has.
using System.Linq;
using UnityEngine;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1 }
    public enum TextAlignmentOptions { TopLeft }
    public enum TextWrappingModes { NoWrap, Normal }
    public enum TextOverflowModes { Overflow }

    public partial class TMP_FontAsset : UnityEngine.Object
    {
        /// <summary>The characters this font has glyphs for; the driver fills it.</summary>
        public string characters { get; set; } = "";
        public Material material { get; set; } = new Material();
        public bool HasCharacter(char character, bool searchFallbacks, bool tryAddCharacter) => characters.IndexOf(character) >= 0;
    }

    public static partial class TMP_Settings
    {
        /// <summary>The project's default font; the driver sets it.</summary>
        public static TMP_FontAsset defaultFontAsset { get; set; }
    }

    public partial class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        private TMP_FontAsset _font;
        public string text { get; set; }
        public TMP_FontAsset font { get => _font; set { _font = value; fontSharedMaterial = value?.material; } }
        public Material fontSharedMaterial { get; set; }
        public float fontSize { get; set; } = 36f;
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; }
        public TextWrappingModes textWrappingMode { get; set; } = TextWrappingModes.Normal;
        public TextOverflowModes overflowMode { get; set; }
        /// <summary>Lines × fontSize: the stand-in has no glyph metrics and does not wrap.</summary>
        public float preferredHeight => string.IsNullOrEmpty(text) ? 0f : (text.Count(c => c == '\n') + 1) * fontSize;
        public void ForceMeshUpdate() { }
    }
}
