/*
 * Drives a signature pad through its numbered display regions: a full-screen ink container, up to
 * four touch buttons, an optional signature underline and cross, and an optional box outline.
 * Assigning Device loads the pad's region table and, the first time only, blanks the table, builds
 * the layout and leaves the display idle. Changes are made to the local regions array and flagged
 * in regionTaint; ApplyRegions then sends only the flagged regions to the pad. EnableCapture and
 * EnableInk switch input on and off. RestoreDefaultRegions either hands the pad back its default
 * regions or shows a blank lock screen with a message.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using log4net;
using ZenroNor;
using Color = System.Drawing.Color;
using Region = ZenroNor.Region;
#endregion
namespace TalveTec
{
    internal class LegacyRegionHandler : AbstractRegionHandler
    {
        /// <summary>
        /// Each value is an index into regions; the pad's own region number is always one higher
        /// (index 1 is region 1 + 1 = 2).
        /// </summary>
        private enum ButtonRegion
        {
            ContainerRegion = 1,
            AcceptRegion = 2,
            ClearRegion = 3,
            NextRegion = 4,
            PreviousRegion = 5,
            LockScreen = 10,
        }

        /// <summary>
        /// Line indexes share the numbering space with ButtonRegion, so the two enums must never
        /// reuse a value.
        /// </summary>
        private enum LineRegion
        {
            SigLineUnderline = 6,
            SigLineX1 = 7,
            SigLineX2 = 8,
            BoxTopLine = 11,
            BoxBottomLine = 12,
            BoxLeftLine = 13,
            BoxRightLine = 14
        }

        /// <summary>
        /// Local copy of the pad's region table; edits here reach the pad only through ApplyRegions
        /// or a direct SetRegion call.
        /// </summary>
        private Region[] regions;
        /// <summary>
        /// Parallel to regions: true means the entry at that index changed locally and has not yet
        /// been sent to the pad.
        /// </summary>
        private bool[] regionTaint;
        private Display displayInfo;
        private Device device;
        /// <summary>
        /// Set once the layout is built and never cleared here, so assigning another Device reloads
        /// regions without rebuilding the layout.
        /// </summary>
        private bool regionsAlreadySetup;

        /// <summary>
        /// Last state set for each button; SetButtonState compares against it so unchanged states
        /// send nothing to the pad.
        /// </summary>
        private readonly Dictionary<Button, ButtonState> buttonStates = new Dictionary<Button, ButtonState>();
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public LegacyRegionHandler()
        {
        }

        public override Device Device
        {
            get
            {
                return device;
            }
            // The order matters: regions, regionTaint and displayInfo must exist before
            // SetupRegionsIfNeeded, because the layout code indexes both arrays and reads the
            // display size.
            set
            {
                device = value;
                regions = device.GetRegions();
                regionTaint = new bool[regions.Length];
                displayInfo = device.GetDisplayInfo();
                SetupRegionsIfNeeded();
            }
        }

        public override int DeviceWidth
        {
            get { return displayInfo.GetWidth(); }
        }

        public override int DeviceHeight
        {
            get { return displayInfo.GetHeight(); }
        }

        /// <summary>
        /// Sends each flagged region in index order and clears its flag, so calling this twice in a
        /// row sends nothing the second time.
        /// </summary>
        public override void ApplyRegions()
        {
            for (var i = 0; i < regions.Length; i++)
                if (regionTaint[i])
                {
                    device.SetRegion(regions[i]);
                    regionTaint[i] = false;
                }

            ShowCachedSignature();

            // draw the cached text back onto the screen
            WriteDisplayText();
        }

        /// <summary>
        /// Blanks the pad's regions, builds the layout, then leaves the display idle with primary
        /// region 0 until EnableCapture turns it on.
        /// </summary>
        private void SetupRegionsIfNeeded()
        {
            if (!regionsAlreadySetup)
            {
                NullifyRegions();
                InitializeDeviceButtons();
                EnableDisplay(false);
                regionsAlreadySetup = true;
            }
        }

        /// <summary>
        /// The Accept button is enabled before EnableInk, so a call with enabled false still ends
        /// with Accept disabled.
        /// </summary>
        public override void EnableCapture(bool enabled)
        {
            SetupRegionsIfNeeded();
            SetButtonState(Button.Accept, ButtonState.Enabled);
            EnableInk(enabled);
            EnableDisplay(enabled);
            // Restores full brightness, undoing the brightness of 0 that LockDevice sets when the
            // screen is locked.
            if (RegistryConfig.ScreenLockToggleBacklight)
            {
                var settings = Device.GetDisplaySettings();
                settings.SetBrightness(100);
                settings.SetSetCommand(1); // or SaveSettingsOnly
                Device.SetDisplaySettings(settings);
            }
        }

        /// <summary>
        /// When enabled, the ink container (region number 2) becomes primary; when disabled, region
        /// number 0 does.
        /// </summary>
        private void EnableDisplay(bool enabled)
        {
            device.SetRunMode(enabled ? Device.RunMode.RunWinServer1 : Device.RunMode.Idle);

            if (enabled)
                device.SetPrimaryRegion((byte)(ButtonRegion.ContainerRegion + 1));
            else
                device.SetPrimaryRegion((byte)ButtonRegion.ContainerRegion - 1);
        }

        /// <summary>
        /// Whatever the ink state, this ends with ApplyRegions, so any pending region changes reach
        /// the pad immediately.
        /// </summary>
        public void EnableInk(bool enabled)
        {
            if (!enabled)
            {
                SetButtonState(Button.Accept, ButtonState.Disabled); // make sure the button doesn't display if we aren't accepting input
            }
            var rgnInk = ((RegionContainer)regions[(int)ButtonRegion.ContainerRegion]);
            // The re-flagged list covers every layout region except the lock-screen slot, so all
            // of them are redrawn after the cache is cleared.
            if (rgnInk.IsInkEnabled() != enabled)
            {
                rgnInk.SetInkEnabled(enabled); // changing ink clears the cache buffer
                regionTaint[(int)ButtonRegion.ContainerRegion] = true;
                regionTaint[(int)ButtonRegion.AcceptRegion] = true;
                regionTaint[(int)ButtonRegion.ClearRegion] = true;
                regionTaint[(int)ButtonRegion.NextRegion] = true;
                regionTaint[(int)ButtonRegion.PreviousRegion] = true;
                regionTaint[(int)LineRegion.SigLineUnderline] = true;
                regionTaint[(int)LineRegion.SigLineX1] = true;
                regionTaint[(int)LineRegion.SigLineX2] = true;
                regionTaint[(int)LineRegion.BoxBottomLine] = true;
                regionTaint[(int)LineRegion.BoxTopLine] = true;
                regionTaint[(int)LineRegion.BoxLeftLine] = true;
                regionTaint[(int)LineRegion.BoxRightLine] = true;
            }
            ApplyRegions(); // make sure the button is hidden
        }

        /// <summary>
        /// Called only from SetupRegionsIfNeeded. It fills index 1 (container), index 10 (a null
        /// lock-screen slot) and, depending on configuration, indexes 2–5, 6–8 and 11–14, then
        /// pushes them all.
        /// </summary>
        private void InitializeDeviceButtons()
        {
            Device.SetRunMode(Device.RunMode.RunWinServer1);
            DisplayButtons = RegistryConfig.EnableButtons;
            DisplaySigLine = RegistryConfig.EnableLine;
            DisplayBox = Device.GetModel().Contains("Signotec"); // use the correct "press here instructions" for the signotec

            // Container
            var rgnContainer = new RegionContainer();
            // The container covers the whole display, from 0,0 to width-1,height-1; buttons and
            // lines name it as their parent by this number.
            rgnContainer.SetNumber((byte)(ButtonRegion.ContainerRegion + 1));
            rgnContainer.SetX1(0);
            rgnContainer.SetX2((ushort)(displayInfo.GetWidth() - 1));
            rgnContainer.SetY1(0);
            rgnContainer.SetY2((ushort)(displayInfo.GetHeight() - 1));
            rgnContainer.SetVisible(true);
            rgnContainer.SetColorBackground(Color.White);
            rgnContainer.SetColorForeground(Color.Black);
            rgnContainer.SetDecode(true);
            rgnContainer.SetInkEnabled(true);
            rgnContainer.SetVisible(true);
            regions[(int)ButtonRegion.ContainerRegion] = rgnContainer;
            regionTaint[(int)ButtonRegion.ContainerRegion] = true;

            // Disable the display
            var rgnDisplay = new RegionNull();
            // Puts a null region into the lock-screen slot, replacing any lock screen left by
            // LockDevice.
            rgnDisplay.SetNumber((byte)(ButtonRegion.LockScreen + 1));
            regions[(int)ButtonRegion.LockScreen] = rgnDisplay;
            regionTaint[(int)ButtonRegion.LockScreen] = true;

            // These seeds are the opposite of the states set after the buttons are built, so each
            // later SetButtonState sees a change and actually applies it. If buttons are off, the
            // seeds stay unchanged.
            buttonStates[Button.Accept] = ButtonState.Invisible;
            buttonStates[Button.Clear] = ButtonState.Invisible;
            buttonStates[Button.Next] = ButtonState.Enabled;
            buttonStates[Button.Previous] = ButtonState.Enabled;

            // buttons
            if (DisplayButtons)
            {
                // Buttons are laid out right to left, each 7 character cells wide with a one-cell
                // gap. Example with text width 8 and display width 320: size 56, Accept at 262,
                // Clear at 198, Next at 134, Prev at 70.
                var buttonSize = ("Accept".Length + 1) * displayInfo.GetTextWidth();
                var rightX = displayInfo.GetWidth() - buttonSize - 2;
                var leftX = rightX - buttonSize - displayInfo.GetTextWidth();
                var leftLeftX = leftX - buttonSize - displayInfo.GetTextWidth();
                var leftLeftLeftX = leftLeftX - buttonSize - displayInfo.GetTextWidth();

                var rgnAccept = new RegionButton();
                rgnAccept.SetNumber((byte)(ButtonRegion.AcceptRegion + 1));
                rgnAccept.SetX1((ushort)rightX);
                rgnAccept.SetCaption("Accept");
                regions[(int)ButtonRegion.AcceptRegion] = rgnAccept;
                regionTaint[(int)ButtonRegion.AcceptRegion] = true;

                var rgnClear = new RegionButton();
                rgnClear.SetNumber((byte)(ButtonRegion.ClearRegion + 1));
                rgnClear.SetX1((ushort)leftX);
                rgnClear.SetClearOnSelect(true);
                rgnClear.SetCaption("Clear");
                regions[(int)ButtonRegion.ClearRegion] = rgnClear;
                regionTaint[(int)ButtonRegion.ClearRegion] = true;

                var rgnNext = new RegionButton();
                rgnNext.SetNumber((byte)(ButtonRegion.NextRegion + 1));
                rgnNext.SetX1((ushort)leftLeftX);
                rgnNext.SetCaption("Next");
                regions[(int)ButtonRegion.NextRegion] = rgnNext;
                regionTaint[(int)ButtonRegion.NextRegion] = true;

                var rgnPrev = new RegionButton();
                rgnPrev.SetNumber((byte)(ButtonRegion.PreviousRegion + 1));
                rgnPrev.SetX1((ushort)leftLeftLeftX);
                rgnPrev.SetCaption("Prev");
                regions[(int)ButtonRegion.PreviousRegion] = rgnPrev;
                regionTaint[(int)ButtonRegion.PreviousRegion] = true;

                foreach (var button in new[] { rgnAccept, rgnClear, rgnNext, rgnPrev })
                {
                    button.SetY1(0);
                    // The height is 1.75 text lines; with a text height of 16 this gives 16 + 12 =
                    // 28.
                    button.SetY2((ushort)(displayInfo.GetTextHeight() + (displayInfo.GetTextHeight() / 4.0 * 3))); // height in text lines
                    button.SetX2((ushort)(button.GetX1() + buttonSize)); // width in character cells
                    button.SetColorBackground(Color.White);
                    button.SetColorForeground(Color.Black);
                    button.SetVisible(true);
                    button.SetDecode(true);
                    button.SetEnabled(true);
                    button.SetConfirmOnSelect(true);
                    button.SetHighlightOnSelect(true);
                    button.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                    button.SetHasFrame(true);
                }

                // Accept and Clear start out usable; Next and Prev stay hidden until a caller
                // shows them.
                SetButtonState(Button.Accept, ButtonState.Enabled);
                SetButtonState(Button.Clear, ButtonState.Enabled);
                SetButtonState(Button.Next, ButtonState.Invisible);
                SetButtonState(Button.Previous, ButtonState.Invisible);
            }

            // underline
            if (DisplaySigLine)
            {
                var rgnSigLineUnderline = new RegionLine();
                rgnSigLineUnderline.SetNumber((byte)(LineRegion.SigLineUnderline + 1));
                // The Underline* and Cross* values are scaled by the display size, so 0.1 on a
                // 320-pixel width gives x = 32.
                rgnSigLineUnderline.SetX1((ushort)(UnderlineLeft * displayInfo.GetWidth()));
                rgnSigLineUnderline.SetY1((ushort)(UnderlineHeight * displayInfo.GetHeight()));
                rgnSigLineUnderline.SetX2((ushort)(UnderlineRight * displayInfo.GetWidth()));
                rgnSigLineUnderline.SetY2((ushort)(UnderlineHeight * displayInfo.GetHeight()));
                rgnSigLineUnderline.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.SigLineUnderline] = rgnSigLineUnderline;
                regionTaint[(int)LineRegion.SigLineUnderline] = true;

                // The two cross lines run corner to corner in opposite directions, from top-left
                // to bottom-right and from bottom-left to top-right, forming an X.
                var rgnSigLineX1 = new RegionLine();
                rgnSigLineX1.SetNumber((byte)(LineRegion.SigLineX1 + 1));
                rgnSigLineX1.SetX1((ushort)(CrossLeft * displayInfo.GetWidth()));
                rgnSigLineX1.SetY1((ushort)(CrossTop * displayInfo.GetHeight()));
                rgnSigLineX1.SetX2((ushort)(CrossRight * displayInfo.GetWidth()));
                rgnSigLineX1.SetY2((ushort)(CrossBottom * displayInfo.GetHeight()));
                rgnSigLineX1.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.SigLineX1] = rgnSigLineX1;
                regionTaint[(int)LineRegion.SigLineX1] = true;

                var rgnSigLineX2 = new RegionLine();
                rgnSigLineX2.SetNumber((byte)(LineRegion.SigLineX2 + 1));
                rgnSigLineX2.SetX1((ushort)(CrossLeft * displayInfo.GetWidth()));
                rgnSigLineX2.SetY1((ushort)(CrossBottom * displayInfo.GetHeight()));
                rgnSigLineX2.SetX2((ushort)(CrossRight * displayInfo.GetWidth()));
                rgnSigLineX2.SetY2((ushort)(CrossTop * displayInfo.GetHeight()));
                rgnSigLineX2.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.SigLineX2] = rgnSigLineX2;
                regionTaint[(int)LineRegion.SigLineX2] = true;
            }

            if (DisplayBox)
            {
                // The four box edges share the BoxLeft, BoxRight, BoxTop and BoxBottom
                // coordinates, so the corners meet exactly.
                var rgnBoxTopLine = new RegionLine();
                rgnBoxTopLine.SetNumber((byte)(LineRegion.BoxTopLine + 1));
                rgnBoxTopLine.SetX1((ushort)(BoxLeft * displayInfo.GetWidth()));
                rgnBoxTopLine.SetY1((ushort)(BoxTop * displayInfo.GetHeight()));
                rgnBoxTopLine.SetX2((ushort)(BoxRight * displayInfo.GetWidth()));
                rgnBoxTopLine.SetY2((ushort)(BoxTop * displayInfo.GetHeight()));
                rgnBoxTopLine.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.BoxTopLine] = rgnBoxTopLine;
                regionTaint[(int)LineRegion.BoxTopLine] = true;

                var rgnBoxBottomLine = new RegionLine();
                rgnBoxBottomLine.SetNumber((byte)(LineRegion.BoxBottomLine + 1));
                rgnBoxBottomLine.SetX1((ushort)(BoxLeft * displayInfo.GetWidth()));
                rgnBoxBottomLine.SetY1((ushort)(BoxBottom * displayInfo.GetHeight()));
                rgnBoxBottomLine.SetX2((ushort)(BoxRight * displayInfo.GetWidth()));
                rgnBoxBottomLine.SetY2((ushort)(BoxBottom * displayInfo.GetHeight()));
                rgnBoxBottomLine.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.BoxBottomLine] = rgnBoxBottomLine;
                regionTaint[(int)LineRegion.BoxBottomLine] = true;

                var rgnBoxLeftLine = new RegionLine();
                rgnBoxLeftLine.SetNumber((byte)(LineRegion.BoxLeftLine + 1));
                rgnBoxLeftLine.SetX1((ushort)(BoxLeft * displayInfo.GetWidth()));
                rgnBoxLeftLine.SetY1((ushort)(BoxTop * displayInfo.GetHeight()));
                rgnBoxLeftLine.SetX2((ushort)(BoxLeft * displayInfo.GetWidth()));
                rgnBoxLeftLine.SetY2((ushort)(BoxBottom * displayInfo.GetHeight()));
                rgnBoxLeftLine.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.BoxLeftLine] = rgnBoxLeftLine;
                regionTaint[(int)LineRegion.BoxLeftLine] = true;

                var rgnBoxRightLine = new RegionLine();
                rgnBoxRightLine.SetNumber((byte)(LineRegion.BoxRightLine + 1));
                rgnBoxRightLine.SetX1((ushort)(BoxRight * displayInfo.GetWidth()));
                rgnBoxRightLine.SetY1((ushort)(BoxTop * displayInfo.GetHeight()));
                rgnBoxRightLine.SetX2((ushort)(BoxRight * displayInfo.GetWidth()));
                rgnBoxRightLine.SetY2((ushort)(BoxBottom * displayInfo.GetHeight()));
                rgnBoxRightLine.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.BoxRightLine] = rgnBoxRightLine;
                regionTaint[(int)LineRegion.BoxRightLine] = true;
            }

            // This writes index 15, so the pad must report at least 16 regions.
            regions[(int)LineRegion.BoxRightLine + 1] = new RegionNull(); // ZenroNor.dll is 0 indexed unlike the documentation
            regions[(int)LineRegion.BoxRightLine + 1].SetNumber((byte)(LineRegion.BoxRightLine + 2));
            regionTaint[(int)LineRegion.BoxRightLine + 1] = true;
            ApplyRegions();
        }

        /// <summary>
        /// With buttons turned off, a 1×1 rectangle at -10,-10 is returned, which lies outside the
        /// display, instead of null.
        /// </summary>
        public override Rectangle? GetButtonPosition(Button button)
        {
            if (DisplayButtons)
            {
                var index = GetRegionIndex(button);
                if (index == null)
                    return null;
                var btn = (RegionButton)regions[(int)index];
                return new Rectangle(btn.GetX1(), btn.GetY1(), btn.GetX2() - btn.GetX1(), btn.GetY2() - btn.GetY1());
            }
            return new Rectangle(-10, -10, 1, 1);
        }

        /// <summary>
        /// Does nothing while buttons are off or the stored state already matches; otherwise it
        /// records the state and flags the region. Nothing is sent until ApplyRegions.
        /// </summary>
        public override void SetButtonState(Button button, ButtonState state)
        {
            if (DisplayButtons && buttonStates[button] != state)
            {
                buttonStates[button] = state;
                var buttonIndex = GetRegionIndex(button);
                if (buttonIndex != null)
                {
                    var aButton = (RegionButton)regions[(int)buttonIndex];
                    regionTaint[(int)buttonIndex] = true;
                    switch (state)
                    {
                        case ButtonState.Enabled:
                            aButton.SetEnabled(true);
                            aButton.SetVisible(true);
                            aButton.SetDecode(true);
                            aButton.SetHighlightOnSelect(true);
                            aButton.SetHasFrame(true);
                            aButton.SetColorForeground(Color.Black);
                            break;
                        case ButtonState.Disabled:
                            aButton.SetEnabled(false);
                            aButton.SetVisible(true);
                            aButton.SetDecode(false);

                            aButton.SetHasFrame(true);
                            // On a display with colour depth below 2 a grey caption cannot be
                            // shown, so a disabled button loses its frame to look different from
                            // an enabled one.
                            if (displayInfo.GetColorDepth() < 2)
                            {
                                // black and white device
                                aButton.SetHasFrame(false);
                                aButton.SetColorForeground(Color.Black);
                            }
                            else
                            {
                                aButton.SetHasFrame(true);
                                aButton.SetColorForeground(Color.FromArgb(160, 160, 160));
                            }
                            break;
                        // Any state other than Enabled or Disabled hides the button and stops it
                        // from responding.
                        default: // invisible
                            aButton.SetEnabled(false);
                            aButton.SetVisible(false);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each of the four buttons to its slot; for any other value it returns null, which
        /// callers treat as no region.
        /// </summary>
        private static ButtonRegion? GetRegionIndex(Button button)
        {
            switch (button)
            {
                case Button.Accept:
                    return ButtonRegion.AcceptRegion;
                case Button.Clear:
                    return ButtonRegion.ClearRegion;
                case Button.Next:
                    return ButtonRegion.NextRegion;
                case Button.Previous:
                    return ButtonRegion.PreviousRegion;
                default:
                    return null;
            }
        }

        public override void HandleButtonPress(int btn)
        {
            // The pad reports region numbers, so subtracting 1 gives the index: region 3 maps to
            // AcceptRegion (2). Presses on regions that are not buttons are ignored.
            switch ((ButtonRegion)btn - 1)
            {
                case ButtonRegion.AcceptRegion:
                    log.Info("=>HandleButtonPress() Accept");
                    Parent.OnAccept();
                    break;
                case ButtonRegion.ClearRegion:
                    log.Info("=>HandleButtonPress() Clear");
                    Parent.OnClear();
                    break;
                case ButtonRegion.NextRegion:
                    log.Info("=>HandleButtonPress() Next");
                    Parent.OnNext();
                    break;
                case ButtonRegion.PreviousRegion:
                    log.Info("=>HandleButtonPress() Prev");
                    Parent.OnPrevious();
                    break;
            }
        }

        /// <summary>
        /// Only the four buttons seeded in InitializeDeviceButtons have entries, and any other key
        /// throws.
        /// </summary>
        public override ButtonState GetButtonState(Button button)
        {
            return buttonStates[button];
        }

        /// <summary>
        /// When the screen lock is turned off in configuration, the pad's own default regions are
        /// restored; otherwise the lock screen is shown.
        /// </summary>
        public override void RestoreDefaultRegions()
        {
            if (RegistryConfig.PreventGraffitiBlocker)
            {
                Device.RestoreDefaultRegions();
            }
            else
            {
                LockDevice();
            }
        }

        /// <summary>
        /// Starts at index 1, so entry 0 is left untouched. Each non-null entry is replaced and
        /// sent at once, and its flag is cleared because the pad already holds it.
        /// </summary>
        private void NullifyRegions()
        {
            for (var c = 1; c < regions.Length; c++)
            {
                if (!(regions[c] is RegionNull))
                {
                    var region = new RegionNull();
                    region.SetNumber((byte)(c + 1));
                    regions[c] = region;
                    device.SetRegion(regions[c]);
                    regionTaint[c] = false;
                }
            }
        }

        /// <summary>
        /// Disable the signature capture, show specific text and turn the display backlight off.
        /// </summary>
        private void LockDevice()
        {
            // turn off the display
            if (RegistryConfig.ScreenLockToggleBacklight)
            {
                // Brightness 0 turns the backlight off; EnableCapture sets it back to 100.
                var settings = Device.GetDisplaySettings();
                settings.SetBrightness(0);
                settings.SetSetCommand(1); // or SaveSettingsOnly
                Device.SetDisplaySettings(settings);
            }

            // create a lock screen
            var rgnDisplay = new RegionContainer();
            // Uses the lock-screen slot number 11 and is sent straight to the pad without going
            // through the regions array or regionTaint.
            rgnDisplay.SetNumber((byte)(ButtonRegion.LockScreen + 1));
            rgnDisplay.SetX1(0);
            rgnDisplay.SetX2((ushort)(displayInfo.GetWidth() - 1));
            rgnDisplay.SetY1(0);
            rgnDisplay.SetY2((ushort)(displayInfo.GetHeight() - 1));
            rgnDisplay.SetColorBackground(Color.White);
            rgnDisplay.SetColorForeground(Color.White);
            rgnDisplay.SetDecode(true);
            rgnDisplay.SetInkEnabled(false);
            rgnDisplay.SetVisible(true);
            Device.SetRegion(rgnDisplay);
            // Making the white-on-white container primary hides the signature layout behind a
            // blank, ink-free screen.
            Device.SetPrimaryRegion(rgnDisplay.GetNumber());
            Device.SetRunMode(Device.RunMode.Idle); // goes to the windowed desktop on vista or goes to the windowed desktop after three seconds on XP

            // write the text on the display
            var display = Device.GetDisplayInfo();
            var text = RegistryConfig.GraffitiBlockerText;
            // Centres the text on both axes: with a display height of 64 and a text height of 16,
            // y = 24, and x is half the width with centre alignment.
            if (display.GetHeight() != 0)
            {
                var x = (uint)display.GetWidth() / 2;
                var y = (uint)(display.GetHeight() - (int)device.GetTextHeight(text)) / 2;
                device.DrawText(text, x, y, Device.DeviceTextAlign.Center, false);
            }
            else
            {
                // With a reported height of 0, a 240×64 idle window is assumed and the text is
                // centred there by hand using left alignment.
                var x = (240 - device.GetTextWidth(text)) / 2;
                // this idle window is 64 pixels high
                var y = (64 - device.GetTextHeight(text)) / 2;
                device.DrawText(text, x, y, Device.DeviceTextAlign.Left, false);
            }
        }
    }
}
