/*
 * Logs messages only when verbose logging is enabled in config.
 */
using BepInEx.Logging;

namespace UngodlyGFX
{
    internal static class Util
    {
        public static void V(string msg)
        {
            // A null setting counts as disabled.
            if (Cfg.VerboseLogging != null && Cfg.VerboseLogging.Value)
            {
                Plugin.Log.LogInfo(msg);
            }
        }
    }
}
