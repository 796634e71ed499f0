// Stand-in for the localisation plugin's Localizator: looks keys up in Resources/localization.json
// ({"<SystemLanguage name>": {"key": "text", ...}, ...}) for the system language, falling back to
// English, and gives the key itself when no table has it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

public static partial class Localizator
{
    private static Dictionary<string, string> s_Table, s_English;

    /// <summary>The operating system's language (English when it has no SystemLanguage value).</summary>
    public static SystemLanguage defaultLanguage { get; } = LanguageOfSystem();

    /// <summary>The language whose table is read; the system language unless set before ForceInit.</summary>
    public static SystemLanguage DebugLanguage = defaultLanguage;

    public static bool isInited { get; private set; }

    static Localizator() => Init();

    public static void Init()
    {
        if (!isInited) ForceInit();
    }

    public static void ForceInit()
    {
        string text = Resources.Load<TextAsset>("localization")?.text;
        using JsonDocument doc = text == null ? null : JsonDocument.Parse(text);
        s_English = ReadTable(doc, SystemLanguage.English.ToString());
        string language = DebugLanguage.ToString();
        s_Table = language == SystemLanguage.English.ToString() ? s_English : ReadTable(doc, language);
        isInited = true;
    }

    public static bool HasString(string key) =>
        key != null && (s_Table.ContainsKey(key) || s_English.ContainsKey(key));

    public static string GetString(string key)
    {
        if (key == null) return null;
        if (s_Table.TryGetValue(key, out string text) || s_English.TryGetValue(key, out text)) return text;
        return key;
    }

    public static string Localize(string key) => GetString(key);

    private static Dictionary<string, string> ReadTable(JsonDocument doc, string language)
    {
        var table = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (doc != null && doc.RootElement.TryGetProperty(language, out JsonElement entries))
            foreach (JsonProperty entry in entries.EnumerateObject())
                table[entry.Name] = entry.Value.GetString();
        return table;
    }

    private static SystemLanguage LanguageOfSystem()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        while (!culture.IsNeutralCulture && culture.Parent != culture && !culture.Equals(CultureInfo.InvariantCulture))
            culture = culture.Parent;
        string name = culture.EnglishName.Split(' ')[0];
        return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.English;
    }
}
