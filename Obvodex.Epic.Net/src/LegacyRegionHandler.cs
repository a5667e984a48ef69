/*
 * Drives a legacy signature pad through numbered device regions, keeping a local copy of each
 * region plus a taint flag that marks what still has to be sent. Setting Device reads the pad's
 * regions and display info, nulls every region after index 0, builds the container, software
 * buttons and optional signature line, then idles the display. The other methods edit the local
 * regions, flag them, and call ApplyRegions, which sends only the flagged regions and then redraws
 * the cached signature and text from the base class. Button presses come back as region numbers
 * and are passed to Parent through the dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using ZenroNor;
using Point=System.Drawing.Point;
using Rectangle=System.Drawing.Rectangle;
using Region=ZenroNor.Region;
using TalveTec;

namespace Obvodex.Epic.Net
{
	/// <summary>
	/// Region management for legacy non-EEP devices.
	/// </summary>
	class LegacyRegionHandler : AbstractRegionHandler
	{
		/// <summary>
		/// Own copy of the dialog, because the base class keeps its reference private.
		/// </summary>
		private readonly SignatureDialog dialog;
		/// <summary>
		/// Filled by InitializeDeviceButtons; until then GetButtonState and SetButtonState throw
		/// KeyNotFoundException, because both index this dictionary directly.
		/// </summary>
		private readonly Dictionary<Button,ButtonState> buttonStates = new Dictionary<Button, ButtonState>();

        /// <summary>
		/// The regions for this device.
		/// </summary>
		private Region[] regions;

        /// <summary>
        /// Keeps track of what regions need to be updated.
        /// </summary>
        private bool[] regionTaint;

        /// <summary>
        /// Keeps track of the display information, such as colour depth, resolution, and text size.
        /// </summary>
        private Display displayInfo;

        /// <summary>
		/// The device this region handler is handling for.
		/// </summary>
		private Device device;

		/// <summary>
		/// The base constructor gets the same dialog; Device must be set before anything other than
		/// dialog actions.
		/// </summary>
		public LegacyRegionHandler(SignatureDialog dialog) : base(dialog)
		{
			this.dialog = dialog;
		}

		public override Device Device { 
            get { return device; } 
            set 
            { 
                // The field is assigned first because InitializeDeviceButtons reads the Device
                // property; value must be non-null, since GetRegions is called on it.
                device = value;
                regions = device.GetRegions();
                // One flag per region index, all false, so nothing is resent until a region is
                // rebuilt or edited.
                regionTaint = new bool[regions.Length];
                displayInfo = device.GetDisplayInfo();
                // The dialog gets the pad's pixel size and coordinate range so the strokes it
                // receives can be scaled to the display.
                dialog.DisplaySize = new SerializedDisplaySize(displayInfo.GetWidth(), displayInfo.GetHeight());
                dialog.Range = new SerializedRange(device.GetCoordinateRange());

                // Order matters: old regions are cleared on the pad before the new layout is
                // built, and the display is left idle until EnableDisplay(true).
                NullifyRegions();
                InitializeDeviceButtons();
                EnableDisplay(false);
            } 
        }

        /// <summary>
        /// The display width for the device.
        /// </summary>
        public override int DeviceWidth { get { return displayInfo.GetWidth(); } }

        /// <summary>
        /// The display height for the device.
        /// </summary>
        public override int DeviceHeight { get { return displayInfo.GetHeight(); } }

	    #region Device Control

        /// <summary>
        /// Applies changes to regions to the device
        /// </summary>
        /// <remarks>
        /// Many of these settings will be stored locally, and will only take effect
        /// once ApplyRegions() has been called.
        ///
        /// This method redraws the cached signature and user interface strings.
        /// </remarks>
        public override void ApplyRegions()
        {
            // Only flagged regions are sent, and each flag is cleared after its send, so repeated
            // calls with no edits send no regions.
            for (var i = 0; i < regions.Length; i++)
			{
				if (regionTaint[i])
				{
					device.SetRegion(regions[i]);
					regionTaint[i] = false;
				}
			}
			
			// Drawing comes after the regions are sent, so the cached image and text are written
			// onto the layout just sent.
			ShowCachedSignature();
            WriteDisplayText();
        }

        /// <summary>
        /// Enables or disables signature capture.
        /// </summary>
        /// <param name="enabled">whether to enable it</param>
        public override void EnableCapture(bool enabled)
        {
            // Accept is set to Enabled and then EnableInk runs; with enabled false, EnableInk sets
            // it straight back to Disabled.
            dialog.AcceptDeviceCoordinates(enabled);
            SetButtonState(Button.Accept, ButtonState.Enabled);
            EnableInk(enabled);
        }

        /// <summary>
        /// Enables or disables display.
        /// </summary>
        public override void EnableDisplay(bool enabled)
        {
            device.SetRunMode(enabled ? Device.RunMode.RunWinServer1 : Device.RunMode.Idle);
            if (enabled)
            {
                // The container is region number 2 (ContainerRegion 1 plus one); 0 is used as the
                // primary region while idle.
                device.SetPrimaryRegion((byte)(ButtonRegion.ContainerRegion + 1));
            }
            else
            {
                device.SetPrimaryRegion(0);
            }
        }


        /// <summary>
        /// Enables or disables signature capture
        /// </summary>
        /// <param name="enabled">whether to enable it</param>
        public override void EnableInk(bool enabled)
        {
            if (!enabled)
            {
                // Accept cannot be pressed while ink is off.
                SetButtonState(Button.Accept, ButtonState.Disabled);
            }
            var container = (RegionContainer) regions[(int) ButtonRegion.ContainerRegion];
            // The container and every region drawn over it are flagged only when the ink setting
            // actually changes; ApplyRegions still runs either way, so the signature and text are
            // redrawn each call.
            if (container.IsInkEnabled() != enabled)
            {
                container.SetInkEnabled(enabled);
                regionTaint[(int) ButtonRegion.ContainerRegion] = true;
                regionTaint[(int) ButtonRegion.ClearRegion] = true;
                regionTaint[(int) ButtonRegion.NextRegion] = true;
                regionTaint[(int) ButtonRegion.PreviousRegion] = true;
                regionTaint[(int) LineRegion.SigLineUnderline] = true;
                regionTaint[(int) LineRegion.SigLineX1] = true;
                regionTaint[(int) LineRegion.SigLineX2] = true;
                regionTaint[(int) ButtonRegion.AcceptRegion] = true;
            }
			ApplyRegions();
        }

        [SuppressMessage("Microsoft.Mobility", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToUpper")]
	    [SuppressMessage("Microsoft.Mobility", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.ToUpper")]
	    public override void InitializeDeviceButtons()
        {
            // With SwitchBacklight on, brightness goes to 100 here; LockDevice sets it to 0.
            if (RegistryConfig.SwitchBacklight)
		    {
			    //Set Display Settings to on
			    DisplaySettings ds = Device.GetDisplaySettings();
			    ds.SetBrightness(100);
			    ds.SetSetCommand(1);
			    Device.SetDisplaySettings(ds);
		    }

            // The pad is put in its running mode while regions are built; the Device setter
            // returns it to idle afterwards through EnableDisplay(false).
            Device.SetRunMode(Device.RunMode.RunWinServer1);

            // Registry settings are copied into the base properties, which decide below whether
            // buttons and the signature line are built.
            DisplayButtons = RegistryConfig.EnableButtons;
            DisplaySigLine = RegistryConfig.EnableLine;

		    #region Container
		    var container = new RegionContainer();
		    // Region numbers are the enum value plus one while the array index is the enum value,
		    // so index 1 holds region number 2.
		    container.SetNumber((byte)(ButtonRegion.ContainerRegion + 1));
		    container.SetX1(0);
		    // The container spans the whole display, from 0 to width - 1 and 0 to height - 1.
		    container.SetX2((ushort) (displayInfo.GetWidth() - 1));
		    container.SetY1(0);
		    container.SetY2((ushort) (displayInfo.GetHeight() - 1));
		    container.SetVisible(true);
		    container.SetColorBackground(Color.White);
		    container.SetColorForeground(Color.Black);
		    container.SetDecode(true);
		    container.SetInkEnabled(true);
		    container.SetVisible(true);
		    regions[(int) ButtonRegion.ContainerRegion] = container;
		    regionTaint[(int) ButtonRegion.ContainerRegion] = true;
		    #endregion

		    #region NullRegions
		    var nullRegion = new RegionNull();
		    // The lock-screen slot at index 10 is numbered 11, the same number LockDevice later
		    // gives its container.
		    nullRegion.SetNumber((byte)(ButtonRegion.LockScreen + 1));
		    regions[(int) ButtonRegion.LockScreen] = nullRegion;
		    regionTaint[(int) ButtonRegion.LockScreen] = true;
		    #endregion

            // Accept and Clear are reset to Invisible and Next and Previous to Invalid before the
            // buttons are built. SetButtonState only updates a region when the state changes, so
            // the Enabled and Invisible calls below all take effect.
            buttonStates[Button.Accept] = ButtonState.Invisible;
            buttonStates[Button.Clear] = ButtonState.Invisible;
            buttonStates[Button.Next] = ButtonState.Invalid;
            buttonStates[Button.Previous] = ButtonState.Invalid;

		    #region Buttons
            // When buttons are off, no button regions are built and SetButtonState leaves both the
            // regions and the local states alone.
            if (DisplayButtons)
            {
                // Calculates a ~reasonable button size based on the lengths of the strings
                var buttonWidth = ("Accept".Length + 1) * displayInfo.GetTextWidth();


                // Buttons run right to left, one text width apart. With a 320 px display and 8 px
                // text width: buttonWidth = 7 * 8 = 56, Accept at 320 - 56 - 2 = 262, Clear at 262
                // - 56 - 8 = 198, Next at 134, Previous at 70.
                var xPosAccept = displayInfo.GetWidth() - buttonWidth - 2; // Start it 2px off the right side of the screen
                var xPosClear = xPosAccept - buttonWidth - displayInfo.GetTextWidth();
                var xPosNext = xPosClear - buttonWidth - displayInfo.GetTextWidth();
                var xPosPrevious = xPosNext - buttonWidth - displayInfo.GetTextWidth();

                var accept = new RegionButton();
                accept.SetNumber((byte)(ButtonRegion.AcceptRegion + 1));
                accept.SetX1((ushort) xPosAccept);
                accept.SetCaption("Accept");
                regions[(int) ButtonRegion.AcceptRegion] = accept;
                regionTaint[(int) ButtonRegion.AcceptRegion] = true;

                var clear = new RegionButton();
                clear.SetNumber((byte)(ButtonRegion.ClearRegion + 1));
                clear.SetX1((ushort) xPosClear);
                // Clear is the only button that clears the ink on the pad when selected.
                clear.SetClearOnSelect(true);
                clear.SetCaption("Clear");
                regions[(int) ButtonRegion.ClearRegion] = clear;
                regionTaint[(int) ButtonRegion.ClearRegion] = true;

                var next = new RegionButton();
                next.SetNumber((byte)(ButtonRegion.NextRegion + 1));
                next.SetX1((ushort) xPosNext);
                next.SetCaption("Next");
                regions[(int) ButtonRegion.NextRegion] = next;
                regionTaint[(int) ButtonRegion.NextRegion] = true;

                var previous = new RegionButton();
                previous.SetNumber((byte)(ButtonRegion.PreviousRegion + 1));
                previous.SetX1((ushort) xPosPrevious);
                previous.SetCaption("Prev");
                regions[(int) ButtonRegion.PreviousRegion] = previous;
                regionTaint[(int) ButtonRegion.PreviousRegion] = true;

                foreach (var button in new[] {accept, clear, next, previous})
                {
                    button.SetY1(0);
                    // Height is text height times 1.75; with 16 px text, 16 + 16/4*3 = 28.
                    button.SetY2(
                        (ushort)
                        (displayInfo.GetTextHeight() + ((double) displayInfo.GetTextHeight())/4*3));
                    button.SetX2((ushort) (button.GetX1() + buttonWidth));
                    button.SetColorBackground(Color.White);
                    button.SetColorForeground(Color.Black);
                    button.SetVisible(true);
                    button.SetDecode(true);
                    button.SetEnabled(true);
                    button.SetConfirmOnSelect(true);
                    button.SetHighlightOnSelect(true);
                    // Every button sits inside the container region (number 2).
                    button.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                    button.SetHasFrame(true);
                }
                // States were reset above, so each of these calls differs from the stored state
                // and reconfigures its region.
                SetButtonState(Button.Accept, ButtonState.Enabled);
                SetButtonState(Button.Clear, ButtonState.Enabled);
                // Next and Previous are built but start hidden.
                SetButtonState(Button.Next, ButtonState.Invisible);
                SetButtonState(Button.Previous, ButtonState.Invisible);
            }
		    #endregion

		    #region Signature Line
            if (DisplaySigLine)
            {
                var line = new RegionLine();
                line.SetNumber((byte)(LineRegion.SigLineUnderline + 1));
                // Positions are fractions of the display from the base constants. On a 320 by 64
                // display the underline runs from x 22 to 318 at y 51.
                line.SetX1((ushort)(UnderlineLeft * displayInfo.GetWidth()));
                line.SetY1((ushort)(UnderlineHeight * displayInfo.GetHeight()));

                line.SetX2((ushort)(UnderlineRight * displayInfo.GetWidth()));
                line.SetY2((ushort)(UnderlineHeight * displayInfo.GetHeight()));
                line.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.SigLineUnderline] = line;
                regionTaint[(int)LineRegion.SigLineUnderline] = true;

                var crossFirstLine = new RegionLine();
                crossFirstLine.SetNumber((byte)(LineRegion.SigLineX1 + 1));
                // The two cross lines share one box (about x 9 to 18, y 44 to 51 at 320 by 64) and
                // run in opposite diagonals, forming an X left of the underline.
                crossFirstLine.SetX1((ushort)(CrossLeft * displayInfo.GetWidth()));
                crossFirstLine.SetY1((ushort)(CrossTop * displayInfo.GetHeight()));
                crossFirstLine.SetX2((ushort)(CrossRight * displayInfo.GetWidth()));
                crossFirstLine.SetY2((ushort)(CrossBottom * displayInfo.GetHeight()));
                crossFirstLine.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.SigLineX1] = crossFirstLine;
                regionTaint[(int)LineRegion.SigLineX1] = true;

                var crossSecondLine = new RegionLine();
                crossSecondLine.SetNumber((byte)(LineRegion.SigLineX2 + 1));
                crossSecondLine.SetX1((ushort)(CrossLeft * displayInfo.GetWidth()));
                crossSecondLine.SetY1((ushort)(CrossBottom * displayInfo.GetHeight()));
                crossSecondLine.SetX2((ushort)(CrossRight * displayInfo.GetWidth()));
                crossSecondLine.SetY2((ushort)(CrossTop * displayInfo.GetHeight()));
                crossSecondLine.SetParent((byte)(ButtonRegion.ContainerRegion + 1));
                regions[(int)LineRegion.SigLineX2] = crossSecondLine;
                regionTaint[(int)LineRegion.SigLineX2] = true;
            }
		    #endregion

		    // The slot at index 9, just below LockScreen, is replaced with a null region numbered
		    // 10 and flagged, so it is cleared on the pad in the apply below.
		    regions[(int)ButtonRegion.LockScreen - 1] = new RegionNull();
		    regions[(int)ButtonRegion.LockScreen - 1].SetNumber((byte)ButtonRegion.LockScreen);

		    regionTaint[(int)ButtonRegion.LockScreen - 1] = true;

            // Sends every region flagged above and draws the cached signature and text.
            ApplyRegions();
    }

        /// <summary>
        /// Gets the position rectangle of a button
        /// </summary>
        /// <param name="button">The button to examine</param>
        /// <returns>The rectangle occupied by the specified button</returns>
        public override Rectangle? GetButtonPosition(Button button)
        {
            // With buttons off, a 1 by 1 rectangle at (-10, -10) is returned instead of null, so
            // callers that take .Value still get a rectangle.
            if (!DisplayButtons)
                return new Rectangle(-10, -10, 1, 1);
            var regionOffset = GetRegionIndex(button);
            if (regionOffset == null)
                return null;
            var buttonRegion = (RegionButton)regions[(int)regionOffset];
            // Width and height are X2 - X1 and Y2 - Y1 from the region's corners.
            return new Rectangle(buttonRegion.GetX1(), buttonRegion.GetY1(), buttonRegion.GetX2() - buttonRegion.GetX1(), buttonRegion.GetY2() - buttonRegion.GetY1());
        }

        /// <summary>
        /// Enum used for internal button representation
        /// </summary>
        private enum ButtonRegion
        {
            /// <summary>
            /// Each value is the array index of a region; the region number on the pad is the value
            /// plus one.
            /// </summary>
            ContainerRegion = 1,
            AcceptRegion = 2,
            ClearRegion = 3,
            NextRegion = 4,
            PreviousRegion = 5,
            LockScreen = 10
        }

        /// <summary>
        /// Enum used for internal line representation
        /// </summary>
        private enum LineRegion
        {
            /// <summary>
            /// These share the region array with ButtonRegion, using indexes 6 to 8.
            /// </summary>
            SigLineUnderline = 6,
            SigLineX1 = 7,
            SigLineX2 = 8
        }

        #endregion

        #region Interface Actions

        /// <summary>
        /// Sets the state of a button
        /// </summary>
        /// <param name="button">The button to modify</param>
        /// <param name="state">The new state for the button</param>
        public override void SetButtonState(Button button, ButtonState state)
        {
            // Work is done only for a real change, so setting the same state twice flags nothing
            // for resend.
            if (DisplayButtons && buttonStates[button] != state)
            {
                buttonStates[button] = state;
                var regionOffset = GetRegionIndex(button);
                // Only Accept, Clear, Next and Previous map to regions; any other button only has
                // its stored state updated.
                if (regionOffset.HasValue)
                {
                    var buttonRegion = (RegionButton)regions[(int)regionOffset];
                    // The region is flagged here and reaches the pad on the next ApplyRegions.
                    regionTaint[(int)regionOffset] = true;

                    switch (state)
                    {
                        case ButtonState.Enabled:
                            buttonRegion.SetEnabled(true);
                            buttonRegion.SetVisible(true);
                            buttonRegion.SetDecode(true);
                            buttonRegion.SetHighlightOnSelect(true);
                            buttonRegion.SetHasFrame(true);
                            buttonRegion.SetColorForeground(Color.Black);
                            break;
                        case ButtonState.Disabled:
                            {
                                buttonRegion.SetEnabled(false);
                                buttonRegion.SetVisible(true);
                                buttonRegion.SetDecode(false);
                                buttonRegion.SetHasFrame(true);

                                // On a display with colour depth below 2 the disabled button drops
                                // its frame and stays black; otherwise it keeps the frame and is
                                // drawn grey (160, 160, 160).
                                if (displayInfo.GetColorDepth() < 2)
                                {
                                    buttonRegion.SetHasFrame(false);
                                    buttonRegion.SetColorForeground(Color.Black);
                                }
                                else
                                {
                                    buttonRegion.SetHasFrame(true);
                                    buttonRegion.SetColorForeground(Color.FromArgb(160, 160, 160));
                                }
                            }
                            break;
                        case ButtonState.Invisible:
                        // Any state not handled above hides and disables the button the same way
                        // as Invisible.
                        default:
                            buttonRegion.SetEnabled(false);
                            buttonRegion.SetVisible(false);
                            break;
                    }
                }
            }
            // The dialog's buttons are updated every time, even when buttons are off or the state
            // is unchanged.
            dialog.SetButtonState(button, state);
        }

        /// <summary>
        /// Returns null for any button that has no region on the pad.
        /// </summary>
        private static ButtonRegion? GetRegionIndex(Button button)
        {
            switch(button)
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

        /// <summary>
        /// Handles a device button press
        /// </summary>
        /// <param name="btn">The button pressed</param>
        public override void HandleButtonPress(int btn)
        {
            // The pad reports region numbers, so one is subtracted to get the enum value; a press
            // on any other region is ignored.
            switch((ButtonRegion)(btn - 1))
            {
                case ButtonRegion.AcceptRegion:
                    // Each handler is posted through the dialog's BeginInvoke, so this method
                    // returns without waiting for Parent to handle it.
                    dialog.BeginInvoke((Action) delegate { Parent.OnAccept(); });
                    break;
                case ButtonRegion.ClearRegion:
                    dialog.BeginInvoke((Action)delegate { Parent.OnClear(); });
                    break;
                case ButtonRegion.NextRegion:
                    dialog.BeginInvoke((Action)delegate { Parent.OnNext(); });
                    break;
                case ButtonRegion.PreviousRegion:
                    dialog.BeginInvoke((Action)delegate { Parent.OnPrev(); });
                    break;
            }
        }

        /// <summary>
        /// Gets the state of a button
        /// </summary>
        /// <param name="button">The button</param>
        /// <returns>Its state</returns>
        public override ButtonState GetButtonState(Button button)
        {
            return buttonStates[button];
        }

        /// <summary>
        /// Restores the device's original regions.
        /// </summary>
        public override void RestoreDefaultRegions()
        {
            // With the graffiti blocker turned off in the registry, the pad gets its own default
            // regions back; otherwise the lock screen is drawn.
            if (RegistryConfig.PreventGraffitiBlocker)
                Device.RestoreDefaultRegions();
            else
                LockDevice();
        }

        /// <summary>
        /// Makes all regions on the device null.
        /// </summary>
        private void NullifyRegions()
        {
            // Index 0 is skipped. Each replaced region is sent at once and its flag cleared, since
            // it has already reached the pad.
            for (var i = 1; i < regions.Length; i++)
            {
                if (!(regions[i] is RegionNull))
                {
                    var nullRegion = new RegionNull();
                    nullRegion.SetNumber((byte)(i + 1));
                    regions[i] = nullRegion;
                    device.SetRegion(regions[i]);
                    regionTaint[i] = false;
                }
            }
        }

        /// <summary>
        /// Locks the display from user input and clears it. Used when the Grafitti blocker is on.
        /// </summary>
        private void LockDevice()
        {
            if (RegistryConfig.SwitchBacklight)
		    {
			    //Set Display Settings to off
			    DisplaySettings ds = Device.GetDisplaySettings();
                ds.SetBrightness(0);
			    ds.SetSetCommand(1);
			    Device.SetDisplaySettings(ds);
            }

            #region Lock Screen
            var container = new RegionContainer();
            // The lock container is numbered 11, white on white, with ink off, and is made the
            // primary region so it covers the display.
            container.SetNumber((byte)(ButtonRegion.LockScreen + 1));
            container.SetX1(0);
            container.SetX2((ushort)(displayInfo.GetWidth() - 1));
            container.SetY1(0);
            container.SetY2((ushort)(displayInfo.GetHeight() - 1));
            container.SetColorBackground(Color.White);
            container.SetColorForeground(Color.White);
            container.SetDecode(true);
            container.SetInkEnabled(false);
            container.SetVisible(true);
            Device.SetRegion(container);
            Device.SetPrimaryRegion(container.GetNumber());
            #endregion

            // Idle mode is set after the lock region is in place.
            Device.SetRunMode(Device.RunMode.Idle);

            var display = Device.GetDisplayInfo();
            var txt = RegistryConfig.GraffitiBlockerText;

            // A height of 0 means the pad reports no size, so a 240 by 64 display is assumed. With
            // a 120 px wide text, x = (240 - 120) / 2 = 60.
            if (display.GetHeight() == 0)
            {
                /*
                IEp100 is an edge case in the fact that we can't read the device width/height directly,
                However, this device does not have an X in the end-right corner, so we can hard code
                the width/height to 240 x 64, which reapresents the default size of the display
                of the IEp100 device.
                */
                var x = (uint) (240 - Device.GetTextWidth(txt))/2;
                var y = (uint) (64 - Device.GetTextHeight(txt))/2;
                Device.DrawText(txt, x, y, Device.DeviceTextAlign.Left, false);
            }
            else
            {
                // With a reported size the text is drawn centre-aligned at half the width and
                // centred vertically.
                var y = (uint)(display.GetHeight() - Device.GetTextHeight(txt)) / 2;
                Device.DrawText(txt, (uint)display.GetWidth() / 2, y, Device.DeviceTextAlign.Center, false);
            }
        }

	    #endregion
    }
}
