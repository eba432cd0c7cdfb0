/*
 * Reads RundownProgression.json from the MTFO custom folder into a list of MainConfig entries,
 * accepting comments, trailing commas and any property-name case.
 */
using System.Text.Json;
using System.Collections.Generic;
using MTFO.Managers;
using System.IO;
using RundownProgression.ConfigFiles;
using ExtraSettings.PluginInfo;

namespace ExtraSettings.PluginInfo
{
    public static class RundownProgressionSetup
    {
        static public string name { get; } = "RundownProgression.json";
        /// <summary>
        /// Built once, when the class is first touched.
        /// </summary>
        static public string jsonPath = Path.Combine(ConfigManager.CustomPath, name);

        public static List<MainConfig> ProgInfo;

        public static void Load()
        {
            // If the file is missing, nothing is logged and ProgInfo keeps its default of null.
            if (File.Exists(jsonPath))
            {
                // IncludeFields lets public fields of MainConfig be filled as well as properties.
                ProgInfo = JsonSerializer.Deserialize<List<MainConfig>>(File.ReadAllText(jsonPath), new JsonSerializerOptions
                {
                    ReadCommentHandling = JsonCommentHandling.Skip,
                    PropertyNameCaseInsensitive = true,
                    AllowTrailingCommas = true,
                    IncludeFields = true
                });
                PluginSetup.logSource.LogWarning(name + " Has Loaded Successfully!");
            }
        }
    }
}
