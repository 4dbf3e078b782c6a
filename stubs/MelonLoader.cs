// Stand-in for MelonLoader, the mod loader: not the loader, only the members QuickItem and its host use.
// Preferences persist in UserData/MelonPreferences.cfg under the current folder, a TOML file with a table a category.
using System;
using System.Collections.Generic;
using System.IO;
using Tomlet;
using Tomlet.Models;

namespace MelonLoader
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class MelonInfoAttribute : Attribute
    {
        /// <summary>
        /// Version and author are dropped here, while MelonLoader's attribute keeps both as
        /// properties.
        /// </summary>
        public MelonInfoAttribute(Type type, string name, string version, string author)
        {
            SystemType = type;
            Name = name;
        }

        public Type SystemType { get; }
        public string Name { get; }
    }

    public class MelonLogger
    {
        private readonly string _name;

        public MelonLogger(string name) => _name = name;

        public void Msg(string text) => Console.WriteLine($"[{_name}] {text}");
    }

    public class MelonMod
    {
        public static List<MelonMod> RegisteredMelons { get; } = new List<MelonMod>();

        public MelonInfoAttribute Info { get; set; }
        public MelonLogger LoggerInstance => new MelonLogger(Info.Name);

        public virtual void OnInitializeMelon() { }
        public virtual void OnUpdate() { }
    }

    public static class MelonPreferences
    {
        internal static readonly string FilePath = Path.Combine("UserData", "MelonPreferences.cfg");

        public static MelonPreferences_Category CreateCategory(string identifier) => new MelonPreferences_Category(identifier);

        internal static TomlDocument ReadFile() =>
            File.Exists(FilePath) ? TomlParser.ParseFile(FilePath) : TomlDocument.CreateEmpty();
    }

    public class MelonPreferences_Category
    {
        private readonly string _identifier;
        private readonly Dictionary<string, Func<TomlValue>> _entries = new Dictionary<string, Func<TomlValue>>();

        internal MelonPreferences_Category(string identifier) => _identifier = identifier;

        /// <summary>
        /// display_name is ignored here, unlike MelonLoader, which keeps it as the entry's display
        /// name.
        /// </summary>
        public MelonPreferences_Entry<T> CreateEntry<T>(string identifier, T default_value, string display_name)
        {
            var entry = new MelonPreferences_Entry<T> { Value = default_value };
            if (MelonPreferences.ReadFile().TryGetValue(_identifier, out TomlValue table)
                && ((TomlTable)table).TryGetValue(identifier, out TomlValue stored))
                entry.Value = TomletMain.To<T>(stored);
            _entries[identifier] = () => TomletMain.ValueFrom(entry.Value);
            return entry;
        }

        public void SaveToFile(bool printmsg)
        {
            var table = new TomlTable { ForceNoInline = true };
            foreach (var (identifier, value) in _entries)
                table.PutValue(identifier, value());
            TomlDocument document = MelonPreferences.ReadFile();
            document.Entries[_identifier] = table;
            Directory.CreateDirectory(Path.GetDirectoryName(MelonPreferences.FilePath));
            File.WriteAllText(MelonPreferences.FilePath, document.SerializedValue);
        }
    }

    public class MelonPreferences_Entry<T>
    {
        public T Value { get; set; }
    }
}
