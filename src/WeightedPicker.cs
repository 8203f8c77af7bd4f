using System;
using System.Collections.Generic;
using UnityEngine;

namespace RollOfTheScout
{
    /// <summary>
    /// Parses the config's item lists and draws from them by weight.
    /// </summary>
    public static class WeightedPicker
    {
        /// <summary>
        /// Splits a comma- or newline-separated list into trimmed, non-empty names, in order.
        /// </summary>
        public static List<string> ParseList(string raw)
        {
            var list = new List<string>();
            if (string.IsNullOrEmpty(raw)) return list;
            foreach (string part in raw.Split(new[] { ',', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = part.Trim();
                if (name.Length > 0) list.Add(name);
            }
            return list;
        }

        /// <summary>
        /// The same list as weighted items, each with weight 1.
        /// </summary>
        public static List<WeightedItem> Parse(string raw)
        {
            var list = new List<WeightedItem>();
            foreach (string name in ParseList(raw)) list.Add(new WeightedItem(name, 1));
            return list;
        }

        /// <summary>
        /// One draw by weight; null for an empty pool or one with no positive weight.
        /// </summary>
        public static string Pick(List<WeightedItem> pool)
        {
            if (pool == null) return null;
            int total = 0;
            foreach (var w in pool) if (w.Weight > 0) total += w.Weight;
            if (total <= 0) return null;
            int roll = UnityEngine.Random.Range(0, total);
            foreach (var w in pool)
            {
                if (w.Weight <= 0) continue;
                if (roll < w.Weight) return w.PrefabName;
                roll -= w.Weight;
            }
            return null;
        }

        /// <summary>
        /// count independent draws, repeats allowed.
        /// </summary>
        public static List<string> PickMany(List<WeightedItem> pool, int count)
        {
            var list = new List<string>();
            if (pool == null || !pool.Exists(w => w.Weight > 0)) return list;
            for (int i = 0; i < count; i++) list.Add(Pick(pool));
            return list;
        }

        /// <summary>
        /// Up to count distinct names, uniformly at random.
        /// </summary>
        public static List<string> PickUnique(List<string> pool, int count)
        {
            var rest = new List<string>();
            if (pool != null) foreach (string n in pool) if (!rest.Contains(n)) rest.Add(n);
            var list = new List<string>();
            while (list.Count < count && rest.Count > 0)
            {
                int i = UnityEngine.Random.Range(0, rest.Count);
                list.Add(rest[i]);
                rest.RemoveAt(i);
            }
            return list;
        }
    }
}
