/*
 * Enters the sample rundown's levels from its icons and checks what the plug-in does inside them.
 * Each test writes a config through Game.Show, optionally with a clears file, then calls
 * Host.EnterLevel or Host.FinishLevel and inspects the built floor or the clears file on disk.
 * Door edits and terminal logs from an expedition's config are applied on entry only when their
 * requirements are met against the clears file. Door interaction changes are also sent as
 * "Sync_Door_Change" packets, and receiving one edits the named door. Finishing a level counts
 * each finished layer into the expedition's clears and into the rundown totals.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using CellMenu;
using ExtraSettings.PluginInfo;
using GameData;
using GTFO.API;
using LevelGeneration;
using RundownProgression.ConfigFiles;
using RundownProgression.PluginInfo;
using SNetwork;
using Xunit;

public class LevelTests
{
    [Fact]
    public void DoorsWhoseRequirementsAreMetAreUnlockedOpenedOrMadeUninteractableByTheMaster()
    {
        var config = Game.Config();
        // Four edits on A1. Zone 4 needs one high clear of A2 (tier A, index 1). Show is given no
        // clears, so the clears file is created zeroed and that requirement stays unmet.
        config.TierAExpeditions[0].DoorsToEdit.AddRange(new[]
        {
            new DoorData { ZoneIndex = eLocalZoneIndex.Zone_1, OnlyUnlock = true },
            new DoorData { ZoneIndex = eLocalZoneIndex.Zone_2, ZoneLayer = LG_LayerType.SecondaryLayer },
            new DoorData { ZoneIndex = eLocalZoneIndex.Zone_3, RemoveInteraction = true },
            new DoorData { ZoneIndex = eLocalZoneIndex.Zone_4, Requirements = { new ExpeditionFinder { Tier = eRundownTier.TierA, ExpeditionIndex = 1, HighClearsReq = 1 } } }
        });
        var sent = new List<StructClassInfo.SecurityTokenStruct>();
        // InvokeEvent calls every handler registered under the name, so this list receives each
        // packet the plug-in sends.
        NetworkAPI.RegisterEvent<StructClassInfo.SecurityTokenStruct>("Sync_Door_Change", (sender, packet) => sent.Add(packet));
        var page = Game.Show(config);

        Host.EnterLevel(Game.Icon(page, "A1"));
        Assert.Equal(eDoorStatus.Unlocked, Game.Zone(LG_LayerType.MainLayer, 1).m_sourceGate.SpawnedDoor.LastStatus);
        Assert.Equal(eDoorStatus.Open, Game.Zone(LG_LayerType.SecondaryLayer, 2).m_sourceGate.SpawnedDoor.LastStatus);
        Assert.False(Game.Interactable(Game.Zone(LG_LayerType.MainLayer, 3)));
        // Only the RemoveInteraction edit sends a packet. Unlocking zone 1 and opening secondary
        // zone 2 send nothing.
        Assert.Equal(3, Assert.Single(sent).DoorZoneIndex);
        Assert.True(Game.Interactable(Game.Zone(LG_LayerType.MainLayer, 4)));
        // Two doors: unlocked main zone 1 and opened secondary zone 2. Zone 3 stays closed though
        // uninteractable, and zone 4 stays closed because its requirement is unmet.
        Assert.Equal(2, Builder.CurrentFloor.m_zones.Count(zone => zone.m_sourceGate.SpawnedDoor.LastStatus != eDoorStatus.Closed));

        // Entering again as a non-master leaves every door closed and interactable, so the edits
        // are applied only by the master.
        SNet.IsMaster = false;
        Host.EnterLevel(Game.Icon(page, "A1"));
        Assert.All(Builder.CurrentFloor.m_zones, zone => Assert.True(zone.m_sourceGate.SpawnedDoor.LastStatus == eDoorStatus.Closed && Game.Interactable(zone)));
    }

    [Fact]
    public void DoorSyncRemovesInteractionFromTheNamedDoorAndIgnoresAZoneNotOnTheFloor()
    {
        Host.EnterLevel(Game.Icon(Game.Show(Game.Config()), "A1"));
        // DoorLayer 2 selects the third layer, here its zone 5. The second packet names main-layer
        // zone 42, which the floor lacks, and must change nothing and not throw.
        SyncingManager.SyncDoorLock(0, new StructClassInfo.SecurityTokenStruct { DoorLayer = 2, DoorZoneIndex = 5 });
        SyncingManager.SyncDoorLock(0, new StructClassInfo.SecurityTokenStruct { DoorZoneIndex = 42 });
        Assert.Equal(new[] { Game.Zone(LG_LayerType.ThirdLayer, 5) }, Builder.CurrentFloor.m_zones.Where(zone => !Game.Interactable(zone)));
    }

    [Fact]
    public void TerminalLogsWhoseRequirementsAreMetAreAddedOnEnteringTheLevel()
    {
        var config = Game.Config();
        // A1 gets two logs. The first needs one high clear of A1 (index 0) and goes to terminal 1
        // of secondary zone 2. The second needs two high clears.
        config.TierAExpeditions[0].TerminalLogsToAdd.AddRange(new[]
        {
            new TerminalLogData
            {
                TerminalZone = eLocalZoneIndex.Zone_2, TerminalLayer = LG_LayerType.SecondaryLayer, TerminalIndex = 1,
                LogData = new MakeShiftLogData { FileName = "MET.LOG", FileContent = "met" },
                Requirement = { new ExpeditionFinder { Tier = eRundownTier.TierA, HighClearsReq = 1 } }
            },
            new TerminalLogData
            {
                LogData = new MakeShiftLogData { FileName = "UNMET.LOG", FileContent = "unmet" },
                Requirement = { new ExpeditionFinder { Tier = eRundownTier.TierA, HighClearsReq = 2 } }
            }
        });
        // A1 has one high clear, so only the first log's requirement is met.
        Host.EnterLevel(Game.Icon(Game.Show(config, clears => clears.TierAClearData[0].HighClears = 1), "A1"));

        // Exactly one log on any terminal of the floor, so the unmet log is added nowhere.
        var log = Assert.Single(Builder.CurrentFloor.m_zones.SelectMany(zone => zone.TerminalsSpawnedInZone).SelectMany(terminal => terminal.m_localLogs));
        Assert.Same(log, Assert.Single(Game.Zone(LG_LayerType.SecondaryLayer, 2).TerminalsSpawnedInZone[1].m_localLogs));
        // FileContent is localized text, so its untranslated string is compared.
        Assert.Equal(("MET.LOG", "met"), (log.FileName, log.FileContent.UntranslatedText));
    }

    [Fact]
    public void SuccessPageCountsTheFinishedLayersAndTheRundownsFirstClearsIntoTheClearsFile()
    {
        // A2 and the rundown totals both start at one high and one secondary clear.
        var page = Game.Show(Game.Config(), clears => clears.TierAClearData[1] = clears.AllClearsInRundown = new ClearData { HighClears = 1, SecondaryClears = 1 });
        Host.EnterLevel(Game.Icon(page, "A2"));
        // Finishing A2 with all three layers adds one high, one secondary, one overload and one PE
        // clear to A2: (1,1,0,0) becomes (2,2,1,1). The rundown total grows only where A2 had no
        // clear yet, overload and PE: (1,1,0,0) becomes (1,1,1,1).
        Host.FinishLevel(true, true, true);
        Host.EnterLevel(Game.Icon(page, "A1"));
        // A1 had no high clear, so both A1 and the rundown high count rise by one. That makes the
        // expected totals (2,1,1,1).
        Host.FinishLevel(true, false, false);

        var onDisk = File.ReadAllText(ClearTrackingFileSetup.jsonPath);
        var clears = JsonSerializer.Deserialize<ClearJsonFile>(onDisk, Game.Options);
        Assert.Equal((2, 2, 1, 1), Game.Counts(clears.TierAClearData[1]));
        Assert.Equal((1, 0, 0, 0), Game.Counts(clears.TierAClearData[0]));
        Assert.Equal((2, 1, 1, 1), Game.Counts(clears.AllClearsInRundown));

        // Enabling a fresh success page with no level just finished must leave the saved file byte
        // for byte unchanged.
        new CM_PageExpeditionSuccess().OnEnable();
        Assert.Equal(onDisk, File.ReadAllText(ClearTrackingFileSetup.jsonPath));
    }
}
