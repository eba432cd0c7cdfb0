/*
 * Postfix runs as a Harmony postfix after the game's rundown page updates its expedition icon
 * progression, and then rewrites that progression using this plugin's own data. It gives each icon
 * a CM_IconScript once, bound to the first ProgInfo entry's expedition data for the icon's tier
 * and index, that tier's clear requirement, and the icon's tracked clear counts. It then fills the
 * sector summary and the five tier markers from the tracked rundown-wide totals, and passes each
 * icon to EditIcon. EditIcon applies either a custom lock built from other expeditions' clears or,
 * through CalculateExpedition, a tier lock checked against the static AllTotalClearData. Postfix
 * must therefore attach the scripts and set AllTotalClearData before any icon is edited.
 */
using System.Collections.Generic;
using System.Linq;
using CellMenu;
using GameData;
using ExtraSettings.PluginInfo;
using HarmonyLib;
using RundownProgression.ConfigFiles;
using RundownProgression.GameScripts;
using TMPro;
using UnityEngine;

namespace RundownProgression.Patches;

public static class PageRundown_UpdateExpProg
{
    /// <summary>
    /// These hold the page's per-tier icon lists and are replaced with the page's own lists on
    /// every Postfix call.
    /// </summary>
    private static Il2CppSystem.Collections.Generic.List<CM_ExpeditionIcon_New> TierA = new();
    private static Il2CppSystem.Collections.Generic.List<CM_ExpeditionIcon_New> TierB = new();
    private static Il2CppSystem.Collections.Generic.List<CM_ExpeditionIcon_New> TierC = new();
    private static Il2CppSystem.Collections.Generic.List<CM_ExpeditionIcon_New> TierD = new();
    private static Il2CppSystem.Collections.Generic.List<CM_ExpeditionIcon_New> TierE = new();
    /// <summary>
    /// Tracked clear totals for the whole rundown. Postfix sets this before it edits any icon,
    /// because CalculateExpedition compares it against tier requirements.
    /// </summary>
    public static ClearData AllTotalClearData;

