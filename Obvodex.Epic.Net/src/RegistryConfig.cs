using System;
using System.Drawing;
using System.Security;
using log4net;
using Microsoft.Win32;

namespace Obvodex.Epic.Net
{
    /// <summary>
    /// Contains settings related to the registry.
    /// </summary>
    static class RegistryConfig
    {
        /// <summary>
        /// Logging object.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Machine-wide settings are read from HKLM. The per-user window position is stored under
        /// HKCU.
        /// </summary>
        private const string RegistryBaseLocation = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Obvodex Corporation\\Epic";
        private const string RegistryUserBaseLocation = "HKEY_CURRENT_USER\\SOFTWARE\\Obvodex Corporation\\Epic";
        /// <summary>
        /// Gets or sets whether software buttons are enabled.
        /// </summary>
        public static bool EnableButtons { get; set; }
        /// <summary>
        /// Gets or sets whether software signature line is enabled.
        /// </summary>
        public static bool EnableLine { get; set; }
        /// <summary>
        /// Gets or sets whether the grafitti blocker is disabled (default is enabled in ScripTouch.)
        /// </summary>
        public static bool PreventGraffitiBlocker { get; set; }
        /// <summary>
        /// Gets or sets whether the device's backlight should switch on/off when the grafitti blocker goes on/off.
        /// </summary>
        public static bool SwitchBacklight { get; set; }
        /// <summary>
        /// Gets or sets the grafitti blocker text.
        /// </summary>
        public static string GraffitiBlockerText { get; set; }


        private static Point? windowLocation;
        public static Point? WindowLocation
        {
            get { return windowLocation; }
            set
            {
                // Every assignment writes to the registry at once. LoadConfiguration sets the
                // field directly so that loading does not write the value back.
                windowLocation = value;
                WritePointToRegistry();
            }
        }


        /// <summary>
        /// Loads the configuration.
        /// </summary>
        public static void LoadConfiguration()
        {
            // The ScreenLockPrevent value is used when it exists; otherwise PreventScreenLock is
            // read.
            PreventGraffitiBlocker = SafeLoadBool(Registry.GetValue(RegistryBaseLocation, "ScreenLockPrevent", null) != null ? "ScreenLockPrevent" : "PreventScreenLock", false);
            EnableLine = SafeLoadBool("EnableSigPadLine", false);
            EnableButtons = SafeLoadBool("EnableSigPadButtons", true);
            SwitchBacklight = SafeLoadBool("ScreenLockToggleBacklight", true);
            GraffitiBlockerText = SafeLoadString("ScreenLockMessage", "Please wait for signature prompt.");



            int? windowX = null; 
            int? windowY = null;

            // A missing value or one that is not a DWORD gives null. A position is restored only
            // when both coordinates are present.
            windowX = Registry.GetValue(RegistryUserBaseLocation, "positionX", windowX) as int?;
            windowY = Registry.GetValue(RegistryUserBaseLocation, "positionY", windowY) as int?;

            if (windowX.HasValue && windowY.HasValue)
                windowLocation = new Point(windowX.Value, windowY.Value);
        }

        /// <summary>
        /// Loads a boolean from the registry, with a default value.
        /// </summary>
        /// <param name="key">The registry key to load the value from.</param>
        /// <param name="dflt">The default value.</param>
        /// <returns>The value or default value.</returns>
        private static bool SafeLoadBool(string key, bool dflt)
        {
            // Any non-zero DWORD means true. A value of another type falls back to the default.
            return SafeLoadInt(key, dflt ? 1 : 0) != 0;
        }


        /// <summary>
        /// Loads an integer from the registry, with a default value.
        /// </summary>
        /// <param name="key">The registry key to load the value from.</param>
        /// <param name="dflt">The default value.</param>
        /// <returns>The value or default value.</returns>
        private static int SafeLoadInt(string key, int dflt)
        {
                var value = Registry.GetValue(RegistryBaseLocation, key, dflt);
                // Registry.GetValue returns null when the key is missing and the default when the
                // value is missing. A value of another type fails the cast, so all three cases
                // give dflt.
                var i = value as int?;
                if (i == null)
                    return dflt;
                return i.Value;
        }
        /// <summary>
        /// Loads a string from the registry, with a default value.
        /// </summary>
        /// <param name="key">The registry key to load the value from.</param>
        /// <param name="dflt">The default value.</param>
        /// <returns>The value or default value.</returns>
        private static string SafeLoadString(string key, string dflt)
        {
                return Registry.GetValue(RegistryBaseLocation, key, dflt) as string ?? dflt;
        }

        /// <summary>
        /// Writes the point to the registry.
        /// </summary>
        private static void WritePointToRegistry()
        {
            // Write failures are logged and not rethrown, so moving the window never fails because
            // of the registry.
            if (WindowLocation.HasValue)
            {
                try
                {
                    Registry.SetValue(RegistryUserBaseLocation, "positionX", WindowLocation.Value.X);
                    Registry.SetValue(RegistryUserBaseLocation, "positionY", WindowLocation.Value.Y);
                }
                catch (ArgumentNullException e)
                {
                    log.Warn("There was a problem writing position values to the registry.", e);
                }
                catch (ArgumentException e)
                {
                    log.Warn("There was a problem writing position values to the registry.", e);
                }
                catch (UnauthorizedAccessException e)
                {
                    log.Warn("There was a problem writing position values to the registry.", e);
                }
                catch (SecurityException e)
                {
                    log.Warn("There was a problem writing position values to the registry.", e);
                }
            }
        }
    }
}
