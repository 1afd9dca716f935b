// Replacement for BepInEx's config file: bound entries with defaults, ranges and descriptions,
// read from and saved to a documented, hand-editable .cfg file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    /// <summary>
    /// Section and key are not checked; BepInEx's ConfigDefinition throws on surrounding whitespace
    /// and on characters such as '=' or brackets.
    /// </summary>
    public sealed record ConfigDefinition(string Section, string Key);

    public sealed class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null) { Description = description; AcceptableValues = acceptableValues; }
    }

    public abstract class AcceptableValueBase
    {
        internal abstract object Clamp(object value);
        internal abstract string Describe();
    }

    public sealed class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        public T MinValue { get; }
        public T MaxValue { get; }
        /// <summary>
        /// No check that MinValue is at most MaxValue here; BepInEx throws when it is not.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue) { MinValue = minValue; MaxValue = maxValue; }
        internal override object Clamp(object value)
        {
            var v = (T)value;
            return MinValue.CompareTo(v) > 0 ? MinValue : MaxValue.CompareTo(v) < 0 ? MaxValue : v;
        }
        internal override string Describe() { return "# Acceptable value range: From " + ConfigFile.Write(MinValue) + " to " + ConfigFile.Write(MaxValue); }
    }

    public sealed class SettingChangedEventArgs : EventArgs
    {
        public ConfigEntryBase ChangedSetting { get; }
        public SettingChangedEventArgs(ConfigEntryBase changedSetting) { ChangedSetting = changedSetting; }
    }

    public abstract class ConfigEntryBase
    {
        internal readonly ConfigFile File;
        public ConfigDefinition Definition { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public abstract object BoxedValue { get; set; }

        internal ConfigEntryBase(ConfigFile file, ConfigDefinition definition, Type settingType, object defaultValue, ConfigDescription description)
        {
            // A null description stays null here, so Clamp and Save fail on it; BepInEx uses an
            // empty description instead.
            File = file; Definition = definition; SettingType = settingType; DefaultValue = defaultValue; Description = description;
        }

        internal object Clamp(object value) { return Description.AcceptableValues != null ? Description.AcceptableValues.Clamp(value) : value; }

        // A value that can't be read leaves the entry as it is.
        internal void SetSerialized(string text)
        {
            // A failed parse is dropped silently, where BepInEx logs a warning.
            try { BoxedValue = SettingType == typeof(string) ? text : SettingType.IsEnum ? Enum.Parse(SettingType, text, true) : Convert.ChangeType(text, SettingType, CultureInfo.InvariantCulture); }
            catch (Exception) { }
        }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T _value;

        internal ConfigEntry(ConfigFile file, ConfigDefinition definition, T defaultValue, ConfigDescription description)
            : base(file, definition, typeof(T), defaultValue, description)
        {
            _value = (T)Clamp(defaultValue);
        }

        /// <summary>Clamped to the entry's range; a change raises SettingChanged but writes no file.</summary>
        public T Value
        {
            get { return _value; }
            set
            {
                value = (T)Clamp(value);
                if (Equals(_value, value)) return;
                _value = value;
                File.OnSettingChanged(this);
            }
        }

        public override object BoxedValue { get { return Value; } set { Value = (T)value; } }
    }

    public sealed class ConfigFile
    {
        private readonly string _path;
        private readonly List<ConfigEntryBase> _entries = new List<ConfigEntryBase>();
        private Dictionary<ConfigDefinition, string> _saved;

        public event EventHandler<SettingChangedEventArgs> SettingChanged;
        public event EventHandler ConfigReloaded;

        public ConfigFile(string path) { _path = path; _saved = ReadFile(); }

        public ICollection<ConfigDefinition> Keys { get { return _entries.Select(e => e.Definition).ToList(); } }
        /// <summary>
        /// An unbound key gives null in this stub, where BepInEx's indexer throws.
        /// </summary>
        public ConfigEntryBase this[ConfigDefinition key] { get { return _entries.FirstOrDefault(e => e.Definition == key); } }

        /// <summary>The value saved in the file for this section and key when there is one, else the default.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            var def = new ConfigDefinition(section, key);
            // A key bound before with another type gets a second entry here, where BepInEx's Bind
            // fails on its cast.
            if (this[def] is ConfigEntry<T> bound) return bound;
            var e = new ConfigEntry<T>(this, def, defaultValue, configDescription);
            _entries.Add(e);
            if (_saved.TryGetValue(def, out string text)) e.SetSerialized(text);
            return e;
        }

        /// <summary>Writes every entry by section, each documented in comment lines above "Key = value".</summary>
        public void Save()
        {
            var sb = new StringBuilder();
            // Values read for keys never bound are not written back, unlike BepInEx, which keeps
            // such orphaned entries; sections follow binding order rather than BepInEx's sorted
            // order.
            foreach (IGrouping<string, ConfigEntryBase> section in _entries.GroupBy(e => e.Definition.Section))
            {
                sb.Append('[').Append(section.Key).Append("]\n");
                foreach (ConfigEntryBase e in section)
                {
                    sb.Append('\n');
                    foreach (string line in e.Description.Description.Split('\n')) sb.Append("## ").Append(line).Append('\n');
                    sb.Append("# Setting type: ").Append(e.SettingType.Name).Append('\n');
                    sb.Append("# Default value: ").Append(Write(e.DefaultValue)).Append('\n');
                    if (e.Description.AcceptableValues != null) sb.Append(e.Description.AcceptableValues.Describe()).Append('\n');
                    else if (e.SettingType.IsEnum) sb.Append("# Acceptable values: ").Append(string.Join(", ", Enum.GetNames(e.SettingType))).Append('\n');
                    sb.Append(e.Definition.Key).Append(" = ").Append(Write(e.BoxedValue)).Append('\n');
                }
                sb.Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllText(_path, sb.ToString());
        }

        /// <summary>Re-reads the file, sets each entry whose value changed, then raises ConfigReloaded.</summary>
        public void Reload()
        {
            _saved = ReadFile();
            foreach (ConfigEntryBase e in _entries.ToList()) if (_saved.TryGetValue(e.Definition, out string text)) e.SetSerialized(text);
            ConfigReloaded?.Invoke(this, EventArgs.Empty);
        }

        internal void OnSettingChanged(ConfigEntryBase entry) { SettingChanged?.Invoke(this, new SettingChangedEventArgs(entry)); }

        internal static string Write(object value) { return value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString(); }

        private Dictionary<ConfigDefinition, string> ReadFile()
        {
            var saved = new Dictionary<ConfigDefinition, string>();
            if (!File.Exists(_path)) return saved;
            string section = "";
            foreach (string raw in File.ReadAllLines(_path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && line.Contains('='))
                {
                    int eq = line.IndexOf('=');
                    saved[new ConfigDefinition(section, line.Substring(0, eq).Trim())] = line.Substring(eq + 1).Trim();
                }
            }
            return saved;
        }
    }
}
