/*
 * Describes a terminal log to add, located by zone, layer, dimension and terminal index, with
 * ExpeditionFinder requirements attached.
 */
using System.Collections.Generic;
using GameData;
using LevelGeneration;

namespace RundownProgression.ConfigFiles;

public class TerminalLogData
{
    public MakeShiftLogData LogData { get; set; }
    public eLocalZoneIndex TerminalZone { get; set; }
    public LG_LayerType TerminalLayer { get; set; }
    public eDimensionIndex TerminalDimension { get; set; }
    public int TerminalIndex { get; set; }
    
    public List<ExpeditionFinder> Requirement = new List<ExpeditionFinder>();
}
