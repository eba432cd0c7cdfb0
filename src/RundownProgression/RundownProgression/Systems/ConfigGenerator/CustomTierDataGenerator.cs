/*
 * Describes the per-expedition settings held in MainConfig: lock rules, terminal logs to add and
 * doors to change. Each of these carries lists of ExpeditionFinder entries.
 */
using System.Collections.Generic;
using CellMenu;
using GameData;
using LevelGeneration;

namespace RundownProgression.ConfigFiles;

public class CustomExpeditionData
{
    public ExpeditionLockData LockData { get; set; }
    public List<TerminalLogData> TerminalLogsToAdd = new List<TerminalLogData>();
    public List<DoorData> DoorsToEdit = new List<DoorData>();
}

/// <summary>
/// A door is picked by zone index, layer and dimension together. Requirements lists the expeditions
/// and clear counts tied to that door.
/// </summary>
public class DoorData
{
    public eLocalZoneIndex ZoneIndex { get; set; }
    public LG_LayerType ZoneLayer { get; set; }
    public eDimensionIndex ZoneDimension { get; set; }
    public bool OnlyUnlock { get; set; }
    public bool RemoveInteraction { get; set; }
    public List<ExpeditionFinder> Requirements = new List<ExpeditionFinder>();
}

/// <summary>
/// Points at one expedition by Tier and ExpeditionIndex. It pairs that with required counts for
/// each clear type and carries visual changes for the expedition's icon.
/// </summary>
public class ExpeditionFinder
{
    #region Visuals Data
    public bool ChangeText { get; set; }
    public string NewTextString { get; set; }
    public bool ChangeExpeditionAccessebility { get; set; }
    public eExpeditionIconStatus NewExpeditionStatus { get; set; }
    public eExpeditionAccessibility NewExpeditionAccessibility { get; set; }
    public bool UnlockExpeditionFromDecryptedText { get; set; }
    public bool MakeExpeditionVisible { get; set; }
    public bool MakeExpeditionInvisible { get; set; }
    #endregion

    public eRundownTier Tier { get; set; }
    public int ExpeditionIndex { get; set; }
    
    public int HighClearsReq { get; set; }
    public int SecondaryClearsReq { get; set; }
    public int OverClearsReq { get; set; }
    public int PEClearsReq { get; set; }
}
