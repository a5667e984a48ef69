/*
 * Builds and keeps the pad's on-device layout: a full-display ink container, four caption buttons
 * along the top edge, and optional underline and cross lines. All of these are Region objects
 * keyed by RegionNumber and grouped on one numbered Screen. Setting Device starts the whole setup:
 * it saves the pad's output settings, reads the display metrics, then computes every region's
 * geometry. Most changes are not sent to the device at once; methods set regionTaint entries or
 * screenTaint, and ApplyRegions later sends only the marked items and clears the marks.
 * EnableCapture switches between the ink screen in a run mode and a blank screen in idle mode.
 */
using log4net;
using ZenroNor;
using Region = ZenroNor.Region;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;

namespace TalveTec
{
    class ScreenRegionHandler : AbstractRegionHandler
    {
        /// <summary>
        /// The values are used as region indexes on the device (SetNumber, SetRegionIndex) and as
        /// screen member ids. They run on from 10, so AcceptRegion is 11 and SigLineX2 is 17.
        /// HandleButtonPress casts incoming ints to this enum, so renumbering changes which press
        /// reaches which callback.
        /// </summary>
        private enum RegionNumber
        {
            InkRegion = 10,
            AcceptRegion,
            ClearRegion,
            NextRegion,
            PreviousRegion,
            SigLineUnderline,
            SigLineX1,
            SigLineX2
        }

        /// <summary>
        /// Screen numbers passed to Screen.SetNumber and SetActiveScreen: BlankScreen is 6 and
        /// EpicScreen is 7.
        /// </summary>
        private enum ButtonScreen
        {
            BlankScreen = 6,
            EpicScreen

        }

        private Device device;
        private Display displayInfo;
        /// <summary>
        /// Every button starts as Invalid in the constructor, so the first SetButtonState call with
        /// any other state always passes the "state changed" check.
        /// </summary>
        private readonly Dictionary<Button, ButtonState> buttonStates = new Dictionary<Button, ButtonState>();
        /// <summary>
        /// After construction only InkRegion is present; the button and line entries are added by
        /// PreSetupEpicRegions. Until then, dictionary lookups for those keys throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<RegionNumber, Region> regions = new Dictionary<RegionNumber, Region>();
        private readonly Dictionary<ButtonScreen, Screen> screens = new Dictionary<ButtonScreen, Screen>();
        /// <summary>
        /// A true entry marks a region that ApplyRegions must resend. Entries are never removed,
        /// only reset to false.
        /// </summary>
        private readonly Dictionary<RegionNumber, bool> regionTaint = new Dictionary<RegionNumber, bool>();

        /// <summary>
        /// Set whenever the Epic screen's region list changes or must be resent; ApplyRegions then
        /// sends the screen and clears the flag.
        /// </summary>
        private bool screenTaint;

        /// <summary>
        /// These flags and previousPackets are filled by CheckEasyScript30Settings and read back by
        /// RestoreDefaultRegions. They are set only when the keyboard output-report bit was found.
        /// </summary>
        private bool e30Device;
        private int previousPackets;
        private bool wasCompressed;
        private bool wasStreaming;
        private bool preambleDisabled;
        /// <summary>
        /// Static, so every instance shares the last mode recorded by SetRunMode; the
        /// idle-then-restore sequences return to this mode.
        /// </summary>
        private static int previousRunMode = 224;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The three registry flags are read once here, so later registry changes do not affect
        /// this instance. The Epic screen starts with only the ink region as a member; the ink
        /// container's geometry is set later, when Device is assigned.
        /// </summary>
        public ScreenRegionHandler()
        {
            buttonStates[Button.Accept] = ButtonState.Invalid;
            buttonStates[Button.Clear] = ButtonState.Invalid;
            buttonStates[Button.Next] = ButtonState.Invalid;
            buttonStates[Button.Previous] = ButtonState.Invalid;

            DisplayButtons = RegistryConfig.EnableButtons;
            DisplaySigLine = RegistryConfig.EnableLine;
            PreventRegionSetup = RegistryConfig.PreventRegions;

            regions[RegionNumber.InkRegion] = new RegionContainer();

            Screen blankScreen = new Screen();
            blankScreen.SetNumber((int)ButtonScreen.BlankScreen);
            Screen epicScreen = new Screen();
            epicScreen.SetNumber((int)ButtonScreen.EpicScreen);
            epicScreen.AddRegion((int)RegionNumber.InkRegion);

            screens[ButtonScreen.BlankScreen] = blankScreen;
            screens[ButtonScreen.EpicScreen] = epicScreen;
        }

