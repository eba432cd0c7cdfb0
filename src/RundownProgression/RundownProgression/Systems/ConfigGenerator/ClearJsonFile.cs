/*
 * Defines per-expedition clear counters and a container holding one counter per expedition in each
 * tier of the first configured rundown, plus a rundown-wide total. The constructor looks up that
 * rundown by the name in RundownProgressionSetup.ProgInfo[0]. That list must therefore hold at
 * least one entry, and the rundown blocks must already be loaded. Each tier list then lines up
 * index for index with the same tier of that RundownDataBlock.
 */
using System.Collections.Generic;
using ExtraSettings.PluginInfo;
using GameData;
using MTFO.API;

namespace RundownProgression.ConfigFiles;

/// <summary>
/// Counts completions per layer, all starting at zero. MainConfig reuses the same type for per-tier
/// required counts.
/// </summary>
public class ClearData
{
    public int HighClears { get; set; }
    public int SecondaryClears { get; set; }
    public int OverloadClears { get; set; }
    public int PEClears { get; set; }

    public ClearData()
    {
        HighClears = 0;
        SecondaryClears = 0;
        OverloadClears = 0;
        PEClears = 0;
    }
}

public class ClearJsonFile
{
    public ClearData AllClearsInRundown { get; set; }
    
    public List<ClearData> TierAClearData = new List<ClearData>();
    public List<ClearData> TierBClearData = new List<ClearData>();
    public List<ClearData> TierCClearData = new List<ClearData>();
    public List<ClearData> TierDClearData = new List<ClearData>();
    public List<ClearData> TierEClearData = new List<ClearData>();

    public ClearJsonFile()
    {
        TierAClearData = new List<ClearData>();
        TierBClearData = new List<ClearData>();
        TierCClearData = new List<ClearData>();
        TierDClearData = new List<ClearData>();
        TierEClearData = new List<ClearData>();
        AllClearsInRundown = new ClearData();

        var rundownId = GameDataBlockBase<RundownDataBlock>.GetBlockID(RundownProgressionSetup.ProgInfo[0].RundownName);
        var rundown = GameDataBlockBase<RundownDataBlock>.GetBlock(rundownId);
        // Adds one zeroed entry per expedition, so a Tier A of three expeditions gives entries at
        // indexes 0 to 2.
        foreach (var exp in rundown.TierA)
        {
            TierAClearData.Add(new ClearData());
        }
        foreach (var exp in rundown.TierB)
        {
            TierBClearData.Add(new ClearData());
        }
        foreach (var exp in rundown.TierC)
        {
            TierCClearData.Add(new ClearData());
        }
        foreach (var exp in rundown.TierD)
        {
            TierDClearData.Add(new ClearData());
        }
        foreach (var exp in rundown.TierE)
        {
            TierEClearData.Add(new ClearData());
        }
    }
}
