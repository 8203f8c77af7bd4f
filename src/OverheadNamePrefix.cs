using System;
using PeakOverheadCompat;

namespace RollOfTheScout
{
    /// <summary>
    /// Puts the coloured 【Class】 prefix in front of the overhead name that UIPlayerNames draws, in the
    /// shape that ThirdPartyOverheadNameCompat gives the third-party labels. An old prefix is replaced,
    /// never stacked, and with no class the plain name is shown.
    /// </summary>
    public static class OverheadNamePrefix
    {
        public static void Apply(PlayerName pn, Character character, Func<Character, string> classNameOf)
        {
            if (pn == null || pn.text == null || character == null) return;
            string cls = classNameOf?.Invoke(character);
            string bare = ThirdPartyOverheadNameCompat.Strip(pn.text.text);
            int actor = character.photonView != null && character.photonView.Owner != null ? character.photonView.Owner.ActorNumber : 0;
            string shown = string.IsNullOrEmpty(cls)
                ? bare
                : "<color=#" + ThirdPartyOverheadNameCompat.ColorHexOf(actor) + ">【" + cls + "】</color>" + bare;
            // The text is set only when it changes, so an unchanged label is not rebuilt every frame.
            if (pn.text.text != shown) pn.text.text = shown;
        }
    }
}
