// Stand-in for the game GTFO: the types and members that the plug-in touches. The game's own logic is not rebuilt:
// what the game would set (the active expedition, objective states, the level's floor) is set by the host.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using CellMenu;
using GameData;
using Il2CppInterop.Runtime.InteropTypes;
using LevelGeneration;
using Localization;
using MTFO.Managers;
using TMPro;
using UnityEngine;

public enum eRundownTier { TierA = 1, TierB = 2, TierC = 3, TierD = 4, TierE = 5 }

public enum eDimensionIndex { Reality = 0, Dimension_1 = 1, Dimension_2 = 2, Dimension_3 = 3 }

// 0 is an objective not finished.
public enum eWardenObjectiveStatus { WardenObjectiveFinished = 1 }

public class StartMainGame : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() { }
}

public class GS_InLevel
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Enter() { }
}

public static class GameStateManager
{
    public static bool IsInExpedition { get; set; }
}

public struct pWardenObjectiveState
{
    public eWardenObjectiveStatus main_status, second_status, third_status;
}

public static class WardenObjectiveManager
{
    public static pWardenObjectiveState CurrentState;
}

public struct pActiveExpedition
{
    public eRundownTier tier;
    public int expeditionIndex;
}

public static class RundownManager
{
    public struct RundownProgData
    {
        public int totalMain, totalSecondary, totalThird, totalAllClear;
        public int clearedMain, clearedSecondary, clearedThird, clearedAllClear;
    }

    public static string ActiveRundownKey { get; set; }
    private static pActiveExpedition m_activeExpedition;

    public static void SetActiveExpedition(pActiveExpedition expPackage) => m_activeExpedition = expPackage;

    public static pActiveExpedition GetActiveExpeditionData() => m_activeExpedition;

    public static bool HasSecondaryLayer(ExpeditionInTierData data) => data.SecondaryLayerEnabled;

    public static bool HasThirdLayer(ExpeditionInTierData data) => data.ThirdLayerEnabled;

    public static bool HasAllCompletetionPossibility(ExpeditionInTierData data) => HasSecondaryLayer(data) || HasThirdLayer(data);

    /// <summary>
    /// Fills only the four totals and leaves the cleared counts as passed in, while the game also
    /// counts the player's clears into them.
    /// </summary>
    public static bool TryGetAggregatedProgressionDataForCurrentRundown(ref RundownProgData data)
    {
        var rundown = GameDataBlockBase<RundownDataBlock>.GetBlock(uint.Parse(ActiveRundownKey.Replace("Local_", "")));
        if (rundown == null)
            return false;
        var expeditions = rundown.TierA.Concat(rundown.TierB).Concat(rundown.TierC).Concat(rundown.TierD).Concat(rundown.TierE).ToList();
        data.totalMain = expeditions.Count;
        data.totalSecondary = expeditions.Count(HasSecondaryLayer);
        data.totalThird = expeditions.Count(HasThirdLayer);
        data.totalAllClear = expeditions.Count(HasAllCompletetionPossibility);
        return true;
    }
}

namespace SNetwork
{
    public class SNet_Player
    {
        public ulong Lookup;
    }

    public static class SNet
    {
        public static bool IsMaster { get; set; }
        public static SNet_Player LocalPlayer { get; set; } = new SNet_Player();
    }
}

namespace Localization
{
    public enum Language { English = 1 }

    public class LocalizedText
    {
        public string UntranslatedText;
    }
}

namespace GameData
{
    public enum eLocalZoneIndex { Zone_0, Zone_1, Zone_2, Zone_3, Zone_4, Zone_5, Zone_6, Zone_7, Zone_8, Zone_9 }

    public enum eExpeditionAccessibility { Normal = 0, AlwaysBlock = 1, AlwaysAllow = 2 }

    // Blocks are read from GameData_<block type>_bin.json in the rundown's Custom folder: {"Blocks":[...]}.
    public class GameDataBlockBase<T> where T : GameDataBlockBase<T>
    {
        public string name;
        public uint persistentID;

