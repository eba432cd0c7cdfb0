/*
 * Postfix on CM_ExpeditionSectorIcon.Setup whose body is empty, so applying it leaves sector icon
 * setup unchanged.
 */
using CellMenu;
using HarmonyLib;
using LevelGeneration;
using UnityEngine.Rendering;
using UnityEngine;
using BepInEx.Unity.IL2CPP.Utils;

namespace RundownProgression.Patches
{
    public static class ExpeditionWindow
    {
        [HarmonyPatch(typeof(CM_ExpeditionSectorIcon), nameof(CM_ExpeditionSectorIcon.Setup))]
        public static void Postfix(LG_LayerType type, Transform root, bool visible, bool cleared)
        {
        }
    }
}
