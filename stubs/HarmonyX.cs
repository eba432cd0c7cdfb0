// Stand-in for HarmonyX (BepInEx's HarmonyLib): CreateAndPatchAll with HarmonyX's meaning, every method of the
// type that carries [HarmonyPatch] is patched at its own target. The patching is done by the served Lib.Harmony.
extern alias LibHarmony;
using System;
using System.Reflection;
using Lib = LibHarmony::HarmonyLib;

namespace HarmonyLib
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class HarmonyPatch : Attribute
    {
        public Type declaringType;
        public string methodName;

        public HarmonyPatch(Type declaringType, string methodName)
        {
            this.declaringType = declaringType;
            this.methodName = methodName;
        }
    }

    public class Harmony
    {
        public static Harmony CreateAndPatchAll(Type type)
        {
            var harmony = new Lib.Harmony(type.FullName);
            foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                var patch = method.GetCustomAttribute<HarmonyPatch>();
                if (patch != null && method.Name == "Postfix")
                    harmony.Patch(Lib.AccessTools.Method(patch.declaringType, patch.methodName), postfix: new Lib.HarmonyMethod(method));
            }
            return new Harmony();
        }
    }
}
