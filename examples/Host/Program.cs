// Does the host's part, as GTFO with BepInEx would: loads the plug-in, fires the game's events on the stand-ins in
// stubs/ and prints what the game would show. Usage: Host <Custom folder> [<expedition>[:<layers>]]...
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Unity.IL2CPP;
using CellMenu;
using ExtraSettings.PluginInfo;
using GameData;
using LevelGeneration;
using MTFO.Managers;
using RundownProgression.GameScripts;
using SNetwork;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// args[0] is the Custom folder; each later argument names an icon with optional layers, e.g.
    /// "B2:main,overload" gives name B2 and calls FinishLevel(true, false, true). One page object
    /// is built once and reused for every argument.
    /// </summary>
    public static void Main(string[] args)
    {
        LoadPlugin(Path.GetFullPath(args[0]));
        new StartMainGame().Awake();
        var page = BuildRundownPage();
        ShowPage(page);
        foreach (var arg in args.Skip(1))
        {
            var name = arg.Split(':')[0];
            var layers = arg.Contains(':') ? arg.Split(':')[1].Split(',') : Array.Empty<string>();
            // First throws InvalidOperationException if no icon has that name.
            var icon = page.m_expIconsAll.First(icon => icon.gameObject.name == name);
            Console.WriteLine($"\n== Playing {arg}");
            if (!EnterLevel(icon))
            {
                Console.WriteLine($"{name} is locked: the game won't launch it");
                continue;
            }
            // A fresh door is Closed and interactable, and terminals start with no logs, so only
            // what changed after EnterLevel built the floor is printed.
            foreach (var zone in Builder.CurrentFloor.m_zones)
            {
                var door = zone.m_sourceGate.SpawnedDoor;
                // The lock delegate is asked rather than InteractionAllowed, so a replaced or
                // combined delegate decides; a combined one returns its last method's result.
                var interactable = door.m_locks.DoorCanInteract.Invoke();
                if (door.LastStatus != eDoorStatus.Closed || !interactable)
                    Console.WriteLine($"Door of {zone.LayerType} {zone.LocalIndex}: {door.LastStatus}, interactable: {interactable}");
                foreach (var terminal in zone.TerminalsSpawnedInZone)
                    foreach (var log in terminal.m_localLogs)
                        Console.WriteLine($"Log on {terminal.PublicName}: {log.FileName}: {log.FileContent.UntranslatedText}");
            }
            FinishLevel(layers.Contains("main"), layers.Contains("secondary"), layers.Contains("overload"));
            // ReadAllText throws if nothing has created the file by this point.
            Console.WriteLine($"{ClearTrackingFileSetup.jsonPath}:\n{File.ReadAllText(ClearTrackingFileSetup.jsonPath)}");
            ShowPage(page);
        }
    }

    // As MTFO, then as BepInEx's chainloader.
    public static void LoadPlugin(string customPath)
    {
        // Set before Load, because the GameData stubs read their blocks from this folder on every
        // lookup.
        ConfigManager.CustomPath = customPath;
        SNet.IsMaster = true;
        // The first type in PluginSetup's assembly carrying BepInPlugin is created; it needs a
        // public parameterless constructor, and BasePlugin's constructor names the log source
        // after the attribute's Name.
        var pluginType = typeof(PluginSetup).Assembly.GetTypes().First(type => type.GetCustomAttribute<BepInPlugin>() != null);
        ((BasePlugin)Activator.CreateInstance(pluginType)).Load();
    }

    public static CM_PageRundown_New BuildRundownPage()
    {
        // GetBlockID gives 0 for an unknown name; GetBlock then finds a block only if one has ID
        // 0, else rundown is null and the tier reads below throw.
        var rundownId = GameDataBlockBase<RundownDataBlock>.GetBlockID(RundownProgressionSetup.ProgInfo[0].RundownName);
        var rundown = GameDataBlockBase<RundownDataBlock>.GetBlock(rundownId);
        // E.g. Local_31 for block 31; TryGetAggregatedProgressionDataForCurrentRundown strips
        // Local_ and parses the rest back.
        RundownManager.ActiveRundownKey = $"Local_{rundownId}";
        var page = new GameObject("CM_PageRundown_New").AddComponent<CM_PageRundown_New>();
        var tiers = new[] { rundown.TierA, rundown.TierB, rundown.TierC, rundown.TierD, rundown.TierE };
        var tierIcons = new[] { page.m_expIconsTier1, page.m_expIconsTier2, page.m_expIconsTier3, page.m_expIconsTier4, page.m_expIconsTier5 };
        var iconsParent = new GameObject("Icons").transform;
        for (int tier = 0; tier < tiers.Length; tier++)
            for (int index = 0; index < tiers[tier].Count; index++)
            {
                // Names run A1, A2, and so on per tier letter; Main's arguments must match them,
                // and ShowPage's shown or hidden comes from the Root child's active state.
                var iconObject = new GameObject($"{"ABCDE"[tier]}{index + 1}");
                iconObject.transform.parent = iconsParent;
                new GameObject("Root").transform.parent = iconObject.transform;
                iconObject.AddComponent<BoxCollider2D>();
                var icon = iconObject.AddComponent<CM_ExpeditionIcon_New>();
                icon.Tier = (eRundownTier)(tier + 1);
                icon.ExpIndex = index;
                icon.DataBlock = tiers[tier][index];
                icon.RundownKey = RundownManager.ActiveRundownKey;
                tierIcons[tier].Add(icon);
                page.m_expIconsAll.Add(icon);
            }
        // Five tier markers start hidden and the sixth, the sector summary, stays active; ShowPage
        // reports each tier marker's visibility, which SetVisible changes.
        var markers = Enumerable.Range(0, 6).Select(_ => new GameObject("Tier Marker").AddComponent<CM_RundownTierMarker>()).ToArray();
        foreach (var marker in markers.Take(5))
            marker.gameObject.SetActive(false);
        (page.m_tierMarker1, page.m_tierMarker2, page.m_tierMarker3, page.m_tierMarker4, page.m_tierMarker5, page.m_tierMarkerSectorSummary) = (markers[0], markers[1], markers[2], markers[3], markers[4], markers[5]);
        page.m_rundownIsRevealed = true;
        // Setup, like the other empty stub methods, does nothing itself; calling it after every
        // field above is set lets code patched onto it run.
        page.Setup();
        return page;
    }

    // Each time the rundown page is shown; prints what it shows.
    public static void ShowPage(CM_PageRundown_New page)
    {
        // Every icon must carry a CM_IconScript component by now, or GetComponent gives null and
        // the call throws.
        page.UpdateExpeditionIconProgression();
        page.Update();
        foreach (var icon in page.m_expIconsAll)
            icon.gameObject.GetComponent<CM_IconScript>().Update();

        Console.WriteLine($"\nSector summary: {string.Join("  ", page.m_tierMarkerSectorSummary.SectorIconTexts)}");
        var markers = new[] { page.m_tierMarker1, page.m_tierMarker2, page.m_tierMarker3, page.m_tierMarker4, page.m_tierMarker5 };
        for (int tier = 0; tier < markers.Length; tier++)
        {
            // m_tierRequirement is null until SetProgression, hence the null-conditional reads.
            var (clears, required) = (markers[tier].m_progression, markers[tier].m_tierRequirement);
            Console.WriteLine($"Tier {"ABCDE"[tier]} marker {(markers[tier].isActiveAndEnabled ? "visible" : "hidden")}: clears {clears.clearedMain}/{clears.clearedSecondary}/{clears.clearedThird}/{clears.clearedAllClear}, "
                + $"required {required?.MainSectors}/{required?.SecondarySectors}/{required?.ThirdSectors}/{required?.AllClearedSectors}");
        }
        foreach (var icon in page.m_expIconsAll)
        {
            var decryption = icon.m_decryptErrorText.gameObject.activeSelf ? $", decryption text \"{icon.m_decryptErrorText.text}\"" : "";
            // Status prints as a number because eExpeditionIconStatus has no named values.
            Console.WriteLine($"{icon.gameObject.name} {icon.ShortName}: status {(int)icon.Status}, {icon.Accessibility}, clears {string.Join("/", icon.FinishCounts)}, "
                + $"{(icon.transform.FindChild("Root").gameObject.activeSelf ? "shown" : "hidden")}{decryption}");
        }
    }

    // Builds a plain floor and enters the level; false when the game won't launch the expedition.
    public static bool EnterLevel(CM_ExpeditionIcon_New icon)
    {
        // Normal and AlwaysAllow both go on.
        if (icon.Accessibility == eExpeditionAccessibility.AlwaysBlock)
            return false;
        RundownManager.SetActiveExpedition(new pActiveExpedition { tier = icon.Tier, expeditionIndex = icon.ExpIndex });
        Builder.CurrentFloor = new LG_Floor();
        // Three layers of ten zones give 30 zones, each with a fresh door and two terminals named
        // by layer, zone and terminal digits, e.g. TERMINAL_140 for layer 1, zone 4, terminal 0.
        foreach (var layer in Enum.GetValues<LG_LayerType>())
            for (int index = 0; index < 10; index++)
            {
                var zone = new LG_Zone { DimensionIndex = eDimensionIndex.Reality, LayerType = layer, LocalIndex = (eLocalZoneIndex)index };
                zone.NavInfo.Number = index;
                zone.m_sourceGate.SpawnedDoor = new LG_SecurityDoor();
                for (int terminal = 0; terminal < 2; terminal++)
                    zone.TerminalsSpawnedInZone.Add(new LG_ComputerTerminal { PublicName = $"TERMINAL_{(int)layer}{index}{terminal}" });
                Builder.CurrentFloor.m_zones.Add(zone);
            }
        // Set before Enter so code run from it sees the player in a level.
        GameStateManager.IsInExpedition = true;
        new GS_InLevel().Enter();
        return true;
    }

    public static void FinishLevel(bool main, bool secondary, bool overload)
    {
        static eWardenObjectiveStatus Status(bool finished) => finished ? eWardenObjectiveStatus.WardenObjectiveFinished : default;
        WardenObjectiveManager.CurrentState = new pWardenObjectiveState { main_status = Status(main), second_status = Status(secondary), third_status = Status(overload) };
        // Runs while WardenObjectiveManager.CurrentState holds this run's results and
        // IsInExpedition is still true.
        new CM_PageExpeditionSuccess().OnEnable();
        GameStateManager.IsInExpedition = false;
    }
}
