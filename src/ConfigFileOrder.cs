/*
 * Keeps a BepInEx config file's sections in a caller-given order. Apply splits the text into a
 * header and bracketed blocks, emits the requested sections first and the rest in file order, and
 * writes only when the text differs. Tick calls Apply at most about every two seconds of unscaled
 * time. Apply skips all parsing while the file's write-time and length stamp matches the last one
 * it saw. Both methods share static fields with no locking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BepInEx.Configuration;
using UnityEngine;

namespace RollOfTheScout {
  internal static class ConfigFileOrder {
    // Cache: key = "lastWriteUtcTicks:length" — otherwise we'd rewrite the file every poll.
    private static string _lastStamp;
    /// <summary>
    /// Unscaled time before which Tick returns at once; it starts at zero, so the first Tick runs
    /// Apply.
    /// </summary>
    private static float _nextTick;

    /// Reorders blocks to match sectionOrder, then writes the file back if anything changed.
    internal static void Apply(ConfigFile config, IList<string> sectionOrder) {
      try {
        string path = config?.ConfigFilePath;
        if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
          return;
        }
        string stamp = File.GetLastWriteTimeUtc(path).Ticks + ":" + new FileInfo(path).Length;
        if (stamp == _lastStamp) {
          return;
        }
        // The stamp is stored before parsing, so a file that throws or is already ordered is not
        // reread until it changes. A rewrite changes the stamp, so the next poll reparses once and
        // then settles.
        _lastStamp = stamp;

        string raw = File.ReadAllText(path);
        // If any CRLF appears, every output line uses CRLF, so a file with mixed endings differs
        // from the result and is rewritten.
        string nl = raw.IndexOf("\r\n", StringComparison.Ordinal) >= 0 ? "\r\n" : "\n";
        string[] lines = raw.Replace("\r\n", "\n").Split('\n');
        // Splitting "a\n" gives ["a",""]; dropping the empty tail keeps AppendBlock from adding
        // one extra blank line on every pass.
        if (lines.Length > 0 && lines[lines.Length - 1].Length == 0) {
          Array.Resize(ref lines, lines.Length - 1);
        }

        List<string> head = new List<string>();
        List<KeyValuePair<string, List<string>>> blocks = new List<KeyValuePair<string, List<string>>>();
        List<string> cur = null;
        string curName = null;
        foreach (string ln in lines) {
          // Only a '[' in the first column opens a section. The name is trimmed and its brackets
          // stripped, so "[A] " becomes "A".
          if (ln.StartsWith("[", StringComparison.Ordinal)) {
            if (cur != null) {
              blocks.Add(new KeyValuePair<string, List<string>>(curName, cur));
            }
            curName = ln.Trim().TrimStart('[').TrimEnd(']');
            cur = new List<string>();
          } else if (cur == null) {
            head.Add(ln);
          } else {
            cur.Add(ln);
          }
        }
        if (cur != null) {
          blocks.Add(new KeyValuePair<string, List<string>>(curName, cur));
        }
        if (blocks.Count == 0) {
          return;
        }

        bool[] used = new bool[blocks.Count];
        StringBuilder sb = new StringBuilder();
        foreach (string ln in head) {
          sb.Append(ln).Append(nl);
        }
        if (sectionOrder != null) {
          foreach (string want in sectionOrder) {
            if (string.IsNullOrEmpty(want)) {
              continue;
            }
            // Every unused block with the wanted name is taken here, so duplicate sections end up
            // together. A name listed twice in sectionOrder matches nothing the second time.
            for (int i = 0; i < blocks.Count; i++) {
              if (used[i] || blocks[i].Key != want) {
                continue;
              }
              used[i] = true;
              AppendBlock(sb, blocks[i], nl);
            }
          }
        }
        // Sections not named in sectionOrder follow in their original file order.
        for (int i = 0; i < blocks.Count; i++) {
          if (used[i]) {
            continue;
          }
          used[i] = true;
          AppendBlock(sb, blocks[i], nl);
        }

        string result = sb.ToString();
        if (result != raw) {
          File.WriteAllText(path, result);
        }
      } catch {
        // Reading / writing the cfg is purely cosmetic — never break the mod for it.
      }
    }

    private static void AppendBlock(StringBuilder sb, KeyValuePair<string, List<string>> block, string nl) {
      sb.Append('[').Append(block.Key).Append(']').Append(nl);
      foreach (string ln in block.Value) {
        sb.Append(ln).Append(nl);
      }
    }

    /// Poll from a Unity hot path (cheap when nothing changed on disk).
    internal static void Tick() {
      if (Time.unscaledTime < _nextTick) {
        return;
      }
      _nextTick = Time.unscaledTime + 2f;
      Apply(ModConfig.File, ModConfig.SectionOrder);
    }
  }
}