        private class BlockFile
        {
            public List<T> Blocks = new();
        }

        private static readonly JsonSerializerOptions Options = new() { IncludeFields = true };

        /// <summary>
        /// Each access re-reads and parses the JSON file, whereas the game loads its data blocks
        /// once and keeps them in memory.
        /// </summary>
        private static List<T> Blocks => JsonSerializer.Deserialize<BlockFile>(
            File.ReadAllText(Path.Combine(ConfigManager.CustomPath, $"GameData_{typeof(T).Name}_bin.json")), Options).Blocks;

        public static uint GetBlockID(string name) => Blocks.FirstOrDefault(block => block.name == name)?.persistentID ?? 0;

        public static T GetBlock(uint id) => Blocks.FirstOrDefault(block => block.persistentID == id);
    }

    public class RundownDataBlock : GameDataBlockBase<RundownDataBlock>
    {
        public Il2CppSystem.Collections.Generic.List<ExpeditionInTierData> TierA = new(), TierB = new(), TierC = new(), TierD = new(), TierE = new();
        public RundownStorytellingData StorytellingData = new();
    }

    public class RundownStorytellingData
    {
        public RundownVisualsData Visuals = new();
    }

    public class RundownVisualsData
    {
        public TierVisualData TierAVisuals = new(), TierBVisuals = new(), TierCVisuals = new(), TierDVisuals = new(), TierEVisuals = new();
    }

    public class TierVisualData
    {
        public Color Color;
    }

    public class ExpeditionInTierData
    {
        public DescriptiveData Descriptive = new();
        public bool SecondaryLayerEnabled, ThirdLayerEnabled;
    }

    public class DescriptiveData
    {
        public string Prefix, PublicName;
        public bool SkipExpNumberInName, IsExtraExpedition;
    }

    public class RundownTierProgressionData
    {
        public int MainSectors, SecondarySectors, ThirdSectors, AllClearedSectors;
    }

    public class TerminalLogFileData
    {
        public string FileName;
        public LocalizedText FileContent;
        public int AttachedAudioByteSize;
        public uint AttachedAudioFile, PlayerDialogToTriggerAfterAudio;
        public Language FileContentOriginalLanguage;
    }
}

namespace CellMenu
{
    // Used by the plug-in only as numbers (0 and 4).
    public enum eExpeditionIconStatus { }

    public class CM_ExpeditionIcon_New : MonoBehaviour
    {
        public eRundownTier Tier;
        public int ExpIndex;
        public ExpeditionInTierData DataBlock;
        public string RundownKey;
        public eExpeditionIconStatus Status;
        public eExpeditionAccessibility Accessibility;
        public string ShortName, PublicName, FullName;
        public string[] FinishCounts = { "-", "-", "-", "-" };
        public TextMeshPro m_decryptErrorText = NewText(), m_statusText = NewText(), m_artifactHeatText = NewText();

        private static TextMeshPro NewText() => new GameObject("Text").AddComponent<TextMeshPro>();

        public void SetShortName(string name) => ShortName = name;

        public void SetPublicName(string name) => PublicName = name;

        public void SetFullName(string name) => FullName = name;

        /// <summary>
        /// Only the status and the four counts are stored and scoreMultiplier is ignored, while the
        /// game's icon also updates what it displays from them.
        /// </summary>
        public void SetStatus(eExpeditionIconStatus status, string mainFinishCount = "-", string secondFinishCount = "-", string thirdFinishCount = "-", string allFinishedCount = "-", float scoreMultiplier = 1f)
        {
            Status = status;
            FinishCounts = new[] { mainFinishCount, secondFinishCount, thirdFinishCount, allFinishedCount };
        }
    }

    public class CM_RundownTierMarker : MonoBehaviour
    {
        public RundownManager.RundownProgData m_progression;
        public RundownTierProgressionData m_tierRequirement;
        public string[] SectorIconTexts = new string[4];

