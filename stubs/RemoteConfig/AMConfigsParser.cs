// Stand-in for the maker's build-parameter parser (AMConfigsParser): the build parameters come from
// the "build_params" object of Resources/remote_config.json ({"innerID": "...", "hasBanner": true})
// and are loaded as soon as they are first read, so _loaded is true from the start.
using System.Text.Json;

public static partial class AMConfigsParser
{
    public static class AMBuildParamsInside
    {
        public static string innerID = "";
        public static bool hasBanner;
        public static bool _loaded;

        static AMBuildParamsInside()
        {
            JsonElement root = RemoteConfigFile.Root;
            if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("build_params", out JsonElement p))
            {
                if (p.TryGetProperty("innerID", out JsonElement id)) innerID = id.GetString();
                if (p.TryGetProperty("hasBanner", out JsonElement banner)) hasBanner = banner.GetBoolean();
            }
            _loaded = true;
        }
    }
}
