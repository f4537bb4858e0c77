// Stand-in for the SimpleLocalization package's LocalizationManager (namespace Assets.SimpleLocalization.Scripts):
// reads every <Assets>/Resources/Localization/*.csv sheet (header "Key,<language>,<language>..." then one row
// per key; RFC-4180 quoting, so fields may hold commas, quotes and newlines), keeps the current Language and
// translates keys; a key the sheet lacks comes back as the key itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ToolBox.Serialization;
using UnityEngine;

namespace Assets.SimpleLocalization.Scripts
{
    public static class LocalizationManager
    {
        /// <summary>Raised when Language is set (not by ChangeLanguageWithoutNotify).</summary>
        public static event Action OnLocalizationChanged;

        /// <summary>language -> (key -> text), filled by Read().</summary>
        public static readonly Dictionary<string, Dictionary<string, string>> Dictionary = new Dictionary<string, Dictionary<string, string>>();

        private static string _language;
        private static bool _read;
        private static string _firstLanguage;

        static LocalizationManager()
        {
            UnityHost.onReset += () =>
            {
                Dictionary.Clear();
                _read = false;
                _language = null;
            };
        }

        /// <summary>The folder the sheets are read from: &lt;Assets&gt;/Resources/Localization.</summary>
        private static string SheetFolder => Path.Combine(UnityHost.assetsPath ?? ".", "Resources", "Localization");

        public static string Language
        {
            get
            {
                if (_language == null) _language = PickLanguage();
                return _language;
            }
            set
            {
                _language = value;
                OnLocalizationChanged?.Invoke();
            }
        }

        public static void ChangeLanguageWithoutNotify(string language) => _language = language;

        /// <summary>Chooses the saved "language" setting if the sheet has it, else the system language's column.</summary>
        public static void AutoLanguage() => Language = PickLanguage();

        public static string Localize(string localizationKey)
        {
            EnsureRead();
            if (localizationKey == null) return null;
            // A cell left empty in the chosen language shows the sheet's first language, then the key.
            if (Dictionary.TryGetValue(Language, out var texts) && texts.TryGetValue(localizationKey, out var text))
                return text;
            if (_firstLanguage != null && Dictionary[_firstLanguage].TryGetValue(localizationKey, out text))
                return text;
            return localizationKey;
        }

        public static string Localize(string localizationKey, params object[] args)
        {
            return string.Format(Localize(localizationKey), args);
        }

        /// <summary>(Re)reads all sheets.</summary>
        public static void Read()
        {
            Dictionary.Clear();
            _firstLanguage = null;
            _read = true;
            var folder = SheetFolder;
            if (!Directory.Exists(folder)) return;
            // Sheets are read as .csv files from this disk folder in ordinal name order, while the
            // package loads them as TextAssets through Resources; a later sheet's cell replaces an
            // earlier one for the same language and key.
            foreach (var file in Directory.GetFiles(folder, "*.csv").OrderBy(f => f, StringComparer.Ordinal))
            {
                var rows = ParseCsv(File.ReadAllText(file, Encoding.UTF8));
                if (rows.Count == 0) continue;
                var header = rows[0];
                if (header.Count > 1) _firstLanguage ??= header[1];
                for (int c = 1; c < header.Count; c++)
                    if (!Dictionary.ContainsKey(header[c])) Dictionary[header[c]] = new Dictionary<string, string>();
                for (int r = 1; r < rows.Count; r++)
                {
                    var row = rows[r];
                    if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
                    for (int c = 1; c < header.Count; c++)
                        if (c < row.Count && row[c] != "") Dictionary[header[c]][row[0]] = row[c];
                }
            }
        }

        private static void EnsureRead()
        {
            if (!_read) Read();
        }

        private static string PickLanguage()
        {
            EnsureRead();
            string saved = null;
            if (DataSerializer.HasKey2("language")) saved = DataSerializer.Load2<string>("language", null);
            else if (PlayerPrefs.HasKey("language")) saved = PlayerPrefs.GetString("language", null);
            if (!string.IsNullOrEmpty(saved) && Dictionary.ContainsKey(saved)) return saved;

            var languages = Dictionary.Keys.ToList();
            var system = Application.systemLanguage;
            var name = system.ToString();
            var match = languages.FirstOrDefault(l => string.Equals(l, name, StringComparison.OrdinalIgnoreCase));
            if (match == null && name.StartsWith("Chinese", StringComparison.Ordinal))
            {
                bool traditional = name == "ChineseTraditional";
                match = languages.FirstOrDefault(l => traditional ? (l.Contains("繁") || l.Contains("Traditional")) : (l.Contains("简") || l.Contains("Simplified")))
                        ?? languages.FirstOrDefault(l => l.Contains("中文") || l.Contains("Chinese"));
            }
            match ??= languages.FirstOrDefault(l => l == "English") ?? languages.FirstOrDefault();
            return match ?? saved ?? "English";
        }

        /// <summary>Splits CSV text into rows of fields (quoted fields may hold commas, "" and newlines).</summary>
        internal static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, any = false;
            if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                        else quoted = false;
                    }
                    else field.Append(ch);
                    continue;
                }
                switch (ch)
                {
                    case '"': quoted = true; any = true; break;
                    case ',': row.Add(field.ToString()); field.Clear(); any = true; break;
                    case '\r': break;
                    case '\n':
                        if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
                        row = new List<string>(); field.Clear(); any = false;
                        break;
                    default: field.Append(ch); any = true; break;
                }
            }
            if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }
}
