// Stand-in for the maker's remote config (GCCconfigsHandler): the values come from
// Resources/remote_config.json ({"version_congig_save": "...", "configs": {"<key>": value, ...}}).
// A number or string value is given as it is; an object value is given as its JSON text.
using System.Globalization;
using System.Text.Json;
using UnityEngine;

public static partial class GCCconfigsHandler
{
    private static readonly JsonElement s_Root = RemoteConfigFile.Root;

    public static string version_congig_save =
        s_Root.ValueKind == JsonValueKind.Object && s_Root.TryGetProperty("version_congig_save", out JsonElement v) ? v.GetString() : "";

    public static int GetParamConfigToInt(string key)
    {
        string text = GetParamConfigToString(key);
        return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? (int)value : 0;
    }

    public static string GetParamConfigToString(string key)
    {
        if (s_Root.ValueKind != JsonValueKind.Object || !s_Root.TryGetProperty("configs", out JsonElement configs)
            || key == null || !configs.TryGetProperty(key, out JsonElement value))
            return "";
        return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
    }
}

/// <summary>Resources/remote_config.json, read once (an undefined element when absent).</summary>
internal static class RemoteConfigFile
{
    internal static readonly JsonElement Root = Read();

    private static JsonElement Read()
    {
        string text = Resources.Load<TextAsset>("remote_config")?.text;
        if (text == null) return default;
        using JsonDocument doc = JsonDocument.Parse(text);
        return doc.RootElement.Clone();
    }
}
