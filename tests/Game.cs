using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using CellMenu;
using ExtraSettings.PluginInfo;
using LevelGeneration;
using RundownProgression.ConfigFiles;
using SNetwork;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The plug-in is loaded once for the run, as the host loads it; each test then opens the rundown page on its own
// RundownProgression.json and clears file.
public static class Game
{
    /// <summary>
    /// One Custom folder for the whole run; every test rewrites RundownProgression.json in it.
    /// </summary>
    public static readonly string CustomPath = Directory.CreateTempSubdirectory().FullName;
    public static readonly List<MainConfig> LoadedConfig;
    /// <summary>
    /// System.Text.Json skips public fields unless IncludeFields is set; these options both write
    /// and read the config and clears files.
    /// </summary>
    public static readonly JsonSerializerOptions Options = new() { IncludeFields = true };

    static Game()
    {
        // On Linux, .NET takes the per-user ApplicationData folder from XDG_CONFIG_HOME, so this
        // must be set to a fresh folder before the plug-in loads.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
        File.Copy("GameData_RundownDataBlock_bin.json", Path.Combine(CustomPath, "GameData_RundownDataBlock_bin.json"));
        // Written before LoadPlugin because loading reads RundownProgression.json.
        WriteConfig(Config());
        Host.LoadPlugin(CustomPath);
        // Keeps the list as loaded at start; later Load calls and tests that assign ProgInfo do
        // not change this reference.
        LoadedConfig = RundownProgressionSetup.ProgInfo;
        // Applies the patches and registers the scripts and the door sync handler, once for the
        // run.
        new StartMainGame().Awake();
    }

    // The sample rundown: tiers A (A2 with secondary and overload layers) and B (B2 with a secondary layer).
    public static MainConfig Config() => new()
    {
        RundownName = "SampleRundown",
        ReqForATier = new(), ReqForBTier = new() { HighClears = 2 }, ReqForCTier = new(), ReqForDTier = new(), ReqForETier = new(),
        TierAExpeditions = { Expedition(), Expedition(), Expedition() },
        TierBExpeditions = { Expedition(), Expedition() }
    };

    /// <summary>
    /// Each expedition gets its own lock data, which tests change in place.
    /// </summary>
    private static CustomExpeditionData Expedition() => new() { LockData = new ExpeditionLockData() };

    /// <summary>
    /// The file holds a list of configs, so a single config is wrapped in an array.
    /// </summary>
    private static void WriteConfig(MainConfig config) =>
        File.WriteAllText(Path.Combine(CustomPath, "RundownProgression.json"), JsonSerializer.Serialize(new[] { config }, Options));

    // Writes the config and the clears (none: no clears file), then builds the rundown page, whose Setup() has run.
    public static CM_PageRundown_New Open(MainConfig config, Action<ClearJsonFile> clears = null)
    {
        WriteConfig(config);
        RundownProgressionSetup.Load();
        // Reset on every open because a level test switches to non-master.
        SNet.IsMaster = true;
        Directory.CreateDirectory(ClearTrackingFileSetup.DirectoryPath);
        // With no clears file, Setup creates a zeroed one; clears given below replace it.
        File.Delete(ClearTrackingFileSetup.jsonPath);
        if (clears != null)
        {
            var data = new ClearJsonFile();
            clears(data);
            File.WriteAllText(ClearTrackingFileSetup.jsonPath, JsonSerializer.Serialize(data, Options));
        }
        return Host.BuildRundownPage();
    }

    public static CM_PageRundown_New Show(MainConfig config, Action<ClearJsonFile> clears = null)
    {
        var page = Open(config, clears);
        Host.ShowPage(page);
        return page;
    }

    public static CM_ExpeditionIcon_New Icon(CM_PageRundown_New page, string name) => page.m_expIconsAll.First(icon => icon.gameObject.name == name);

    public static bool Shown(CM_ExpeditionIcon_New icon) => icon.transform.FindChild("Root").gameObject.activeSelf;

    public static LG_Zone Zone(LG_LayerType layer, int index) => Builder.CurrentFloor.m_zones.First(zone => zone.LayerType == layer && (int)zone.LocalIndex == index);

    public static bool Interactable(LG_Zone zone) => zone.m_sourceGate.SpawnedDoor.m_locks.DoorCanInteract.Invoke();

    /// <summary>
    /// Order is high, secondary, overload, PE, as in the tests' expected tuples.
    /// </summary>
    public static (int, int, int, int) Counts(ClearData clears) => (clears.HighClears, clears.SecondaryClears, clears.OverloadClears, clears.PEClears);
}
