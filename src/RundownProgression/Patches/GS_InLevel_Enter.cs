using BepInEx.Unity.IL2CPP.Utils;
using GameData;
using HarmonyLib;
using LevelGeneration;
using Localization;
using RundownProgression.ConfigFiles;
using RundownProgression.PluginInfo;
using ExtraSettings.PluginInfo;
using System.Collections.Generic;
using UnityEngine;
using GTFO.API;
using SNetwork;
using System.Linq;
using System;

namespace RundownProgression.Patches
{
    public static class GS_InLevel_Enter
    {
        [HarmonyPatch(typeof(GS_InLevel), nameof(GS_InLevel.Enter))]
        public static void Postfix()
        {
            
            CustomExpeditionData CurrentExpedition = null;
            ClearData CurrentClearData = null;

            var expedition = RundownManager.GetActiveExpeditionData();
            switch (expedition.tier)
            {
                case eRundownTier.TierA:
                    CurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierAExpeditions[expedition.expeditionIndex];
                    CurrentClearData = ClearTrackingFileSetup.ClearData.TierAClearData[expedition.expeditionIndex];
                    break;
                case eRundownTier.TierB:
                    CurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierBExpeditions[expedition.expeditionIndex];
                    CurrentClearData = ClearTrackingFileSetup.ClearData.TierBClearData[expedition.expeditionIndex];
                    break;
                case eRundownTier.TierC:
                    CurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierCExpeditions[expedition.expeditionIndex];
                    CurrentClearData = ClearTrackingFileSetup.ClearData.TierCClearData[expedition.expeditionIndex];
                    break;
                case eRundownTier.TierD:
                    CurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierDExpeditions[expedition.expeditionIndex];
                    CurrentClearData = ClearTrackingFileSetup.ClearData.TierDClearData[expedition.expeditionIndex];
                    break;
                case eRundownTier.TierE:
                    CurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierEExpeditions[expedition.expeditionIndex];
                    CurrentClearData = ClearTrackingFileSetup.ClearData.TierEClearData[expedition.expeditionIndex];
                    break;
            }


            if (CurrentExpedition.DoorsToEdit.Count > 0)
            {
                foreach (DoorData ScriptData in CurrentExpedition.DoorsToEdit)
                {
                    List<bool> CheckReq = new();

                    foreach (ExpeditionFinder tempData9 in ScriptData.Requirements)
                    {
                        CustomExpeditionData tempCurrentExpedition = null;
                        ClearData tempCurrentClearData = null;
                         
                            switch (tempData9.Tier)
                        {
                            case eRundownTier.TierA:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierAExpeditions[tempData9.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierAClearData[tempData9.ExpeditionIndex];
                                break;
                            case eRundownTier.TierB:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierBExpeditions[tempData9.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierBClearData[tempData9.ExpeditionIndex];
                                break;
                            case eRundownTier.TierC:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierCExpeditions[tempData9.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierCClearData[tempData9.ExpeditionIndex];
                                break;
                            case eRundownTier.TierD:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierDExpeditions[tempData9.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierDClearData[tempData9.ExpeditionIndex];
                                break;
                            case eRundownTier.TierE:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierEExpeditions[tempData9.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierEClearData[tempData9.ExpeditionIndex];
                                break;
                        }

                        #region Clear until Unlock Statement Code Verstion
                        if ((tempCurrentClearData.HighClears >= tempData9.HighClearsReq) && (tempCurrentClearData.SecondaryClears >= tempData9.SecondaryClearsReq) && (tempCurrentClearData.OverloadClears >= tempData9.OverClearsReq) && (tempCurrentClearData.PEClears >= tempData9.PEClearsReq))
                        {
                            CheckReq.Add(true);
                            PluginSetup.logSource.LogDebug("Requirement Met!");
                        }
                        else
                        {
                            CheckReq.Add(false);
                            PluginSetup.logSource.LogDebug("Requirement Not Met!");
                        }
                        #endregion
                    }

                    if (!CheckReq.Contains(false))
                    {
                        if (SNet.IsMaster)
                        {
                            LG_Zone TargetZone;

                            Builder.CurrentFloor.TryGetZoneByLocalIndex(ScriptData.ZoneDimension, ScriptData.ZoneLayer, ScriptData.ZoneIndex, out TargetZone);

                            if (ScriptData.RemoveInteraction)
                            {
                                LG_SecurityDoor SecDoor = TargetZone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>();
                                SecDoor.m_locks.DoorCanInteract -= (Il2CppSystem.Func<bool>)((Func<bool>)(() => SecDoor.InteractionAllowed));
                                SecDoor.m_locks.DoorCanInteract += (Il2CppSystem.Func<bool>)((Func<bool>)(() => false));

                                StructClassInfo.SecurityTokenStruct SyncData = new StructClassInfo.SecurityTokenStruct
                                {
                                    DoorDimensionIndex = (int)ScriptData.ZoneDimension,
                                    DoorLayer = (int)ScriptData.ZoneLayer,
                                    DoorZoneIndex = (int)ScriptData.ZoneIndex
                                };

                                NetworkAPI.InvokeEvent("Sync_Door_Change", SyncData);

                                PluginSetup.logSource.LogDebug("Removing Interaction on door");
                            }
                            else
                            {
                                TargetZone.m_sourceGate.SpawnedDoor.AttemptOpenCloseInteraction(ScriptData.OnlyUnlock);
                                PluginSetup.logSource.LogDebug("Unlocking zone door for ZONE_" + TargetZone.NavInfo.Number);
                            }

                            
                        }
                        
                    }
                }
            }

            if (CurrentExpedition.TerminalLogsToAdd.Count > 0)
            {
                foreach (TerminalLogData logInfo in CurrentExpedition.TerminalLogsToAdd)
                {
                    List<bool> CheckReq = new();
                    foreach (ExpeditionFinder tempData10 in logInfo.Requirement)
                    {
                        CustomExpeditionData tempCurrentExpedition = null;
                        ClearData tempCurrentClearData = null;

                        switch (tempData10.Tier)
                        {
                            case eRundownTier.TierA:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierAExpeditions[tempData10.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierAClearData[tempData10.ExpeditionIndex];
                                break;
                            case eRundownTier.TierB:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierBExpeditions[tempData10.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierBClearData[tempData10.ExpeditionIndex];
                                break;
                            case eRundownTier.TierC:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierCExpeditions[tempData10.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierCClearData[tempData10.ExpeditionIndex];
                                break;
                            case eRundownTier.TierD:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierDExpeditions[tempData10.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierDClearData[tempData10.ExpeditionIndex];
                                break;
                            case eRundownTier.TierE:
                                tempCurrentExpedition = RundownProgressionSetup.ProgInfo[0].TierEExpeditions[tempData10.ExpeditionIndex];
                                tempCurrentClearData = ClearTrackingFileSetup.ClearData.TierEClearData[tempData10.ExpeditionIndex];
                                break;
                        }

                        if ((tempCurrentClearData.HighClears >= tempData10.HighClearsReq) && (tempCurrentClearData.SecondaryClears >= tempData10.SecondaryClearsReq) && (tempCurrentClearData.OverloadClears >= tempData10.OverClearsReq) && (tempCurrentClearData.PEClears >= tempData10.PEClearsReq))
                        {
                            CheckReq.Add(true);
                            PluginSetup.logSource.LogDebug("Requirement Met!");
                        }
                        else
                        {
                            CheckReq.Add(false);
                            PluginSetup.logSource.LogDebug("Requirement Not Met!");
                        }
                    }

                    if (!CheckReq.Contains(false))
                    {
                        LG_Zone TargetZone;

                        Builder.CurrentFloor.TryGetZoneByLocalIndex(logInfo.TerminalDimension, logInfo.TerminalLayer, logInfo.TerminalZone, out TargetZone);

                        LocalizedText TextFileData = new LocalizedText();
                        TextFileData.UntranslatedText = logInfo.LogData.FileContent;


                        GameData.TerminalLogFileData NewLog = new GameData.TerminalLogFileData()
                        {
                            FileName = logInfo.LogData.FileName,
                            FileContent = TextFileData,
                            AttachedAudioByteSize = logInfo.LogData.AttachedAudioByteSize,
                            AttachedAudioFile = logInfo.LogData.AttachedAudioFile,
                            PlayerDialogToTriggerAfterAudio = logInfo.LogData.PlayerDialogToTriggerAfterAudio,
                            FileContentOriginalLanguage = Language.English
                            
                        };

                        TargetZone.TerminalsSpawnedInZone[logInfo.TerminalIndex].AddLocalLog(NewLog, true);

                        PluginSetup.logSource.LogDebug("Adding log with name " + logInfo.LogData.FileName + " to " + TargetZone.TerminalsSpawnedInZone[logInfo.TerminalIndex].PublicName);
                    }
                }
            }
        }
    }
}
