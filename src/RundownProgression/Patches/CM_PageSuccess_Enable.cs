/*
 * A Harmony postfix on the expedition success page that counts which objectives were finished in
 * the active expedition and then persists the counts. For each finished objective it increments
 * the expedition's own counter. The first time that counter leaves zero, it also increments the
 * matching rundown-wide total in AllClearsInRundown. The whole in-memory ClearData is then
 * serialized back over the clears file. It relies on ClearTrackingFileSetup.Load having filled
 * ClearData, and on the per-tier clear lists being indexed by the game's expedition index.
 */
using CellMenu;
using HarmonyLib;
using LevelGeneration;
using RundownProgression.ConfigFiles;
using System.Text.Json;
using System.IO;
using ExtraSettings.PluginInfo;

namespace RundownProgression.Patches
{

    public static class CM_PageSuccess_Enable
    {
        [HarmonyPatch(typeof(CM_PageExpeditionSuccess), nameof(CM_PageExpeditionSuccess.OnEnable))]
        public static void Postfix(CM_PageExpeditionSuccess __instance)
        {
            // The page can be enabled outside an expedition, and then there is no objective state
            // to record.
            if (GameStateManager.IsInExpedition)
            {
                var isHighDone = WardenObjectiveManager.CurrentState.main_status == eWardenObjectiveStatus.WardenObjectiveFinished;
                var isSecDone = WardenObjectiveManager.CurrentState.second_status == eWardenObjectiveStatus.WardenObjectiveFinished;
                var isOverDone = WardenObjectiveManager.CurrentState.third_status == eWardenObjectiveStatus.WardenObjectiveFinished;

                // A full-clear counts only when all three objectives finished; for example, main
                // and secondary done with overload unfinished gives false. With bool operands, &
                // gives the same result as &&.
                var isPEDone = isHighDone & isSecDone & isOverDone;

                CustomExpeditionData CurrentExpedition = null;
                ClearData CurrentClearData = null;

                var expedition = RundownManager.GetActiveExpeditionData();
                // Tiers A to E select the matching clear list. Any other tier leaves
                // CurrentClearData null, and the reads below then throw.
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

                // These flags are captured before any increment. This makes AllClearsInRundown
                // count distinct expeditions rather than runs: a first main clear takes HighClears
                // from 0 to 1 and the total from, say, 3 to 4, while a second run only takes
                // HighClears from 1 to 2.
                var IsFirstHighClear = (CurrentClearData.HighClears == 0);
                var IsFirstSecClear = (CurrentClearData.SecondaryClears == 0);
                var IsFirstOverClear = (CurrentClearData.OverloadClears == 0);
                var IsFirstPEClear = (CurrentClearData.PEClears == 0);

                if (isHighDone)
                {
                    if (IsFirstHighClear)
                    {
                        ClearTrackingFileSetup.ClearData.AllClearsInRundown.HighClears++;
                    }
                    // The per-expedition counter grows on every completion; the unlock
                    // requirements are compared against it.
                    CurrentClearData.HighClears++;
                }
                if (isSecDone)
                {
                    if (IsFirstSecClear)
                    {
                        ClearTrackingFileSetup.ClearData.AllClearsInRundown.SecondaryClears++;
                    }
                    CurrentClearData.SecondaryClears++;
                }
                if (isOverDone)
                {
                    if (IsFirstOverClear)
                    {
                        ClearTrackingFileSetup.ClearData.AllClearsInRundown.OverloadClears++;
                    }
                    CurrentClearData.OverloadClears++;
                }
                // Evaluated separately from the three objectives above, so a full clear also
                // increments the three individual counters in the same pass.
                if (isPEDone)
                {
                    if (IsFirstPEClear)
                    {
                        ClearTrackingFileSetup.ClearData.AllClearsInRundown.PEClears++;
                    }
                    CurrentClearData.PEClears++;
                }

                //Save Changes to file
                var jsonString = JsonSerializer.Serialize(ClearTrackingFileSetup.ClearData, new JsonSerializerOptions
                {
                    IncludeFields = true,
                    WriteIndented = true,
                    AllowTrailingCommas = true,
                    ReadCommentHandling = JsonCommentHandling.Skip
                });

                // The file is overwritten with the full object on every success, using the same
                // options Load uses when creating it, so Load can read it back. The in-memory
                // ClearData is what the next level entry sees, without reloading.
                File.WriteAllText(ClearTrackingFileSetup.jsonPath, jsonString);
            }
        }
    }
}
