// Stand-in for the BepInEx mod loader (BaseUnityPlugin, BepInPlugin, Paths, ManualLogSource, the
// Chainloader and ConfigFile). Not BepInEx: a small working replacement so the plug-in can be loaded,
// log and keep its config file without the loader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }

    public static class Paths
    {
        private static string _root = Path.Combine(Path.GetTempPath(), "BepInEx");
        /// <summary>The game folder's BepInEx root; the driver sets it.</summary>
        public static string BepInExRootPath { get => _root; set => _root = value; }
        public static string ConfigPath => Path.Combine(_root, "config");
        public static string PluginPath => Path.Combine(_root, "plugins");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            // With no [BepInPlugin] attribute, this stub falls back to the type name for the log
            // source and the config file. BepInEx instead throws when the attribute is missing.
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info?.Name ?? GetType().Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, (info?.GUID ?? GetType().Name) + ".cfg"), true);
        }
        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Bootstrap
{
    /// <summary>Loads plug-ins as the mod loader does: each [BepInPlugin] class of an assembly becomes a component of one manager object.</summary>
    public static class Chainloader
    {
        public static GameObject ManagerObject { get; private set; }
        public static List<BaseUnityPlugin> Plugins { get; } = new List<BaseUnityPlugin>();

        public static List<BaseUnityPlugin> LoadPlugins(Assembly assembly)
        {
            if (!ManagerObject)
            {
                ManagerObject = new GameObject("BepInEx_Manager");
                UnityEngine.Object.DontDestroyOnLoad(ManagerObject);
            }
            var loaded = new List<BaseUnityPlugin>();
            foreach (Type t in assembly.GetTypes().Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<BepInPlugin>() != null))
            {
                var info = t.GetCustomAttribute<BepInPlugin>();
                Console.WriteLine($"[Info   :   BepInEx] Loading [{info.Name} {info.Version}]");
                loaded.Add((BaseUnityPlugin)ManagerObject.AddComponent(t));
            }
            Plugins.AddRange(loaded);
            return loaded;
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }
        /// <summary>Every line logged through any source, for the driver to read back.</summary>
        public static List<string> Lines { get; } = new List<string>();
        public ManualLogSource(string sourceName) { SourceName = sourceName; }
        private void Write(string level, object data)
        {
            string line = $"[{level,-7}:{SourceName,10}] {data}";
            Lines.Add(line);
            Console.WriteLine(line);
        }
        public void LogInfo(object data) => Write("Info", data);
        public void LogWarning(object data) => Write("Warning", data);
        public void LogError(object data) => Write("Error", data);
    }
}

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase
    {
        public string Section { get; internal set; }
        public string Key { get; internal set; }
        public string Description { get; internal set; }
        internal abstract string Serialized { get; }
        internal abstract void Load(string text);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        public T Value { get; set; }
        public T DefaultValue { get; internal set; }
        internal override string Serialized => Value is bool b ? (b ? "true" : "false") : Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : Value?.ToString() ?? "";
        internal override void Load(string text)
        {
            try { Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { Value = DefaultValue; }
        }
    }

    /// <summary>A settings file of [Section] blocks with "key = value" lines and "##" description comments.</summary>
    public class ConfigFile
    {
        private readonly List<ConfigEntryBase> _entries = new List<ConfigEntryBase>();
        private readonly Dictionary<string, string> _saved = new Dictionary<string, string>();

        public string ConfigFilePath { get; }

        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = configPath;
            Reload();
            // Unlike BepInEx, which writes a new file only when none exists, this stub always
            // saves. The save comes right after Reload, before anything is bound, so it rewrites
            // an existing file with no entries. The values read from it stay in _saved for later
            // Bind calls.
            if (saveOnInit) Save();
        }

        public void Reload()
        {
            _saved.Clear();
            if (!File.Exists(ConfigFilePath)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(ConfigFilePath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && line.Contains('='))
                {
                    int i = line.IndexOf('=');
                    _saved[section + "\n" + line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
            }
            foreach (var e in _entries)
                if (_saved.TryGetValue(e.Section + "\n" + e.Key, out string v)) e.Load(v);
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var existing = _entries.OfType<ConfigEntry<T>>().FirstOrDefault(e => e.Section == section && e.Key == key);
            if (existing != null) return existing;
            // Unlike BepInEx, this stub does not save when an entry is bound or when its Value is
            // set. BepInEx saves in both cases while SaveOnConfigSet is on, which is its default.
            // Here the file changes only through explicit Save calls.
            var entry = new ConfigEntry<T> { Section = section, Key = key, Description = description, DefaultValue = defaultValue, Value = defaultValue };
            if (_saved.TryGetValue(section + "\n" + key, out string v)) entry.Load(v);
            _entries.Add(entry);
            return entry;
        }

        public void Save()
        {
            string dir = Path.GetDirectoryName(ConfigFilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            var sb = new StringBuilder();
            foreach (var group in _entries.GroupBy(e => e.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                sb.Append('[').Append(group.Key).Append("]\n\n");
                foreach (var e in group)
                {
                    foreach (string d in (e.Description ?? "").Split('\n')) sb.Append("## ").Append(d).Append('\n');
                    sb.Append(e.Key).Append(" = ").Append(e.Serialized).Append("\n\n");
                }
            }
            File.WriteAllText(ConfigFilePath, sb.ToString());
        }
    }
}
