// Stand-in for BepInEx, the plug-in loader that can't be had here: only what src/ calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx {
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string guid, string name, string version) {
            GUID = guid;
            Name = name;
            Version = version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute {
        public string ProcessName { get; }

        public BepInProcess(string processName) {
            ProcessName = processName;
        }
    }

    public class BaseUnityPlugin : MonoBehaviour {
        /// <summary>Folder of the .cfg files, relative to the current directory unless set.</summary>
        public static string ConfigFolder = Path.Combine("BepInEx", "config");

        public ConfigFile Config { get; }

        protected BaseUnityPlugin() {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.Combine(ConfigFolder, info.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Configuration {
    public class ConfigEntry<T> {
        /// <summary>
        /// Setting Value here only stores it; in BepInEx the setter also raises SettingChanged and,
        /// with the default SaveOnConfigSet, saves the file.
        /// </summary>
        public T Value { get; set; }
    }

    /// <summary>
    /// An ini-like file: "[section]", "# description" and "key = value" lines.
    /// </summary>
    public class ConfigFile {
        readonly string path;
        readonly Dictionary<(string, string), string> fileValues = new();
        readonly List<(string section, string key, string description, Func<object> value)> bound = new();

        public ConfigFile(string path) {
            this.path = path;
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(path)) {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith('[') && line.EndsWith(']')) {
                    section = line[1..^1].Trim();
                } else if (eq > 0 && !line.StartsWith('#')) {
                    fileValues[(section, line[..eq].Trim())] = line[(eq + 1)..].Trim();
                }
            }
        }

        /// <summary>
        /// Binding the same section and key a second time adds a second entry here, where BepInEx
        /// returns the entry already bound.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) {
            ConfigEntry<T> entry = new ConfigEntry<T> { Value = defaultValue };
            if (fileValues.TryGetValue((section, key), out string text)) {
                entry.Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            bound.Add((section, key, description, () => entry.Value));
            Save();
            return entry;
        }

        void Save() {
            using StringWriter file = new StringWriter();
            foreach (var group in bound.GroupBy(b => b.section)) {
                file.WriteLine($"[{group.Key}]");
                foreach (var b in group) {
                    file.WriteLine($"# {b.description}");
                    file.WriteLine($"{b.key} = {Convert.ToString(b.value(), CultureInfo.InvariantCulture)}");
                }
                file.WriteLine();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, file.ToString());
        }
    }
}
