// Stand-in for the maker's remote config (GCCconfigsHandler): the values come from
// Resources/remote_config.json ({"version_congig_save": "...", "configs": {"<key>": value, ...}}).
// A number or string value is given as it is; an object value is given as its JSON text.
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;

public static partial class GCCconfigsHandler
{
    private static readonly JsonElement s_Root = RemoteConfigFile.Read();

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

/// <summary>Reads Resources/remote_config.json beside the assembly (an undefined element when absent).</summary>
internal static class RemoteConfigFile
{
    internal static JsonElement Read()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "remote_config.json");
        if (!File.Exists(path)) return default;
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
        return doc.RootElement.Clone();
    }
}
