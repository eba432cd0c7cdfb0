/*
 * On the first Update after the rundown page is revealed, shows any of its five tier markers that
 * are not already active, unless the first config entry sets HideTierMarkers.
 */
using CellMenu;
using HarmonyLib;
using UnityEngine;
using ExtraSettings.PluginInfo;

namespace RundownProgression.Patches
{
    public static class PageRundown_Update
    {
        /// <summary>
        /// Static, so once it is cleared the markers are not re-shown on later rundown visits until
        /// the plugin reloads.
        /// </summary>
        public static bool FirstTime = true;

        [HarmonyPatch(typeof(CM_PageRundown_New), nameof(CM_PageRundown_New.Update))]
        public static void Postfix(CM_PageRundown_New __instance)
        {
            


            // Only ProgInfo[0] is consulted, and only after the rundown is revealed.
            if (__instance.m_rundownIsRevealed && !RundownProgressionSetup.ProgInfo[0].HideTierMarkers && FirstTime)
            {
                // Markers that are already active and enabled are left alone.
                if (!__instance.m_tierMarker1.isActiveAndEnabled)
                    __instance.m_tierMarker1.SetVisible(true, 0.0f);

                if (!__instance.m_tierMarker2.isActiveAndEnabled)
                    __instance.m_tierMarker2.SetVisible(true, 0.0f);

                if (!__instance.m_tierMarker3.isActiveAndEnabled)
                    __instance.m_tierMarker3.SetVisible(true, 0.0f);

                if (!__instance.m_tierMarker4.isActiveAndEnabled)
                    __instance.m_tierMarker4.SetVisible(true, 0.0f);

                if (!__instance.m_tierMarker5.isActiveAndEnabled)
                    __instance.m_tierMarker5.SetVisible(true, 0.0f);

                FirstTime = false;
            }
        }
    }
}
