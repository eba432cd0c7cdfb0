/*
 * Loads or creates a JSON file of expedition clear counts for the current rundown, under the
 * user's application-data folder, and keeps the result in a static field that the patches read and
 * change. If the file exists, it is read with lenient options: comments are skipped, trailing
 * commas are allowed and property names are case-insensitive. Otherwise the folder is created and
 * a default object is written out. Load must run before anything reads ClearData.
 */
using System.Text.Json;
using System;
using System.IO;
using RundownProgression.ConfigFiles;
using ExtraSettings.PluginInfo;

namespace ExtraSettings.PluginInfo
{
    public static class ClearTrackingFileSetup
    {
        /// <summary>
        /// This is evaluated once, at type initialization, from the first ProgInfo entry, so
        /// ProgInfo must already hold an entry when this class is first touched, or initialization
        /// throws.
        /// </summary>
        static public string name { get; } = $"Clears_{RundownProgressionSetup.ProgInfo[0].RundownName}.json";
        static public string DirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GTFO-Modding", "MCProgression_Rundowns");
        /// <summary>
        /// Holds the same folder as DirectoryPath plus the file name, so creating DirectoryPath is
        /// enough for the write below to succeed.
        /// </summary>
        static public string jsonPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GTFO-Modding", "MCProgression_Rundowns", name);

        /// <summary>
        /// This is shared mutable state: the success-page patch increments it and rewrites the
        /// file, and the level-entry patch reads it to check unlock requirements.
        /// </summary>
        public static ClearJsonFile ClearData;

        public static void Load()
        {
            if (File.Exists(jsonPath))
            {
                ClearData = JsonSerializer.Deserialize<ClearJsonFile>(File.ReadAllText(jsonPath), new JsonSerializerOptions
                {
                    ReadCommentHandling = JsonCommentHandling.Skip,
                    PropertyNameCaseInsensitive = true,
                    AllowTrailingCommas = true,
                    IncludeFields = true
                });
                PluginSetup.logSource.LogWarning(name + " Has Loaded Successfully!");
            }
            else
            {
                // CreateDirectory does nothing if the folder already exists, and it creates any
                // missing parent folders.
                Directory.CreateDirectory(DirectoryPath);

                ClearData = new ClearJsonFile();

                string jsonString = JsonSerializer.Serialize(ClearData, new JsonSerializerOptions
                {
                    IncludeFields = true,
                    WriteIndented = true,
                    AllowTrailingCommas = true,
                    ReadCommentHandling = JsonCommentHandling.Skip
                });

                // Writes the defaults right away, so the next run takes the load branch.
                File.WriteAllText(jsonPath, jsonString);

                PluginSetup.logSource.LogWarning(name + " Has Been Created Successfully!");
            }
        }
    }
}
