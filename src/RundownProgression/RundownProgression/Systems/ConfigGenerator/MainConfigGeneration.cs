/*
 * Holds the top-level rundown progression config. It names the rundown, gives required clear
 * counts per tier as ClearData, says whether tier markers are hidden, and keeps one list of
 * CustomExpeditionData per tier. ExpeditionLockData is the lock part of each CustomExpeditionData,
 * combining lock switches, expedition requirements and decryption-text settings.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using CellMenu;
using GameData;
using ExtraSettings.PluginInfo;

namespace RundownProgression.ConfigFiles;

public class ExpeditionLockData
{
    #region Custom Locking Gen
    public bool CustomLock { get; set; }
    /// <summary>
    /// Requirements use ExpeditionFinder, the same type that door and terminal-log entries use.
    /// </summary>
    public List<ExpeditionFinder> ExpeditionRequirements = new List<ExpeditionFinder>();
    public bool AlwaysUnlocked { get; set; }
    public bool UnlockFromOtherExpeditions { get; set; }
    public string TextForLock { get; set; }
    public bool HideExpedition { get; set; }
    #endregion

    #region Visual Gens
    public bool ChangeDecryptionText { get; set; }
    public bool DisableDecryptionTextOnUnlock { get; set; }
    public eExpeditionAccessibility AccessibilityToDisableTextOn { get; set; }
    public eExpeditionIconStatus IconStatusToDisableTextOn { get; set; }
    public string ExpeditionText { get; set; }
    #endregion
}

public class MainConfig
{
    /// <summary>
    /// Each tier requirement reuses ClearData, so its four fields hold required counts per clear
    /// type rather than progress.
    /// </summary>
    public ClearData ReqForATier { get; set; }
    public ClearData ReqForBTier { get; set; }
    public ClearData ReqForCTier { get; set; }
    public ClearData ReqForDTier { get; set; }
    public ClearData ReqForETier { get; set; }
    public bool HideTierMarkers { get; set; }
    public string RundownName { get; set; }
    
    public List<CustomExpeditionData> TierAExpeditions = new List<CustomExpeditionData>();
    public List<CustomExpeditionData> TierBExpeditions = new List<CustomExpeditionData>();
    public List<CustomExpeditionData> TierCExpeditions = new List<CustomExpeditionData>();
    public List<CustomExpeditionData> TierDExpeditions = new List<CustomExpeditionData>();
    public List<CustomExpeditionData> TierEExpeditions = new List<CustomExpeditionData>();
}
