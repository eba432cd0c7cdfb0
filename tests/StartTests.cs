/*
 * Checks what loading the plug-in and starting the game set up. Game's static constructor loads
 * the plug-in once from the Custom folder and runs StartMainGame.Awake before any test.
 */
using System.IO;
using ExtraSettings.PluginInfo;
using GTFO.API;
using LevelGeneration;
using RundownProgression.GameScripts;
using RundownProgression.PluginInfo;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingThePluginReadsRundownProgressionJsonAndAMissingFileLeavesItEmpty()
    {
        Assert.Equal("SampleRundown", Game.LoadedConfig[0].RundownName);
        Assert.Equal(2, Game.LoadedConfig[0].ReqForBTier.HighClears);
        Assert.Equal(3, Game.LoadedConfig[0].TierAExpeditions.Count);

        // With the config file gone, loading again leaves ProgInfo null.
        File.Delete(RundownProgressionSetup.jsonPath);
        RundownProgressionSetup.ProgInfo = null;
        RundownProgressionSetup.Load();
        Assert.Null(RundownProgressionSetup.ProgInfo);
    }

    [Fact]
    public void GameStartAppliesThePatchesRegistersTheScriptsAndTheDoorSync()
    {
        var page = Game.Show(Game.Config());
        Assert.NotNull(Game.Icon(page, "A1").gameObject.GetComponent<CM_IconScript>());
        Assert.NotNull(new GameObject("Tier Marker").AddComponent<TierMarkerScript>());

        Host.EnterLevel(Game.Icon(page, "A1"));
        // The door-sync handler registered at startup receives this packet. DoorLayer defaults to
        // 0, so main-layer zone 3 loses interaction.
        NetworkAPI.InvokeEvent("Sync_Door_Change", new StructClassInfo.SecurityTokenStruct { DoorZoneIndex = 3 });
        Assert.False(Game.Interactable(Game.Zone(LG_LayerType.MainLayer, 3)));
    }
}
