/*
 * A Harmony postfix on entering the in-level state that applies unlockable content for the active
 * expedition, gated by stored clear counts. It first looks up the expedition's custom data. For
 * every door edit and every extra terminal log, it checks a list of requirements, each naming
 * another expedition by tier and index with minimum clear counts. Only when none fails is the item
 * applied. Door edits run only on the master, and a removed interaction is broadcast as a
 * "Sync_Door_Change" packet carrying the three zone indices that SyncingManager.SyncDoorLock
 * reads. Logs are added on every machine that runs this postfix.
 */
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
            // Uses the same tier-to-list mapping as the success page. A tier outside A to E leaves
            // CurrentExpedition null, and the Count read below would throw.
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


            // Door edits come from the expedition's configuration; each one names a zone by
            // dimension, layer and local index, plus its requirements.
            if (CurrentExpedition.DoorsToEdit.Count > 0)
            {
                foreach (DoorData doorToEdit in CurrentExpedition.DoorsToEdit)
                {
                    // Holds one entry per requirement. The door is edited only if no entry is
                    // false, so a door with an empty Requirements list is always edited.
                    List<bool> CheckReq = new();

                    foreach (ExpeditionFinder requirement in doorToEdit.Requirements)
                    {
                        CustomExpeditionData requiredExpedition = null;
                        ClearData requiredClearData = null;
                         
                            // The requirement's own tier and index pick which expedition's counts
                            // to check; an index beyond the clear list throws.
                            switch (requirement.Tier)
                        {
                            case eRundownTier.TierA:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierAExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierAClearData[requirement.ExpeditionIndex];
                                break;
                            case eRundownTier.TierB:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierBExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierBClearData[requirement.ExpeditionIndex];
                                break;
                            case eRundownTier.TierC:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierCExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierCClearData[requirement.ExpeditionIndex];
                                break;
                            case eRundownTier.TierD:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierDExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierDClearData[requirement.ExpeditionIndex];
                                break;
                            case eRundownTier.TierE:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierEExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierEClearData[requirement.ExpeditionIndex];
                                break;
                        }

                        #region Clear until Unlock Statement Code Verstion
                        // All four thresholds must hold at once. For example, HighClearsReq 1 with
                        // the other thresholds at 0, against stored counts of 2, 0, 0, 0, passes;
                        // with stored HighClears 0 it fails.
                        if ((requiredClearData.HighClears >= requirement.HighClearsReq) && (requiredClearData.SecondaryClears >= requirement.SecondaryClearsReq) && (requiredClearData.OverloadClears >= requirement.OverClearsReq) && (requiredClearData.PEClears >= requirement.PEClearsReq))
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

                    // Acts as a logical AND across all of this door's requirements.
                    if (!CheckReq.Contains(false))
                    {
                        // Only the master changes doors. For a removed interaction, other clients
                        // learn of it only through the event sent below; the unlock branch sends
                        // nothing from here.
                        if (SNet.IsMaster)
                        {
                            LG_Zone TargetZone;

                            // The bool result is ignored. If no zone matches, TargetZone is null
                            // and the door access below throws.
                            Builder.CurrentFloor.TryGetZoneByLocalIndex(doorToEdit.ZoneDimension, doorToEdit.ZoneLayer, doorToEdit.ZoneIndex, out TargetZone);

                            if (doorToEdit.RemoveInteraction)
                            {
                                // TryCast yields null when the spawned door is not a security
                                // door.
                                LG_SecurityDoor SecDoor = TargetZone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>();
                                // First the handler is unsubscribed, then one that returns false
                                // is subscribed. SyncDoorLock repeats this exact pair, so the
                                // master and clients apply the same change to DoorCanInteract.
                                SecDoor.m_locks.DoorCanInteract -= (Il2CppSystem.Func<bool>)((Func<bool>)(() => SecDoor.InteractionAllowed));
                                SecDoor.m_locks.DoorCanInteract += (Il2CppSystem.Func<bool>)((Func<bool>)(() => false));

                                // The enum coordinates are cast to int for the packet;
                                // SyncDoorLock casts them back to the same enum types.
                                StructClassInfo.SecurityTokenStruct SyncData = new StructClassInfo.SecurityTokenStruct
                                {
                                    DoorDimensionIndex = (int)doorToEdit.ZoneDimension,
                                    DoorLayer = (int)doorToEdit.ZoneLayer,
                                    DoorZoneIndex = (int)doorToEdit.ZoneIndex
                                };

                                // The master has already changed its own door above; this event
                                // carries the change to the other clients.
                                NetworkAPI.InvokeEvent("Sync_Door_Change", SyncData);

                                PluginSetup.logSource.LogDebug("Removing Interaction on door");
                            }
                            else
                            {
                                // OnlyUnlock is passed straight through as the argument of the
                                // game's open/close call.
                                TargetZone.m_sourceGate.SpawnedDoor.AttemptOpenCloseInteraction(doorToEdit.OnlyUnlock);
                                PluginSetup.logSource.LogDebug("Unlocking zone door for ZONE_" + TargetZone.NavInfo.Number);
                            }

                            
                        }
                        
                    }
                }
            }

            // Extra logs use the same requirement check as doors, but through logInfo.Requirement.
            if (CurrentExpedition.TerminalLogsToAdd.Count > 0)
            {
                foreach (TerminalLogData logInfo in CurrentExpedition.TerminalLogsToAdd)
                {
                    // As with doors, an empty requirement list leaves nothing false, so the log is
                    // always added.
                    List<bool> CheckReq = new();
                    foreach (ExpeditionFinder requirement in logInfo.Requirement)
                    {
                        CustomExpeditionData requiredExpedition = null;
                        ClearData requiredClearData = null;

                        switch (requirement.Tier)
                        {
                            case eRundownTier.TierA:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierAExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierAClearData[requirement.ExpeditionIndex];
                                break;
                            case eRundownTier.TierB:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierBExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierBClearData[requirement.ExpeditionIndex];
                                break;
                            case eRundownTier.TierC:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierCExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierCClearData[requirement.ExpeditionIndex];
                                break;
                            case eRundownTier.TierD:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierDExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierDClearData[requirement.ExpeditionIndex];
                                break;
                            case eRundownTier.TierE:
                                requiredExpedition = RundownProgressionSetup.ProgInfo[0].TierEExpeditions[requirement.ExpeditionIndex];
                                requiredClearData = ClearTrackingFileSetup.ClearData.TierEClearData[requirement.ExpeditionIndex];
                                break;
                        }

                        if ((requiredClearData.HighClears >= requirement.HighClearsReq) && (requiredClearData.SecondaryClears >= requirement.SecondaryClearsReq) && (requiredClearData.OverloadClears >= requirement.OverClearsReq) && (requiredClearData.PEClears >= requirement.PEClearsReq))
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

                    // There is no master check, so each machine running this postfix adds the log
                    // to its own terminal.
                    if (!CheckReq.Contains(false))
                    {
                        LG_Zone TargetZone;

                        Builder.CurrentFloor.TryGetZoneByLocalIndex(logInfo.TerminalDimension, logInfo.TerminalLayer, logInfo.TerminalZone, out TargetZone);

                        // The configured content is wrapped as untranslated text, and the original
                        // language is set to English.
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

                        // TerminalIndex is a position in the zone's spawned-terminal list, so it
                        // must be below that list's count or this throws.
                        TargetZone.TerminalsSpawnedInZone[logInfo.TerminalIndex].AddLocalLog(NewLog, true);

                        PluginSetup.logSource.LogDebug("Adding log with name " + logInfo.LogData.FileName + " to " + TargetZone.TerminalsSpawnedInZone[logInfo.TerminalIndex].PublicName);
                    }
                }
            }
        }
    }
}
