// Stand-in for the game's FontFallbackSwapper (global namespace), which holds the game's main font. Not the
// game: the driver adds it to an object and sets mainBaseFont. (Written with the TMPro stand-in.)
public partial class FontFallbackSwapper : UnityEngine.MonoBehaviour
{
    public static FontFallbackSwapper instance;
    public TMPro.TMP_FontAsset mainBaseFont;
    private void Awake() => instance = this;
}
