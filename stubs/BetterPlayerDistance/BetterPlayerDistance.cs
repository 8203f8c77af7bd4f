// Stand-in for the BetterPlayerDistance plug-in (a third-party overhead label per player). Not the
// plug-in: only what ThirdPartyOverheadNameCompat reaches, with plain label state.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BetterPlayerDistance
{
    /// <summary>Gives each character a PlayerLabel.</summary>
    public class Tracking : MonoBehaviour
    {
        public readonly Dictionary<Character, PlayerLabel> Labels = new Dictionary<Character, PlayerLabel>();

        /// <summary>The name of a player object "NAME (id) [..]": the text before " (".</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ExtractDisplayName(string objName)
        {
            int cut = objName.IndexOf(" (");
            return cut < 0 ? objName : objName.Substring(0, cut);
        }

        private void Update()
        {
            foreach (Character c in Character.AllCharacters)
                if (c && !Labels.ContainsKey(c)) Labels[c] = PlayerLabel.Create(c, transform);
        }
    }

    /// <summary>A label over one character; each frame UpdateState redraws it when its content changed.</summary>
    public class PlayerLabel : MonoBehaviour
    {
        private Character _character;
        private string _displayName;
        private string _lastContent;
        public TMPro.TextMeshProUGUI text;

        internal static PlayerLabel Create(Character character, Transform parent)
        {
            var go = new GameObject("PlayerLabel " + character.name);
            go.transform.SetParent(parent, false);
            var label = go.AddComponent<PlayerLabel>();
            label.text = go.AddComponent<TMPro.TextMeshProUGUI>();
            label._character = character;
            label._displayName = Tracking.ExtractDisplayName(character.gameObject.name);
            return label;
        }

        private void Update() => UpdateState();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateState()
        {
            if (!_character || _displayName == _lastContent) return;
            _lastContent = _displayName;
            text.text = _displayName;
        }
    }
}
