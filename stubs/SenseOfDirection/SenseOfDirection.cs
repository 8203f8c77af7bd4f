// Stand-in for the Sense of Direction plug-in (a third-party overhead label per player). Not the
// plug-in: only what ThirdPartyOverheadNameCompat reaches, with plain label state.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SenseOfDirection
{
    /// <summary>Keeps an entry with a PlayerLabel per character and refreshes each label every frame.</summary>
    public class PlayerLabelController : MonoBehaviour
    {
        public static PlayerLabelController Instance { get; private set; }
        private readonly Dictionary<Character, Entry> _entries = new Dictionary<Character, Entry>();

        private class Entry
        {
            public PlayerLabel Label;
        }

        public PlayerLabel LabelOf(Character character) => _entries.TryGetValue(character, out Entry e) ? e.Label : null;

        private void Awake() => Instance = this;
        private void OnDestroy() { if (Instance == this) Instance = null; }

        private void Update()
        {
            foreach (Character c in Character.AllCharacters)
            {
                if (!c) continue;
                if (!_entries.TryGetValue(c, out Entry e))
                {
                    var go = new GameObject("PlayerLabel " + c.name);
                    go.transform.SetParent(transform, false);
                    _entries[c] = e = new Entry { Label = go.AddComponent<PlayerLabel>() };
                    e.Label.text = go.AddComponent<TMPro.TextMeshProUGUI>();
                }
                e.Label.Refresh(c.characterName);
            }
        }
    }

    /// <summary>A label over one character; Refresh shows the given name.</summary>
    public class PlayerLabel : MonoBehaviour
    {
        public TMPro.TextMeshProUGUI text;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh(string name) => text.text = name;
    }
}