        public void SetVisible(bool visible, float delay) => gameObject.SetActive(visible);

        public void SetProgression(RundownManager.RundownProgData data, RundownTierProgressionData tierReqs)
        {
            m_progression = data;
            m_tierRequirement = tierReqs;
        }

        public void SetSectorIconTextForMain(string text, string color) => SectorIconTexts[0] = text;

        public void SetSectorIconTextForSecondary(string text, string color) => SectorIconTexts[1] = text;

        public void SetSectorIconTextForThird(string text, string color) => SectorIconTexts[2] = text;

        public void SetSectorIconTextForAllCleared(string text, string color) => SectorIconTexts[3] = text;
    }

    public class CM_PageRundown_New : MonoBehaviour
    {
        public Il2CppSystem.Collections.Generic.List<CM_ExpeditionIcon_New> m_expIconsTier1 = new(), m_expIconsTier2 = new(), m_expIconsTier3 = new(), m_expIconsTier4 = new(), m_expIconsTier5 = new(), m_expIconsAll = new();
        public CM_RundownTierMarker m_tierMarker1, m_tierMarker2, m_tierMarker3, m_tierMarker4, m_tierMarker5, m_tierMarkerSectorSummary;
        public bool m_rundownIsRevealed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateExpeditionIconProgression() { }
    }

    public class CM_PageExpeditionSuccess : MonoBehaviour
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEnable() { }
    }

    public class CM_ExpeditionSectorIcon : MonoBehaviour
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup(LG_LayerType type, Transform root, bool visible, bool cleared) { }
    }
}

namespace LevelGeneration
{
    public enum LG_LayerType { MainLayer = 0, SecondaryLayer = 1, ThirdLayer = 2 }

    public enum eDoorStatus { Closed, Unlocked, Open }

    public static class Builder
    {
        public static LG_Floor CurrentFloor { get; set; }
    }

    public class LG_Floor
    {
        public List<LG_Zone> m_zones = new();

        public bool TryGetZoneByLocalIndex(eDimensionIndex dimensionIndex, LG_LayerType type, eLocalZoneIndex localIndex, out LG_Zone zone)
        {
            zone = m_zones.FirstOrDefault(z => z.DimensionIndex == dimensionIndex && z.LayerType == type && z.LocalIndex == localIndex);
            return zone != null;
        }
    }

    public class LG_NavInfo
    {
        public int Number;
    }

    public class LG_Gate
    {
        public LG_SecurityDoor SpawnedDoor;
    }

    public class LG_Zone
    {
        public eDimensionIndex DimensionIndex;
        public LG_LayerType LayerType;
        public eLocalZoneIndex LocalIndex;
        public LG_NavInfo NavInfo = new();
        public LG_Gate m_sourceGate = new();
        public Il2CppSystem.Collections.Generic.List<LG_ComputerTerminal> TerminalsSpawnedInZone = new();
    }

    public class LG_SecurityDoor_Locks
    {
        public Il2CppSystem.Func<bool> DoorCanInteract;
    }

    public class LG_SecurityDoor : Il2CppObjectBase
    {
        public eDoorStatus LastStatus = eDoorStatus.Closed;
        public bool InteractionAllowed = true;
        public LG_SecurityDoor_Locks m_locks = new();

        public LG_SecurityDoor() => m_locks.DoorCanInteract = (Il2CppSystem.Func<bool>)(System.Func<bool>)(() => InteractionAllowed);

        public void AttemptOpenCloseInteraction(bool onlyUnlock) => LastStatus = onlyUnlock ? eDoorStatus.Unlocked : eDoorStatus.Open;
    }

    public class LG_ComputerTerminal
    {
        public string PublicName;
        public List<TerminalLogFileData> m_localLogs = new();

        public void AddLocalLog(TerminalLogFileData data, bool local) => m_localLogs.Add(data);
    }
}
