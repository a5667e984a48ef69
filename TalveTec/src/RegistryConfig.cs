/*
 * Reads the program's settings from registry values under a fixed local-machine key into static
 * properties, applying a default for each value that is absent. LoadConfiguration must run before
 * other code reads these properties. Flags are stored as integers.
 */
#region Using Statements

using System.Reflection;
using log4net;
using Microsoft.Win32;
using ZenroNor;

#endregion

namespace TalveTec
{
    static class RegistryConfig
    {
        public static bool EnableButtons { get; set; }
        public static bool EnableLine { get; set; }
        public static bool PreventGraffitiBlocker { get; set; }
        public static bool ScreenLockToggleBacklight { get; set; }
        public static string GraffitiBlockerText { get; set; }
        public static bool PreventRegions { get; set; }
        public static bool ForceReboot { get; set; }
        public static int ForceRebootDelay { get; set; }
        
        private const string RegistryBaseLocation = @"HKEY_LOCAL_MACHINE\SOFTWARE\Obvodex Corporation\Epic";
        private const string RegistryUserBaseLocation = @"HKEY_CURRENT_USER\SOFTWARE\Obvodex Corporation\Epic";
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void LoadConfiguration()
        {
            // Prefers the value named ScreenLockPrevent when present, otherwise reads
            // PreventScreenLock.
            PreventGraffitiBlocker = SafeLoadBool(Registry.GetValue(RegistryBaseLocation, "ScreenLockPrevent", null) != null ? "ScreenLockPrevent" : "PreventScreenLock", false);
            EnableLine = SafeLoadBool("EnableSigPadLine", false);
            EnableButtons = SafeLoadBool("EnableSigPadButtons", true);
            ForceReboot = SafeLoadBool("ForceDeviceReboot", false);
            ForceRebootDelay = SafeLoadInt("ForceRebootDelay", 3000);
            ScreenLockToggleBacklight = SafeLoadBool("ScreenLockToggleBacklight", true);
            GraffitiBlockerText = SafeLoadString("ScreenLockMessage", "Please wait for signature prompt.");
            PreventRegions = SafeLoadBool("PreventRegions", false);
        }

        private static bool SafeLoadBool(string key, bool dflt)
        {
            // Any nonzero integer counts as true.
            return SafeLoadInt(key, (dflt) ? 1 : 0) != 0;
        }

        private static int SafeLoadInt(string key, int dflt)
        {
            // GetValue returns dflt when the value is missing and null when the key path is
            // missing; a non-integer value becomes null through as. Each case falls back to dflt.
            var retVal = Registry.GetValue(RegistryBaseLocation, key, dflt) as int?;
            return retVal ?? dflt;
        }

        private static string SafeLoadString(string key, string dflt)
        {
            // A value that is missing or is not a string falls back to dflt.
            return (Registry.GetValue(RegistryBaseLocation, key, dflt) as string) ?? dflt;
        }
    }
}
