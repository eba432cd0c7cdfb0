/*
 * BepInEx entry point for GTFO.exe that stores the plugin logger for other classes, loads the JSON
 * config, then patches StartMainGame.Awake so the remaining patches apply later.
 */
using BepInEx;
using BepInEx.Unity.IL2CPP;
using BepInEx.Logging;
using RundownProgression.Patches;
using HarmonyLib;


namespace ExtraSettings.PluginInfo
{
    [BepInPlugin("com.Zalrinor.RundownProgression", "RundownProgression", "1.0.0")]
    [BepInProcess("GTFO.exe")]
    public class PluginSetup : BasePlugin
    {
        public static ManualLogSource logSource;

        public override void Load()
        {
            // Set first, because RundownProgressionSetup.Load logs through this field.
            PluginSetup.logSource = base.Log;

            RundownProgressionSetup.Load();

            Harmony.CreateAndPatchAll(typeof(StartGame_Awake_Postfix));
        }
    }
}
