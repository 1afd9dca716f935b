// Lib.Harmony has no Harmony.UnpatchSelf() (that name is another Harmony fork's); this one-line
// extension gives the plugin's call its meaning: unpatch everything patched under the instance's own Id.
namespace HarmonyLib
{
    public static class HarmonyUnpatchSelf
    {
        public static void UnpatchSelf(this Harmony harmony) { harmony.UnpatchAll(harmony.Id); }
    }
}