    /// <summary>
    /// The last page instance and rundown block seen. PageRundown is set on every call, but
    /// RundownData is set only when the sector summary marker exists.
    /// </summary>
    public static CM_PageRundown_New PageRundown;
    public static GameData.RundownDataBlock RundownData;
    
    
    /// <summary>
    /// The postfix runs after every call of the patched method, and Harmony passes the page as
    /// __instance.
    /// </summary>
    [HarmonyPatch(typeof(CM_PageRundown_New), nameof(CM_PageRundown_New.UpdateExpeditionIconProgression))]
    public static void Postfix(CM_PageRundown_New __instance)
    {
        PageRundown = __instance;
        TierA = __instance.m_expIconsTier1;
        TierB = __instance.m_expIconsTier2;
        TierC = __instance.m_expIconsTier3;
        TierD = __instance.m_expIconsTier4;
        TierE = __instance.m_expIconsTier5;

        // Everything below runs only when the page has a sector summary marker. Without it, the
        // method only refreshes the fields above.
        if (__instance.m_tierMarkerSectorSummary != null)
        {
            // Resolves the rundown block from the name in the first progression entry, looking up
            // its ID first and then the block with that ID.
            var rundownId = GameDataBlockBase<RundownDataBlock>.GetBlockID(RundownProgressionSetup.ProgInfo[0].RundownName);
            var rundown = GameDataBlockBase<RundownDataBlock>.GetBlock(rundownId);
            RundownData = rundown;
            
            #region Clear Decleration
            AllTotalClearData = ClearTrackingFileSetup.ClearData.AllClearsInRundown;
            // The component check means Setup runs only once per icon GameObject. Later calls
            // reuse the script and whatever data it was bound to at that time.
            foreach (var icon in __instance.m_expIconsAll)
            {
                if (!icon.gameObject.GetComponent<CM_IconScript>())
                {
                    // The tier selects which lists to use, and ExpIndex indexes into all three.
                    // For example, a tier B icon with ExpIndex 2 is bound to TierBExpeditions[2],
                    // ReqForBTier and TierBClearData[2]. An icon whose tier is not one of the five
                    // listed cases gets no script here.
                    switch (icon.Tier)
                    {
                        case eRundownTier.TierA:
                            icon.gameObject.AddComponent<CM_IconScript>().Setup(RundownProgressionSetup.ProgInfo[0].TierAExpeditions[icon.ExpIndex], RundownProgressionSetup.ProgInfo[0].ReqForATier, icon, rundown, ClearTrackingFileSetup.ClearData.TierAClearData[icon.ExpIndex]);
                            break;
                        case eRundownTier.TierB:
                            icon.gameObject.AddComponent<CM_IconScript>().Setup(RundownProgressionSetup.ProgInfo[0].TierBExpeditions[icon.ExpIndex], RundownProgressionSetup.ProgInfo[0].ReqForBTier, icon, rundown, ClearTrackingFileSetup.ClearData.TierBClearData[icon.ExpIndex]);
                            break;
                        case eRundownTier.TierC:
                            icon.gameObject.AddComponent<CM_IconScript>().Setup(RundownProgressionSetup.ProgInfo[0].TierCExpeditions[icon.ExpIndex], RundownProgressionSetup.ProgInfo[0].ReqForCTier, icon, rundown, ClearTrackingFileSetup.ClearData.TierCClearData[icon.ExpIndex]);
                            break;
                        case eRundownTier.TierD:
                            icon.gameObject.AddComponent<CM_IconScript>().Setup(RundownProgressionSetup.ProgInfo[0].TierDExpeditions[icon.ExpIndex], RundownProgressionSetup.ProgInfo[0].ReqForDTier, icon, rundown, ClearTrackingFileSetup.ClearData.TierDClearData[icon.ExpIndex]);
                            break;
                        case eRundownTier.TierE:
                            icon.gameObject.AddComponent<CM_IconScript>().Setup(RundownProgressionSetup.ProgInfo[0].TierEExpeditions[icon.ExpIndex], RundownProgressionSetup.ProgInfo[0].ReqForETier, icon, rundown, ClearTrackingFileSetup.ClearData.TierEClearData[icon.ExpIndex]);
                            break;
                    }
                }
                PluginSetup.logSource.LogDebug($"{icon.ExpIndex}");
            }

            // The game's aggregated totals supply only the denominators of the summary counters.
            // The numerators come from the tracked clear data.
            RundownManager.RundownProgData totalprogdata = default;
            RundownManager.TryGetAggregatedProgressionDataForCurrentRundown(ref totalprogdata);
            
            // This is TextMeshPro rich text: the cleared count at full size, then the total at
            // half size. For example, 3 high clears out of 10 produce "3<size=50%>/10</size>".
            // Colors are RGBA hex strings.
            __instance.m_tierMarkerSectorSummary.SetSectorIconTextForMain($"{AllTotalClearData.HighClears}<size=50%>/{totalprogdata.totalMain}</size>", "#FFFFFFCC");
            __instance.m_tierMarkerSectorSummary.SetSectorIconTextForSecondary($"{AllTotalClearData.SecondaryClears}<size=50%>/{totalprogdata.totalSecondary}</size>", "#CCCCCCCC");
            __instance.m_tierMarkerSectorSummary.SetSectorIconTextForThird($"{AllTotalClearData.OverloadClears}<size=50%>/{totalprogdata.totalThird}</size>", "#CCCCCCCC");
            __instance.m_tierMarkerSectorSummary.SetSectorIconTextForAllCleared($"{AllTotalClearData.PEClears}<size=50%>/{totalprogdata.totalAllClear}</size>", "#CCCCCCCC");
            
            // Current progress is built from the tracked clears rather than the game's own counts,
            // so the tier markers reflect this plugin's clear data.
            var currentrundownprog = new RundownManager.RundownProgData()
            {
                clearedMain = AllTotalClearData.HighClears,
                clearedSecondary = AllTotalClearData.SecondaryClears,
                clearedThird = AllTotalClearData.OverloadClears,
                clearedAllClear = AllTotalClearData.PEClears
            };
            
            // Every marker receives the same current progress, each paired with its own tier's
            // requirement, so each marker shows how far the tracked totals are from that tier.
            __instance.m_tierMarker1.SetProgression(currentrundownprog,new RundownTierProgressionData()
            {
                MainSectors = RundownProgressionSetup.ProgInfo[0].ReqForATier.HighClears,
                SecondarySectors = RundownProgressionSetup.ProgInfo[0].ReqForATier.SecondaryClears,
                ThirdSectors = RundownProgressionSetup.ProgInfo[0].ReqForATier.OverloadClears,
                AllClearedSectors = RundownProgressionSetup.ProgInfo[0].ReqForATier.PEClears
            });
            __instance.m_tierMarker2.SetProgression(currentrundownprog, new RundownTierProgressionData()
            {
                MainSectors = RundownProgressionSetup.ProgInfo[0].ReqForBTier.HighClears,
                SecondarySectors = RundownProgressionSetup.ProgInfo[0].ReqForBTier.SecondaryClears,
                ThirdSectors = RundownProgressionSetup.ProgInfo[0].ReqForBTier.OverloadClears,
                AllClearedSectors = RundownProgressionSetup.ProgInfo[0].ReqForBTier.PEClears
            });
            __instance.m_tierMarker3.SetProgression(currentrundownprog, new RundownTierProgressionData()
            {
                MainSectors = RundownProgressionSetup.ProgInfo[0].ReqForCTier.HighClears,
                SecondarySectors = RundownProgressionSetup.ProgInfo[0].ReqForCTier.SecondaryClears,
                ThirdSectors = RundownProgressionSetup.ProgInfo[0].ReqForCTier.OverloadClears,
                AllClearedSectors = RundownProgressionSetup.ProgInfo[0].ReqForCTier.PEClears
            });
            __instance.m_tierMarker4.SetProgression(currentrundownprog, new RundownTierProgressionData()
            {
                MainSectors = RundownProgressionSetup.ProgInfo[0].ReqForDTier.HighClears,
                SecondarySectors = RundownProgressionSetup.ProgInfo[0].ReqForDTier.SecondaryClears,
                ThirdSectors = RundownProgressionSetup.ProgInfo[0].ReqForDTier.OverloadClears,
                AllClearedSectors = RundownProgressionSetup.ProgInfo[0].ReqForDTier.PEClears
            });
            __instance.m_tierMarker5.SetProgression(currentrundownprog, new RundownTierProgressionData()
            {
                MainSectors = RundownProgressionSetup.ProgInfo[0].ReqForETier.HighClears,
                SecondarySectors = RundownProgressionSetup.ProgInfo[0].ReqForETier.SecondaryClears,
                ThirdSectors = RundownProgressionSetup.ProgInfo[0].ReqForETier.OverloadClears,
                AllClearedSectors = RundownProgressionSetup.ProgInfo[0].ReqForETier.PEClears
            });
            #endregion
            
            PluginSetup.logSource.LogDebug($"{rundown.name}");
            // This second pass runs only after every icon has its script and AllTotalClearData is
            // set, because EditIcon reads both.
            foreach (var icon in __instance.m_expIconsAll)
            {
                EditIcon(icon, rundown);
            }
        }
    }
    
    
    /// <summary>
    /// Decides one icon's lock state, status counts, accessibility and decryption text from the
    /// data bound to its CM_IconScript. Custom locks depend on named expeditions' clears, while the
    /// tier lock depends on rundown totals.
    /// </summary>
    public static void EditIcon(CM_ExpeditionIcon_New IconToEdit, RundownDataBlock RundownData)
    {
        var script = IconToEdit.gameObject.GetComponent<CM_IconScript>();
        var data = script.m_ConnectedData;
        var tierdata = script.m_TierData;
        var text = data.LockData.ExpeditionText;
        List<bool> ShouldUnlock = new List<bool>();
        var currenticonclearingdata = script.m_ClearData;
        // A layer the expedition's block lacks shows as "-". For example, a block without a third
        // layer always displays "-" for overload clears, whatever the stored count.
        string mainclears = currenticonclearingdata.HighClears.ToString();
        string secondaryclears = "-";
        string overclears = "-";
        string peclears = "-";
        if (RundownManager.HasSecondaryLayer(IconToEdit.DataBlock))
            secondaryclears = currenticonclearingdata.SecondaryClears.ToString();
        if (RundownManager.HasThirdLayer(IconToEdit.DataBlock))
            overclears = currenticonclearingdata.OverloadClears.ToString();
        if (RundownManager.HasAllCompletetionPossibility(IconToEdit.DataBlock))
            peclears = currenticonclearingdata.PEClears.ToString();
        
        #region Custom Lock
        // With CustomLock set, the icon's state comes only from its requirement list, and
        // CalculateExpedition is skipped. If that list is empty, only the hide flag is applied
        // here.
        if (data.LockData.CustomLock)
        {
            if (data.LockData.HideExpedition)
                script.m_HideExpedition = true;
            if (data.LockData.ExpeditionRequirements.Count > 0)
            {
                // Each requirement is checked on its own. The effects of met requirements are
                // applied in list order, so a later one can overwrite the status, text or
                // visibility set by an earlier one.
                foreach (var item in data.LockData.ExpeditionRequirements)
                {
                    #region Finding relevant data
                    CustomExpeditionData requiredExpedition = null;
                    ClearData requiredClearData = null;
                    // Finds the referenced expedition and its tracked clears, using the same
                    // tier-and-index lookup Postfix uses for icons.
                    switch (item.Tier)
                    {
                        case eRundownTier.TierA:
                            requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierAExpeditions[item.ExpeditionIndex];
                            requiredClearData = ClearTrackingFileSetup.ClearData.TierAClearData[item.ExpeditionIndex];
                            break;
                        case eRundownTier.TierB:
                            requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierBExpeditions[item.ExpeditionIndex];
                            requiredClearData = ClearTrackingFileSetup.ClearData.TierBClearData[item.ExpeditionIndex];
                            break;
                        case eRundownTier.TierC:
                            requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierCExpeditions[item.ExpeditionIndex];
                            requiredClearData = ClearTrackingFileSetup.ClearData.TierCClearData[item.ExpeditionIndex];
                            break;
                        case eRundownTier.TierD:
                            requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierDExpeditions[item.ExpeditionIndex];
                            requiredClearData = ClearTrackingFileSetup.ClearData.TierDClearData[item.ExpeditionIndex];
                            break;
                        case eRundownTier.TierE:
                            requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierEExpeditions[item.ExpeditionIndex];
                            requiredClearData = ClearTrackingFileSetup.ClearData.TierEClearData[item.ExpeditionIndex];
                            break;
                    }
                    #endregion

                    // All four counts must reach their minimums. For example, HighClearsReq 1 and
                    // SecondaryClearsReq 0 are met by 2 high clears and 0 secondary clears. If
                    // either count falls short, the requirement fails.
                    if (requiredClearData.HighClears >= item.HighClearsReq && requiredClearData.SecondaryClears >= item.SecondaryClearsReq &&
                        requiredClearData.OverloadClears >= item.OverClearsReq && requiredClearData.PEClears >= item.PEClearsReq)
                    {
                        if (item.ChangeExpeditionAccessebility)
                        {
                            IconToEdit.SetStatus(item.NewExpeditionStatus,mainclears,secondaryclears,overclears,peclears,1);
                            IconToEdit.Accessibility = item.NewExpeditionAccessibility;
                        }

                        if (item.ChangeText)
                            text = item.NewTextString;

                        if (item.MakeExpeditionVisible)
                            script.m_HideExpedition = false;
                        if (item.MakeExpeditionInvisible)
                            script.m_HideExpedition = true;
                        if (item.UnlockExpeditionFromDecryptedText)
                        {
                            // The short name is either the prefix alone or the prefix plus the
                            // 1-based index. For example, prefix "A" with ExpIndex 0 gives "A1".
                            if (script.TierData.Descriptive.SkipExpNumberInName)
                                IconToEdit.SetShortName(script.TierData.Descriptive.Prefix);
                            else
                                IconToEdit.SetShortName($"{script.TierData.Descriptive.Prefix}{IconToEdit.ExpIndex + 1}");
                            // Extra expeditions get an orange, smaller "://EXT" suffix appended to
                            // the public name.
                            IconToEdit.SetPublicName($"{script.TierData.Descriptive.PublicName}{(script.TierData.Descriptive.IsExtraExpedition ? "<color=orange><size=80%>://EXT</size></color>" : "")}");
                            IconToEdit.SetFullName($"{IconToEdit.ShortName} : {script.TierData.Descriptive.PublicName}");
                        }
                        
                        // Each requirement records one result, which decides the overall unlock
                        // once every entry has been checked.
                        ShouldUnlock.Add(true);
                        PluginSetup.logSource.LogDebug("Requirement Met!");
                    }
                    else
                    {
                        ShouldUnlock.Add(false);
                        PluginSetup.logSource.LogDebug("Requirement Not Met!");
                    }
                }
                
                // This overall decision applies only when UnlockFromOtherExpeditions is set. A
                // single unmet requirement locks the icon and swaps in the lock text, while all
                // met requirements reveal and allow it. Without the flag, only the per-requirement
                // effects above remain in force.
                if (ShouldUnlock.Contains(false) && data.LockData.UnlockFromOtherExpeditions)
                {
                    text = data.LockData.TextForLock;
                    // The locked state shows "-" for every layer and casts 0 to the status enum.
                    // Any status set by an earlier met requirement is overwritten.
                    IconToEdit.SetStatus((eExpeditionIconStatus)0,"-","-","-","-",1);
                    IconToEdit.Accessibility = eExpeditionAccessibility.AlwaysBlock;
                }
                else
                {
                    if (data.LockData.UnlockFromOtherExpeditions)
                    {
                        script.m_HideExpedition = false;
                        IconToEdit.SetStatus((eExpeditionIconStatus)4,mainclears,secondaryclears,overclears,peclears,1);
                        IconToEdit.Accessibility = eExpeditionAccessibility.AlwaysAllow;
                    }
                }

            }
        }
        #endregion

        #region Auto Lock
        else
        {
            // Without a custom lock, access depends on the rundown totals reaching this icon's
            // tier requirement, as computed by CalculateExpedition.
            CalculateExpedition(tierdata, data, IconToEdit, script.m_ClearData);
        }
        #endregion

        #region Change Text Edits
        // The decryption text is hidden once the icon reaches the configured status and
        // accessibility pair. Otherwise it shows the current text: the configured text, or text
        // replaced by a met requirement or by the lock text.
        if (data.LockData.ChangeDecryptionText)
        {
            if (data.LockData.DisableDecryptionTextOnUnlock &&
                IconToEdit.Status == data.LockData.IconStatusToDisableTextOn &&
                IconToEdit.Accessibility == data.LockData.AccessibilityToDisableTextOn)
            {
                IconToEdit.m_decryptErrorText.gameObject.SetActive(false);
            }
            else
            {
                IconToEdit.m_decryptErrorText.SetText(text, true);
                IconToEdit.m_decryptErrorText.gameObject.SetActive(true);
            }
        }
        else
            IconToEdit.m_decryptErrorText.gameObject.SetActive(false);
        
        // This runs for every icon: the status text moves to where the artifact heat text sits,
        // and the heat text is hidden.
        IconToEdit.m_statusText.gameObject.transform.position = IconToEdit.m_artifactHeatText.gameObject.transform.position;
        IconToEdit.m_artifactHeatText.gameObject.SetActive(false);
        #endregion
    }

    /// <summary>
    /// Unlocks the icon when every rundown-wide total reaches the tier requirement, or when
    /// AlwaysUnlocked is set. For example, totals of 5 high and 0 in the other layers against a
    /// requirement of 3 high and 0 in the others unlock it, while 2 high does not. Unlocked icons
    /// show their own per-expedition counts; locked icons show "-".
    /// </summary>
    public static void CalculateExpedition(ClearData TierProgression, CustomExpeditionData CustomexpeditionData, CM_ExpeditionIcon_New IconToEdit, ClearData ExpeditionClearData)
    {
        // AllTotalClearData must already be assigned by Postfix. This check compares rundown
        // totals, not the expedition's own clears.
        if ((AllTotalClearData.HighClears >= TierProgression.HighClears && AllTotalClearData.SecondaryClears >= TierProgression.SecondaryClears && AllTotalClearData.OverloadClears >= TierProgression.OverloadClears && AllTotalClearData.PEClears >= TierProgression.PEClears) || CustomexpeditionData.LockData.AlwaysUnlocked)
        {
            string mainclears = ExpeditionClearData.HighClears.ToString();
            string secondaryclears = "-";
            string overclears = "-";
            string peclears = "-";
            if (RundownManager.HasSecondaryLayer(IconToEdit.DataBlock))
                secondaryclears = ExpeditionClearData.SecondaryClears.ToString();
            if (RundownManager.HasThirdLayer(IconToEdit.DataBlock))
                overclears = ExpeditionClearData.OverloadClears.ToString();
            if (RundownManager.HasAllCompletetionPossibility(IconToEdit.DataBlock))
                peclears = ExpeditionClearData.PEClears.ToString();
            // Uses the same status value 4 and counts as the custom unlock path, so both paths
            // render an unlocked icon alike.
            IconToEdit.SetStatus((eExpeditionIconStatus)4,mainclears,secondaryclears,overclears,peclears,1);
            IconToEdit.Accessibility = eExpeditionAccessibility.AlwaysAllow;
        }
        else
        {
            IconToEdit.SetStatus((eExpeditionIconStatus)0,"-","-","-","-",1);
            IconToEdit.Accessibility = eExpeditionAccessibility.AlwaysBlock;
        }
    }
}