        /// <summary>
        /// Order matters in the setter. CheckEasyScript30Settings reads the Device getter, so the
        /// field must be assigned first. displayInfo must be cached before PreSetupEpicRegions,
        /// which sizes every region from it. Assigning another device reruns the full setup.
        /// </summary>
        public override Device Device
        {
            set
            {
                device = value;
                CheckEasyScript30Settings();
                displayInfo = device.GetDisplayInfo();
                PreSetupEpicRegions();
            }

            get
            {
                return device;
            }
        }

        /// <summary>
        /// Reads the displayInfo cached by the Device setter, so it is valid only after Device has
        /// been set.
        /// </summary>
        public override int DeviceWidth
        {
            get
            {
                return displayInfo.GetWidth();
            }
        }

        public override int DeviceHeight
        {
            get
            {
                return displayInfo.GetHeight();
            }
        }

        /// <summary>
        /// Sends only the regions whose taint flag is true, then the Epic screen if screenTaint is
        /// set. If neither is set, nothing is sent and there is no delay.
        /// </summary>
        public override void ApplyRegions()
        {
            log.Info("=>ApplyRegions");
            if (IsTainted() || screenTaint)
            {
                log.Info("=>ApplyRegions tainted");
                // The region is tainted, update the region
                List<RegionNumber> toRemove = new List<RegionNumber>();
                foreach (KeyValuePair<RegionNumber, bool> entry in regionTaint)
                {
                    log.Info("=>ApplyRegions loopage");
                    if (entry.Value)
                    {
                        log.Info("=>ApplyRegions update button");
                        // Region button is dirty, update it using the key to retrieve the corresponding region
                        try
                        {
                            Region region = regions[entry.Key];
                            Device.SetDeviceRegion(region);
                        }
                        catch (KeyNotFoundException e)
                        {
                            log.Warn("Key not found in ApplyRegions: " + e);
                        }
                        // The key is marked clean even when the region lookup failed, so a missing
                        // region is logged once and not retried.
                        toRemove.Add(entry.Key);
                    }
                }
                foreach (RegionNumber key in toRemove)
                {
                    regionTaint[key] = false;
                }
                if (screenTaint)
                {
                    Device.SetScreen(screens[ButtonScreen.EpicScreen]);
                    screenTaint = false;
                }
                // Adds a fixed 200 ms pause on the calling thread before ShowCachedSignature runs.
                Thread.Sleep(200);
                ShowCachedSignature();
            }
        }

