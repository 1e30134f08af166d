// Stand-in for Unity's Localization package: the selected locale and string tables that the host fills
// (Host.SetString); a LocalizedString answers from the table of the selected locale.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code) { Code = code; }
        public string Code { get; }
    }

    public class Locale : ScriptableObject
    {
        public LocaleIdentifier Identifier { get; private set; }
        public static Locale CreateLocale(string code) => new Locale { Identifier = new LocaleIdentifier(code), name = code };
    }

    [Serializable]
    public class LocalizedString
    {
        public LocalizedString(string table, string entry) { TableReference = table; TableEntryReference = entry; }
        public string TableReference { get; set; }
        public string TableEntryReference { get; set; }
        public string GetLocalizedString() => LocalizationSettings.Lookup(TableReference, TableEntryReference);
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        static readonly Dictionary<(string, string, string), string> strings = new Dictionary<(string, string, string), string>();
        static LocalizationSettings() { Host.onReset += () => { strings.Clear(); SelectedLocale = null; }; }
        /// <summary>
        /// Setting the locale here only stores it. Unity's LocalizationSettings also raises
        /// SelectedLocaleChanged when the selected locale changes.
        /// </summary>
        public static Locale SelectedLocale { get; set; }
        internal static void Set(string locale, string table, string key, string value) => strings[(locale, table, key)] = value;
        internal static string Lookup(string table, string key) =>
            SelectedLocale != null && strings.TryGetValue((SelectedLocale.Identifier.Code, table, key), out var s)
                ? s : "No translation found for '" + key + "' in " + table;
    }
}
