/*
 * Two Harmony postfixes that hold back most setup until the game has started. After
 * StartMainGame.Awake, the remaining patch classes are applied, two custom component types are
 * registered with the IL2CPP runtime, and a door-lock network event is registered. Each time the
 * rundown page runs Setup, the clear-tracking data is loaded.
 */
using GameData;
using HarmonyLib;
using CellMenu;
using UnityEngine;
using Localization;
using LevelGeneration;
using GTFO.API;
using Il2CppInterop.Runtime.Injection;
using RundownProgression.Patches;
using System.Text.Json;
using BepInEx.Unity.IL2CPP.Utils;
using SNetwork;
using System.Numerics;
using RundownProgression.GameScripts;
using RundownProgression.PluginInfo;

namespace ExtraSettings.PluginInfo
{
    public static class StartGame_Awake_Postfix
    {
        [HarmonyPatch(typeof(StartMainGame), nameof(StartMainGame.Awake))]
        public static void Postfix()
        {
            Harmony.CreateAndPatchAll(typeof(RundownProgression.Patches.PageRundown_UpdateExpProg));

            Harmony.CreateAndPatchAll(typeof(CM_PageSuccess_Enable));

            Harmony.CreateAndPatchAll(typeof(RundownProgression.Patches.PageRundown_Update));

            Harmony.CreateAndPatchAll(typeof(GS_InLevel_Enter));

            Harmony.CreateAndPatchAll(typeof(ExpeditionWindow));

            // Custom MonoBehaviour types must be registered with IL2CPP before they can be added
            // to game objects.
            ClassInjector.RegisterTypeInIl2Cpp<CM_IconScript>();

            ClassInjector.RegisterTypeInIl2Cpp<TierMarkerScript>();

            // Incoming Sync_Door_Change messages carrying a SecurityTokenStruct are passed to
            // SyncingManager.SyncDoorLock.
            NetworkAPI.RegisterEvent<StructClassInfo.SecurityTokenStruct>("Sync_Door_Change", SyncingManager.SyncDoorLock);
        }

        [HarmonyPatch(typeof(CM_PageRundown_New), nameof(CM_PageRundown_New.Setup))]
        public static void Postfix(CM_PageRundown_New __instance)
        {
           ClearTrackingFileSetup.Load();
        }
    }
}