        /// <summary>
        /// Returns true if any region flag is set; the caller checks screenTaint separately.
        /// </summary>
        private bool IsTainted()
        {
            foreach (bool value in regionTaint.Values)
            {
                if (value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The int is a region number reported for a press. 11, 12, 13 and 14 map to OnAccept,
        /// OnClear, OnNext and OnPrevious. Any other value, including the ink region (10) or the
        /// line regions, is ignored.
        /// </summary>
        public override void HandleButtonPress(int btn)
        {
            log.Info("=>HandleButtonPress()");
            RegionNumber region = (RegionNumber)btn;
            switch (region)
            {
                case RegionNumber.AcceptRegion:
                    log.Info("=>HandleButtonPress() Accept");
                    Parent.OnAccept();
                    break;
                case RegionNumber.ClearRegion:
                    log.Info("=>HandleButtonPress() Clear");
                    Parent.OnClear();
                    break;
                case RegionNumber.NextRegion:
                    log.Info("=>HandleButtonPress() Next");
                    Parent.OnNext();
                    break;
                case RegionNumber.PreviousRegion:
                    log.Info("=>HandleButtonPress() Prev");
                    Parent.OnPrevious();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Records the mode so that later idle-and-save or restore sequences return to it.
        /// </summary>
        private void SetRunMode(int runMode)
        {
            Device.SetRunMode(runMode);
            previousRunMode = runMode;
        }

        /// <summary>
        /// Device.SetRunMode is called directly for Idle, so previousRunMode is not overwritten.
        /// The save then runs in idle, and SetRunMode returns the pad to the mode in use before.
        /// </summary>
        private void RegionFactoryReset()
        {
            Device.SetRunMode(Device.RunMode.Idle);
            Device.SaveScreensRegions(ResourceInfo.ScreenRegionSaveChanges.SAVE_CHANGES);
            SetRunMode(previousRunMode);
        }

        /// <summary>
        /// Same idle, save, restore sequence: the idle switch bypasses SetRunMode so the recorded
        /// mode survives.
        /// </summary>
        private void SaveRegionsInFlash()
        {
            /* first switch to debug mode */
            Device.SetRunMode(Device.RunMode.Idle);
            Device.SaveScreensRegions(ResourceInfo.ScreenRegionSaveChanges.SAVE_CHANGES);
            SetRunMode(previousRunMode);
        }

        /// <summary>
        /// Reads region 13 back from the device. The pad counts as set up only if that region's
        /// exact runtime type is RegionButton (not a subclass) and its caption is "Next". An
        /// STException is logged and treated as not set up.
        /// </summary>
        private bool IsAlreadySetUp()
        {
            log.Info("=>IsAlreadySetUp()");
            bool isSetup = false;
            try
            {
                Device.SetRegionIndex((byte)RegionNumber.NextRegion);
                Region nextRegion = Device.GetDeviceRegion();
                if (nextRegion.GetType() == typeof(RegionButton))
                {
                    RegionButton nextButton = (RegionButton)nextRegion;
                    isSetup = "Next".Equals(nextButton.GetCaption());
                }
            }
            catch (STException e)
            {
                log.Warn("Warning: IsAlreadySetUp() " + e);
            }

            log.Info("<=IsAlreadySetUp()");
            return isSetup;
        }

        /// <summary>
        /// Rebuilds every region object from the display metrics on each call and marks the
        /// relevant ones tainted. Regions are written to the device only when the pad is not
        /// already set up and the registry does not prevent it.
        /// </summary>
        private void PreSetupEpicRegions()
        {
            log.Info("=>PreSetupEpicRegions()");

            bool alreadySetUp = IsAlreadySetUp();

            // The ink container spans the whole display in inclusive coordinates. For example,
            // 320x240 gives X1 0, X2 319, Y1 0, Y2 239.
            RegionContainer inkRegion = (RegionContainer)regions[RegionNumber.InkRegion];
            inkRegion.SetNumber((byte)RegionNumber.InkRegion);
            inkRegion.SetX1(0);
            inkRegion.SetX2((ushort)(displayInfo.GetWidth() - 1));
            inkRegion.SetY1(0);
            inkRegion.SetY2((ushort)(displayInfo.GetHeight() - 1));
            inkRegion.SetVisible(true);
            inkRegion.SetColorBackground(Color.White);
            inkRegion.SetColorForeground(Color.Black);
            inkRegion.SetDecode(true);
            inkRegion.SetInkEnabled(true);
            inkRegion.SetVisible(true);
            /* enable streaming to host */
            inkRegion.SetOutputToHost(true);

            regionTaint[RegionNumber.InkRegion] = true;

            // Each button is as wide as seven character cells ("Accept" plus one). With text width
            // 8 and display width 320: width is 56, Accept starts at 262, Clear at 198, Next at
            // 134 and Prev at 70. The buttons are laid out right to left, one character cell
            // apart.
            int width = ("Accept".Length + 1) * displayInfo.GetTextWidth();
            int x = displayInfo.GetWidth() - width - 2;
            int x1 = x - width - displayInfo.GetTextWidth();
            int x2 = x1 - width - displayInfo.GetTextWidth();
            int x3 = x2 - width - displayInfo.GetTextWidth();

            RegionButton acceptButton = new RegionButton();
            acceptButton.SetNumber((byte)RegionNumber.AcceptRegion);
            acceptButton.SetX1((ushort)x);
            acceptButton.SetCaption("Accept");

            regions[RegionNumber.AcceptRegion] = acceptButton;

            RegionButton clearButton = new RegionButton();
            clearButton.SetNumber((byte)RegionNumber.ClearRegion);
            clearButton.SetX1((ushort)x1);
            clearButton.SetClearOnSelect(true);
            clearButton.SetCaption("Clear");

            regions[RegionNumber.ClearRegion] = clearButton;

            RegionButton nextButton = new RegionButton();
            nextButton.SetNumber((byte)RegionNumber.NextRegion);
            nextButton.SetX1((ushort)x2);
            nextButton.SetCaption("Next");

            regions[RegionNumber.NextRegion] = nextButton;

            RegionButton prevButton = new RegionButton();
            prevButton.SetNumber((byte)RegionNumber.PreviousRegion);
            prevButton.SetX1((ushort)x3);
            prevButton.SetCaption("Prev");

            regions[RegionNumber.PreviousRegion] = prevButton;

            foreach (RegionButton button in new RegionButton[] {
                acceptButton,
                clearButton,
                nextButton,
                prevButton
            })
            {
                button.SetY1(0);
                // The height is 1.75 text heights, truncated. A text height of 16 gives 16 + 12 =
                // 28; a text height of 15 gives 15 + (int)11.25 = 26.
                button.SetY2((ushort)(displayInfo.GetTextHeight() + (int)((double)displayInfo.GetTextHeight() / 4 * 3)));
                // X2 is X1 plus the shared width, so in the example above Accept spans 262 to 318.
                button.SetX2((ushort)(button.GetX1() + width));
                button.SetColorBackground(Color.White);
                button.SetColorForeground(Color.Black);
                button.SetVisible(true);
                button.SetDecode(true);
                button.SetEnabled(true);
                button.SetConfirmOnSelect(true);
                button.SetHighlightOnSelect(true);
                button.SetHasFrame(true);
                button.SetOutputToHost(true);
                button.SetUseResource(false);
            }

            RegionLine lineUnderline = new RegionLine();
            lineUnderline.SetNumber((byte)RegionNumber.SigLineUnderline);
            // The Underline and Cross values scale the display width and height and are truncated
            // to ushort. For example, 0.1 × 320 gives 32.
            lineUnderline.SetX1((ushort)(UnderlineLeft * displayInfo.GetWidth()));
            lineUnderline.SetY1((ushort)(UnderlineHeight * displayInfo.GetHeight()));
            lineUnderline.SetX2((ushort)(UnderlineRight * displayInfo.GetWidth()));
            lineUnderline.SetY2((ushort)(UnderlineHeight * displayInfo.GetHeight()));

            regions[RegionNumber.SigLineUnderline] = lineUnderline;

            RegionLine crossx1 = new RegionLine();
            crossx1.SetNumber((byte)RegionNumber.SigLineX1);
            crossx1.SetX1((ushort)(CrossLeft * displayInfo.GetWidth()));
            crossx1.SetY1((ushort)(CrossTop * displayInfo.GetHeight()));
            crossx1.SetX2((ushort)(CrossRight * displayInfo.GetWidth()));
            crossx1.SetY2((ushort)(CrossBottom * displayInfo.GetHeight()));

            regions[RegionNumber.SigLineX1] = crossx1;

            // Same box as crossx1 but with the Y ends swapped, so the two lines form the diagonals
            // of an X.
            RegionLine crossx2 = new RegionLine();
            crossx2.SetNumber((byte)RegionNumber.SigLineX2);
            crossx2.SetX1((ushort)(CrossLeft * displayInfo.GetWidth()));
            crossx2.SetY1((ushort)(CrossBottom * displayInfo.GetHeight()));
            crossx2.SetX2((ushort)(CrossRight * displayInfo.GetWidth()));
            crossx2.SetY2((ushort)(CrossTop * displayInfo.GetHeight()));

            regions[RegionNumber.SigLineX2] = crossx2;

            Screen epicScreen = screens[ButtonScreen.EpicScreen];

            // These three regions join the screen and are marked even when device setup is skipped
            // below. They are sent by whichever ApplyRegions call comes next.
            if (DisplaySigLine)
            {
                epicScreen.AddRegion((int)RegionNumber.SigLineUnderline);
                epicScreen.AddRegion((int)RegionNumber.SigLineX1);
                epicScreen.AddRegion((int)RegionNumber.SigLineX2);
                regionTaint[RegionNumber.SigLineUnderline] = true;
                regionTaint[RegionNumber.SigLineX1] = true;
                regionTaint[RegionNumber.SigLineX2] = true;
                screenTaint = true;
            }



            if (alreadySetUp || PreventRegionSetup)
            {
                log.Info("Epic regions already set up");
            }
            else
            {
                // Blanks the display and puts the pad in idle before any region is rewritten.
                EnableCapture(false);
                if (DisplayButtons)
                {
                    // The lines are written directly here, apart from the taint mechanism.
                    Device.SetDeviceRegion(lineUnderline);
                    Device.SetDeviceRegion(crossx1);
                    Device.SetDeviceRegion(crossx2);

                    epicScreen.AddRegion((int)RegionNumber.AcceptRegion);
                    epicScreen.AddRegion((int)RegionNumber.ClearRegion);
                    epicScreen.AddRegion((int)RegionNumber.NextRegion);
                    epicScreen.AddRegion((int)RegionNumber.PreviousRegion);

                    SetButtonState(Button.Accept, ButtonState.Enabled);
                    SetButtonState(Button.Clear, ButtonState.Enabled);
                    // All four buttons were just added to the screen, and the stored states are
                    // still Invalid. Setting Next and Previous to Invisible therefore removes them
                    // again, leaving Accept and Clear visible.
                    SetButtonState(Button.Next, ButtonState.Invisible);
                    SetButtonState(Button.Previous, ButtonState.Invisible);

                    // All four are marked, including the invisible ones, so every button's
                    // definition reaches the device.
                    regionTaint[RegionNumber.AcceptRegion] = true;
                    regionTaint[RegionNumber.ClearRegion] = true;
                    regionTaint[RegionNumber.PreviousRegion] = true;
                    regionTaint[RegionNumber.NextRegion] = true;
                }

                // Forces the screen to be sent even when DisplaySigLine added nothing.
                screenTaint = true;
                ApplyRegions();

                // Only applied if new regions were created
                foreach (Region region in regions.Values)
                {
                    // Every region object, tainted or not, is written once more after
                    // ApplyRegions.
                    Device.SetDeviceRegion(region);
                }
            }
            log.Info("<=PreSetupEpicRegions()");
        }

        /// <summary>
        /// Does nothing when buttons are not displayed or the state is unchanged. Enabled and
        /// Disabled add the button to the screen and mark the region. Invisible and Invalid remove
        /// it and mark only the screen. Nothing reaches the device until ApplyRegions.
        /// </summary>
        public override void SetButtonState(Button button, ButtonState state)
        {
            log.Info("=>SetButtonState " + button + " state " + state + " displaybuttons " + DisplayButtons + " currstate " + buttonStates[button] + " staterequest " + state);
            if (DisplayButtons && buttonStates[button] != state)
            {
                buttonStates[button] = state;
                RegionNumber regionId = GetRegionIndex(button);
                // Needs the button regions built by PreSetupEpicRegions; before that the lookup
                // throws.
                RegionButton region = (RegionButton)regions[regionId]; 
                if (state == ButtonState.Enabled || state == ButtonState.Disabled)
                {
                    screens[ButtonScreen.EpicScreen].AddRegion(region.GetNumber());
                    screenTaint = true;
                }
                if (state == ButtonState.Enabled)
                {
                    log.Info("=>SetButtonState  enabled");
                    region.SetEnabled(true);
                    region.SetVisible(true);
                    region.SetDecode(true);
                    region.SetHighlightOnSelect(true);
                    region.SetHasFrame(true);
                    region.SetColorForeground(Color.Black);
                    regionTaint[regionId] = true;
                }
                else if (state == ButtonState.Disabled)
                {
                    log.Info("=>SetButtonState  disabled");
                    region.SetEnabled(false);
                    region.SetDecode(false);
                    region.SetVisible(true);
                    region.SetHasFrame(true);
                    // On displays with a colour depth below 2, a disabled button loses its frame
                    // and keeps black text. Deeper displays keep the frame and use grey
                    // (160,160,160) text.
                    if (displayInfo.GetColorDepth() < 2)
                    {
                        region.SetHasFrame(false);
                        region.SetColorForeground(Color.Black);
                    }
                    else
                    {
                        region.SetHasFrame(true);
                        region.SetColorForeground(Color.FromArgb(160, 160, 160));
                    }
                    regionTaint[regionId] = true;
                }
                /* Invisible or Invalid case */
                else
                {
                    log.Info("=>SetButtonState  removed");
                    screens[ButtonScreen.EpicScreen].RemoveRegion(region.GetNumber());
                    screenTaint = true;
                }

            }
        }

        /// <summary>
        /// The rectangle comes from the region's corners, with width X2 − X1. In the layout
        /// example, Accept becomes Rectangle(262, 0, 56, 28). With buttons turned off, a 1x1
        /// rectangle at (−10, −10), off the display, is returned.
        /// </summary>
        public override Rectangle? GetButtonPosition(Button button)
        {
            if (DisplayButtons)
            {
                RegionNumber? idx = GetRegionIndex(button);
                if (!idx.HasValue)
                {
                    return null;
                }
                RegionButton region = (RegionButton)regions[idx.Value];
                int x = region.GetX1();
                int y = region.GetY1();
                int w = region.GetX2() - region.GetX1();
                int h = region.GetY2() - region.GetY1();
                return new Rectangle(x, y, w, h);
            }

            return new Rectangle(-10, -10, 1, 1);
        }

        /// <summary>
        /// Any Button value not listed falls back to AcceptRegion.
        /// </summary>
        private static RegionNumber GetRegionIndex(Button button)
        {
            switch (button)
            {
                case Button.Accept:
                    return RegionNumber.AcceptRegion;
                case Button.Clear:
                    return RegionNumber.ClearRegion;
                case Button.Next:
                    return RegionNumber.NextRegion;
                case Button.Previous:
                    return RegionNumber.PreviousRegion;
                default:
                    return RegionNumber.AcceptRegion;
            }
        }

        /// <summary>
        /// Reports Invisible whenever buttons are turned off, whatever state is stored.
        /// </summary>
        public override ButtonState GetButtonState(Button button)
        {
            if (!DisplayButtons)
            {
                return ButtonState.Invisible;
            }

            return buttonStates[button];
        }

        /// <summary>
        /// For pads flagged in CheckEasyScript30Settings, the output settings saved then are put
        /// back and the output report becomes raw data plus keyboard. After that, either the
        /// device's own default regions are restored or the lock screen from EnableCapture(false)
        /// is shown.
        /// </summary>
        public override void RestoreDefaultRegions()
        {
            if (e30Device)
            {
                Device.SetEasyscriptMode(false);
                OutputConfiguration output = Device.GetOutputConfiguration();
                if (!wasCompressed)
                {
                    output.SetCompressionEnabled(false);
                }
                if (!wasStreaming)
                {
                    output.SetOutputMode(OutputConfiguration.OutputModeOnConfirm);
                }
                // Restores the packet rate read when the device was assigned.
                output.SetPacketsPerSecond(previousPackets);
                output.SetOutputReport(OutputConfiguration.OutputConfigurationRawData | OutputConfiguration.OutputConfigurationKeyboard);
                Device.SetOutputConfiguration(output);
                // The magnetic card output change is made in idle. The pad is then returned to
                // previousRunMode through Device.SetRunMode, so the recorded mode stays the same.
                if (preambleDisabled)
                {
                    PeripheralConfiguration pc = Device.GetPeripheralConfiguration();
                    pc.SetMagCardOutput(PeripheralConfiguration.MagCardConfigurationKeyboard);
                    Device.SetRunMode(Device.RunMode.Idle);
                    Device.SetPeripheralConfiguration(pc);
                    Device.SetRunMode(previousRunMode);
                }
            }

            if (RegistryConfig.PreventGraffitiBlocker)
            {
                Device.RestoreDefaultRegions();
            }
            else
            {
                EnableCapture(false);
            }
        }

        private void CheckEasyScript30Settings()
        {
            OutputConfiguration outCfg = Device.GetOutputConfiguration();
            // The pad is treated as this device class only when the keyboard bit of the output
            // report is set. All the saved-settings flags are set only on that path.
            if ((outCfg.GetOutputReport() & OutputConfiguration.OutputConfigurationKeyboard) == OutputConfiguration.OutputConfigurationKeyboard)
            {
                /* Only for version 3 devices */
                e30Device = true;
                // Set only when the card reader's output can be changed and the keyboard-preamble
                // bit is currently clear. RestoreDefaultRegions then sets keyboard card output.
                if ((Device.GetCapabilities().GetCardReader() & Capabilities.MagCardReaderChangeable) == Capabilities.MagCardReaderChangeable
                    && (Device.GetPeripheralConfiguration().GetMagCardOutput() & PeripheralConfiguration.MagCardConfigurationKeyboardPreamble) != PeripheralConfiguration.MagCardConfigurationKeyboardPreamble)
                {
                    preambleDisabled = true;
                }
                if (outCfg.GetCompressionMode() != OutputConfiguration.CompressionModeHiresCompressed)
                {
                    wasCompressed = true;
                }
                if (outCfg.GetOutputMode() == OutputConfiguration.OutputModeRealtime)
                {
                    wasStreaming = true;
                }
                // Saved so RestoreDefaultRegions can put the same rate back.
                previousPackets = outCfg.GetPacketsPerSecond();

                /* Need to make sure we are not in zenronor mode */
                Device.SetZenronorMode(false);
            }
        }

        /// <summary>
        /// Switches to screen 7 or 6, waits 200 ms, then redraws the display text through
        /// WriteDisplayText.
        /// </summary>
        private void EnableDisplay(bool enabled)
        {
            log.Info("=>EnableDisplay");
            Device.SetActiveScreen((byte)(enabled ? ButtonScreen.EpicScreen : ButtonScreen.BlankScreen));
            Thread.Sleep(200);
            WriteDisplayText();
            log.Info("=>EnableDisplay ret");

        }

        /// <summary>
        /// When disabling, the backlight goes off before the blank screen is shown. When enabling,
        /// it comes on only after the ink screen and run mode are active.
        /// </summary>
        public override void EnableCapture(bool enabled)
        {
            if (!enabled && RegistryConfig.ScreenLockToggleBacklight)
            {
                DisplaySettings display = Device.GetDisplaySettings();
                display.SetBrightness(0);
                display.SetSetCommand(0);
                Device.SetDisplaySettings(display);
            }
            if (enabled)
            {
                Device.SetActiveScreen((byte)ButtonScreen.EpicScreen);
                // Goes through SetRunMode, so this run mode becomes the mode that later
                // idle-and-save sequences return to.
                SetRunMode(Device.RunMode.RunWinServer1);
            }
            else
            {
                Device.SetActiveScreen((byte)ButtonScreen.BlankScreen);
                if (!RegistryConfig.PreventGraffitiBlocker)
                {
                    Display disp = Device.GetDisplayInfo();
                    string lockmsg = RegistryConfig.GraffitiBlockerText;
                    log.Info("=>LockDevice string " + lockmsg);
                    int height = disp.GetHeight();
                    uint textheight = Device.GetTextHeight(lockmsg);
                    // The lock text is centred: with a display height of 240 and text height 20, y
                    // is 110, and x is half the width because the text is centre-aligned.
                    uint y = (uint)(height - (int)textheight) / 2;
                    Device.DrawText(lockmsg, (uint)disp.GetWidth() / 2, y, Device.DeviceTextAlign.Center, false);
                }
                // Recorded through SetRunMode, so after a capture is disabled, idle-and-save
                // sequences return to Idle.
                SetRunMode(Device.RunMode.Idle);
            }
            if (enabled && RegistryConfig.ScreenLockToggleBacklight)
            {
                DisplaySettings display = Device.GetDisplaySettings();
                display.SetBrightness(100);
                display.SetSetCommand(0);
                Device.SetDisplaySettings(display);
            }
        }
    }
}
