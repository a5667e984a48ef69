/*
 * Drives a signature pad's display layout. Assigning a Device records some pad settings, then
 * builds an ink region covering the whole display, optional Accept/Clear/Next/Prev button regions
 * and optional signature line regions, and uploads them with two numbered screens: a blank one and
 * one that holds those regions. Later button-state or ink changes only edit the cached Region and
 * Screen objects and mark them in regionTaint or screenTaint. ApplyRegions then resends just the
 * marked items while the blank screen is showing, and switches back. Button presses reported by
 * region number are posted through the dialog to Parent, and RestoreDefaultRegions puts back the
 * recorded settings before either restoring the pad's default regions or locking it with a text
 * message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using ZenroNor;
using Region = ZenroNor.Region;
using TalveTec;

namespace Obvodex.Epic.Net
{
    internal class ScreenRegionHandler : AbstractRegionHandler
    {
        /// <summary>
        /// Assigned only through the Device setter, which also builds all regions and screens for
        /// the new pad.
        /// </summary>
        private Device device;
        /// <summary>
        /// Null until a Device is assigned, so DeviceWidth, DeviceHeight and the button layout all
        /// need the setter to have run first.
        /// </summary>
        private Display displayInfo;
        private readonly SignatureDialog dialog;

        /// <summary>
        /// Last state requested for each button, seeded by InitializeDeviceButtons; SetButtonState
        /// compares against it so that repeating a state changes nothing on the pad.
        /// </summary>
        private readonly Dictionary<Button, ButtonState> buttonStates =
            new Dictionary<Button, ButtonState>();
        /// <summary>
        /// Cached ink and button regions by number; the signature line regions are never stored
        /// here, so ApplyRegions cannot resend them.
        /// </summary>
        private readonly Dictionary<ButtonRegion, Region> regions =
            new Dictionary<ButtonRegion, Region>();
        private readonly Dictionary<ButtonScreen, Screen> screens =
            new Dictionary<ButtonScreen, Screen>(); 
        /// <summary>
        /// True for a region that was edited since it was last sent; ApplyRegions sends each true
        /// entry and then resets it to false.
        /// </summary>
        private readonly Dictionary<ButtonRegion, bool> regionTaint =
            new Dictionary<ButtonRegion, bool>(); 

        /// <summary>
        /// Pad region numbers for the underline and the two cross strokes; 15 to 17 follow
        /// ButtonRegion's 10 to 14, so every region added to EpicScreen has a distinct number.
        /// </summary>
        private enum LineRegion
        {
            SigLineUnderline = 15,
            SigLineX1        = 16,
            SigLineX2        = 17
        }

        /// <summary>
        /// Values double as the region numbers sent to the pad, and HandleButtonPress casts a
        /// reported button number straight back to this enum.
        /// </summary>
        private enum ButtonRegion
        {
            InkRegion       = 10,
            AcceptRegion    = 11,
            ClearRegion     = 12,
            NextRegion      = 13,
            PreviousRegion  = 14,
        }

        /// <summary>
        /// Screen numbers, cast to byte for SetActiveScreen and to int for Screen.SetNumber.
        /// </summary>
        private enum ButtonScreen
        {
            BlankScreen = 6,
            EpicScreen  = 7
        }

        /// <summary>
        /// Set when EpicScreen's region list changes, which tells ApplyRegions to upload the whole
        /// screen again.
        /// </summary>
        private bool screenTaint = false;

        public ScreenRegionHandler( SignatureDialog dialog )
            : base( dialog )
        {
            // Kept here as well as in the base so the handler can marshal calls with BeginInvoke
            // and mirror button states into the dialog.
            this.dialog = dialog;
        }

        public override Device Device
        {
            get { return device; }
            set
            {
                device = value;
                this.CheckE30Settings();
                // displayInfo must be read before InitializeDeviceButtons, which sizes every
                // region from it.
                this.displayInfo = this.device.GetDisplayInfo();
                dialog.DisplaySize = new SerializedDisplaySize( displayInfo.GetWidth(), displayInfo.GetHeight() );
                dialog.Range = new SerializedRange(this.device.GetCoordinateRange());
                InitializeDeviceButtons();
                // InitializeDeviceButtons leaves EpicScreen active, so this switches the pad to
                // the blank screen until EnableDisplay(true) is called.
                this.EnableDisplay( false );
            }
        }

        /// <summary>
        /// These flags are written only by CheckE30Settings and read only by RestoreDefaultRegions,
        /// which puts the recorded pad settings back.
        /// </summary>
        private bool e30Device = false;
        private int previousPackets = 0;
        private bool wasCompressed = false;
        private bool wasStreaming = false;
        private bool preambleDisabled = false;

        public override int DeviceWidth { get { return this.displayInfo.GetWidth(); } }
        public override int DeviceHeight { get { return this.displayInfo.GetHeight(); } }

        /// <summary>
        /// Does nothing unless some region or the screen is marked. Otherwise the blank screen is
        /// shown while regions are rewritten, EpicScreen is reactivated, and then the cached
        /// signature and display text are drawn again.
        /// </summary>
        public override void ApplyRegions()
        {
            if ( this.IsTainted() || this.screenTaint )
            {
                Device.SetActiveScreen((byte)ButtonScreen.BlankScreen);

                List<ButtonRegion> updated = new List<ButtonRegion>();

                foreach ( var kvp in this.regionTaint )
                {
                    if ( kvp.Value )
                    {
                        var region = this.regions[kvp.Key];
                        this.Device.SetDeviceRegion( region );
                        updated.Add( kvp.Key );
                    }
                }

                // Flags are cleared in a second pass because writing into regionTaint while
                // enumerating it can make the enumerator throw.
                foreach ( ButtonRegion btn in updated )
                {
                    this.regionTaint[btn] = false;
                }

                if (this.screenTaint)
                {
                    // The screen is uploaded only when its region list changed; region edits alone
                    // do not resend it.
                    this.Device.SetScreen( this.screens[ButtonScreen.EpicScreen] );
                    this.screenTaint = false;
                }

                Device.SetActiveScreen((byte)ButtonScreen.EpicScreen);
                // Blocks the calling thread for 200 ms after switching screens before anything is
                // drawn.
                Thread.Sleep(200);

                this.ShowCachedSignature();
                this.WriteDisplayText();
            }
        }

        /// <summary>
        /// True if any region flag is set; with no regions registered it returns false.
        /// </summary>
        private bool IsTainted()
        {
            foreach (bool value in this.regionTaint.Values)
            {
                if (value)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Accept is enabled first, but EnableInk(false) then sets it Disabled. So
        /// EnableCapture(false) leaves Accept Disabled and EnableCapture(true) leaves it Enabled.
        /// </summary>
        public override void EnableCapture( bool enabled )
        {
            dialog.AcceptDeviceCoordinates(enabled);
            this.SetButtonState(Button.Accept, ButtonState.Enabled);
            this.EnableInk(enabled);
        }

        public override void EnableDisplay( bool enabled )
        {
            // Only switches screens and redraws text; pending region changes are not flushed here.
            Device.SetActiveScreen((byte)
                (enabled ? ButtonScreen.EpicScreen : ButtonScreen.BlankScreen));
            Thread.Sleep(200);
            this.WriteDisplayText();
        }

        /// <summary>
        /// Turning ink off also disables Accept. ApplyRegions runs even when the ink flag did not
        /// change, so any button changes already marked by SetButtonState are flushed as well.
        /// </summary>
        public override void EnableInk( bool enabled )
        {
            if ( ! enabled )
            {
                this.SetButtonState( Button.Accept, ButtonState.Disabled );
            }

            // This cast holds because InitializeDeviceButtons stores a RegionContainer under
            // InkRegion.
            RegionContainer container = (RegionContainer)this.regions[ButtonRegion.InkRegion];
            if (container.IsInkEnabled() != enabled)
            {
                container.SetInkEnabled(enabled);
                this.regionTaint[ButtonRegion.InkRegion] = true;
            }

            ApplyRegions();
        }

        public override void HandleButtonPress( int btn )
        {
            // Numbers other than the four button regions, including InkRegion, are ignored.
            // BeginInvoke posts each call to the dialog's thread and returns without waiting for
            // it.
            switch ( (ButtonRegion)btn )
            {
                case ButtonRegion.AcceptRegion:
                    dialog.BeginInvoke(new Action( () => this.Parent.OnAccept() ));
                    break;
                case ButtonRegion.ClearRegion:
                    dialog.BeginInvoke(new Action(() => this.Parent.OnClear()));
                    break;
                case ButtonRegion.NextRegion:
                    dialog.BeginInvoke(new Action(() => this.Parent.OnNext()));
                    break;
                case ButtonRegion.PreviousRegion:
                    dialog.BeginInvoke(new Action(() => this.Parent.OnPrev()));
                    break;
            }
        }

        /// <summary>
        /// Rebuilds every region and both screens from scratch and sends them directly. Because the
        /// taint flags set here are not cleared, the next ApplyRegions sends the ink and button
        /// regions once more.
        /// </summary>
        public override void InitializeDeviceButtons()
        {
            if (RegistryConfig.SwitchBacklight)
            {
                // Sets full brightness when backlight switching is configured; LockDevice sets it
                // back to 0.
                DisplaySettings ctrlDisplay = Device.GetDisplaySettings();
                ctrlDisplay.SetBrightness(100);
                ctrlDisplay.SetSetCommand(1);
                Device.SetDisplaySettings(ctrlDisplay);
            }

            this.Device.SetRunMode( Device.RunMode.RunWinServer1 );   // Zenronor mode - allows us to send screens

            this.DisplayButtons = RegistryConfig.EnableButtons;
            this.DisplaySigLine = RegistryConfig.EnableLine;

            RegionContainer ink = new RegionContainer();
            ink.SetNumber( (byte)ButtonRegion.InkRegion );
            ink.SetX1(0);
            // The ink region spans the whole display; on a 320×240 display X2 = 319 and Y2 = 239,
            // because the last pixel index is one less than the size.
            ink.SetX2((ushort)(this.displayInfo.GetWidth() - 1));
            ink.SetY1(0);
            ink.SetY2((ushort)(this.displayInfo.GetHeight() - 1));
            ink.SetVisible( true );
            ink.SetColorBackground( Color.White );
            ink.SetColorForeground( Color.Black );
            ink.SetDecode( true );
            ink.SetInkEnabled( true );
            ink.SetVisible( true );
            ink.SetOutputToHost( true );

            this.regions[ButtonRegion.InkRegion] = ink;
            this.regionTaint[ButtonRegion.InkRegion] = true;

            Screen blank = new Screen();
            blank.SetNumber( (int)ButtonScreen.BlankScreen );

            Screen epic = new Screen();
            epic.SetNumber( (int)ButtonScreen.EpicScreen );
            epic.AddRegion((int)ButtonRegion.InkRegion);

            this.screens[ButtonScreen.BlankScreen] = blank;
            this.screens[ButtonScreen.EpicScreen] = epic;

            // Accept and Clear start invisible and Next and Previous invalid, so every
            // SetButtonState call below counts as a change and reaches the regions and the screen.
            buttonStates[Button.Accept] = ButtonState.Invisible;
            buttonStates[Button.Clear] = ButtonState.Invisible;
            buttonStates[Button.Next] = ButtonState.Invalid;
            buttonStates[Button.Previous] = ButtonState.Invalid;

            // Without buttons, regions holds only the ink region, and SetButtonState skips all
            // region work.
            if (this.DisplayButtons)
            {
                // All four buttons share the width of "Accept" plus one character and are laid out
                // right to left, one character apart. With a text width of 8 and a display width
                // of 320, buttonWidth = 7 × 8 = 56, Accept = 320 − 56 − 2 = 262, Clear = 262 − 56
                // − 8 = 198, Next = 134 and Previous = 70.
                int buttonWidth = ("Accept".Length + 1) * displayInfo.GetTextWidth();
                int xPosAccept = displayInfo.GetWidth() - buttonWidth - 2;
                int xPosClear = xPosAccept - buttonWidth - displayInfo.GetTextWidth();
                int xPosNext = xPosClear - buttonWidth - displayInfo.GetTextWidth();
                int xPosPrevious = xPosNext - buttonWidth - displayInfo.GetTextWidth();

                // Create buttons
                RegionButton acceptButton = new RegionButton();
                acceptButton.SetNumber((byte)ButtonRegion.AcceptRegion);
                acceptButton.SetX1((ushort)xPosAccept);
                acceptButton.SetCaption("Accept");
                regions[ButtonRegion.AcceptRegion] = acceptButton;
                regionTaint[ButtonRegion.AcceptRegion] = true;

                RegionButton clearButton = new RegionButton();
                clearButton.SetNumber((byte)ButtonRegion.ClearRegion);
                clearButton.SetX1((ushort)xPosClear);
                clearButton.SetClearOnSelect(true);
                clearButton.SetCaption("Clear");
                regions[ButtonRegion.ClearRegion] = clearButton;
                regionTaint[ButtonRegion.ClearRegion] = true;

                RegionButton nextButton = new RegionButton();
                nextButton.SetNumber((byte)ButtonRegion.NextRegion);
                nextButton.SetX1((ushort)xPosNext);
                nextButton.SetCaption("Next");
                regions[ButtonRegion.NextRegion] = nextButton;
                regionTaint[ButtonRegion.NextRegion] = true;

                RegionButton prevButton = new RegionButton();
                prevButton.SetNumber((byte)ButtonRegion.PreviousRegion);
                prevButton.SetX1((ushort)xPosPrevious);
                prevButton.SetCaption("Prev");
                regions[ButtonRegion.PreviousRegion] = prevButton;
                regionTaint[ButtonRegion.PreviousRegion] = true;

                foreach (RegionButton button in new[]
                {
                    acceptButton,
                    clearButton,
                    nextButton,
                    prevButton
                })
                {
                    button.SetY1(0);
                    // Height is 1.75 text lines, truncated: a text height of 16 gives 16 + 12 =
                    // 28. X2 adds the shared width, so Accept spans 262 to 318.
                    button.SetY2((ushort)(displayInfo.GetTextHeight() + (displayInfo.GetTextHeight() / 4d * 3d)));
                    button.SetX2((ushort)(button.GetX1() + buttonWidth));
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
                epic.AddRegion((int)ButtonRegion.AcceptRegion);
                epic.AddRegion((int)ButtonRegion.ClearRegion);
                epic.AddRegion((int)ButtonRegion.NextRegion);
                epic.AddRegion((int)ButtonRegion.PreviousRegion);

                this.SetButtonState(Button.Accept, ButtonState.Enabled );
                this.SetButtonState(Button.Clear, ButtonState.Enabled );
                // Next and Previous become Invisible, which removes them from EpicScreen again;
                // they stay in regions until a later Enabled or Disabled state puts them back on
                // the screen.
                this.SetButtonState(Button.Next, ButtonState.Invisible);
                this.SetButtonState(Button.Previous, ButtonState.Invisible );
            }

            // Sends the ink region and any button regions now; the line regions below are sent
            // once and kept nowhere else.
            foreach ( Region r in regions.Values )
            {
                Device.SetDeviceRegion( r );
            }

            if (this.DisplaySigLine)
            {
                RegionLine line = new RegionLine();
                line.SetNumber((byte)LineRegion.SigLineUnderline);
                // Positions are the base class fractions multiplied by the display size, e.g. 0.1
                // × 320 = 32. The underline keeps Y1 equal to Y2, so it is horizontal.
                line.SetX1((ushort)(this.UnderlineLeft * this.displayInfo.GetWidth()));
                line.SetY1((ushort)(this.UnderlineHeight * this.displayInfo.GetHeight()));
                line.SetX2((ushort)(this.UnderlineRight * this.displayInfo.GetWidth()));
                line.SetY2((ushort)(this.UnderlineHeight * this.displayInfo.GetHeight()));

                RegionLine line1 = new RegionLine();
                line1.SetNumber((byte)LineRegion.SigLineX1);
                // The two cross strokes run corner to corner in opposite directions, top-left to
                // bottom-right and bottom-left to top-right, forming an X.
                line1.SetX1((ushort)(this.CrossLeft * this.displayInfo.GetWidth()));
                line1.SetY1((ushort)(this.CrossTop * this.displayInfo.GetHeight()));
                line1.SetX2((ushort)(this.CrossRight * this.displayInfo.GetWidth()));
                line1.SetY2((ushort)(this.CrossBottom * this.displayInfo.GetHeight()));

                RegionLine line2 = new RegionLine();
                line2.SetNumber((byte)LineRegion.SigLineX2);
                line2.SetX1((ushort)(this.CrossLeft * this.displayInfo.GetWidth()));
                line2.SetY1((ushort)(this.CrossBottom * this.displayInfo.GetHeight()));
                line2.SetX2((ushort)(this.CrossRight * this.displayInfo.GetWidth()));
                line2.SetY2((ushort)(this.CrossTop * this.displayInfo.GetHeight()));

                epic.AddRegion((int)LineRegion.SigLineUnderline);
                epic.AddRegion((int)LineRegion.SigLineX1);
                epic.AddRegion((int)LineRegion.SigLineX2);

                Device.SetDeviceRegion(line);
                Device.SetDeviceRegion(line1);
                Device.SetDeviceRegion(line2);
            }

            // Both screens are uploaded only after their region lists are complete, and EpicScreen
            // is then made active.
            Device.SetScreen(epic);
            Device.SetScreen(blank);

            Device.SetActiveScreen((byte)ButtonScreen.EpicScreen);
        }

        public override void SetButtonState(Button button, ButtonState state)
        {
            // When buttons are hidden or the state is unchanged, only the dialog is updated.
            // Otherwise the edits stay in the caches until the next ApplyRegions.
            if (this.DisplayButtons && this.buttonStates[button] != state)
            {
                this.buttonStates[button] = state;

                ButtonRegion btn = GetRegionIndex(button);
                RegionButton region = (RegionButton)this.regions[btn];
                // Enabled and Disabled both keep the button on EpicScreen; every other state
                // removes it.
                if (state == ButtonState.Enabled || state == ButtonState.Disabled)
                {
                    this.screens[ButtonScreen.EpicScreen].AddRegion(region.GetNumber());
                    this.screenTaint = true;
                }

                switch (state)
                {
                    case ButtonState.Enabled:
                        region.SetEnabled(true);
                        region.SetVisible(true);
                        region.SetDecode(true);
                        region.SetHighlightOnSelect(true);
                        region.SetHasFrame(true);
                        region.SetColorForeground(Color.Black);
                        this.regionTaint[btn] = true;
                        break;
                    case ButtonState.Disabled:
                        region.SetEnabled(false);
                        region.SetDecode(false);
                        region.SetVisible(true);
                        region.SetHasFrame(true);
                        // A display reporting a colour depth below 2 gets a frameless black
                        // button, overriding the frame set just above; others get a framed button
                        // in grey (160, 160, 160).
                        if (this.displayInfo.GetColorDepth() < 2)
                        {
                            region.SetHasFrame(false);
                            region.SetColorForeground(Color.Black);
                        }
                        else
                        {
                            region.SetHasFrame(true);
                            region.SetColorForeground(Color.FromArgb(160, 160, 160));
                        }
                        this.regionTaint[btn] = true;
                        break;
                    default:
                        // Hiding the button only changes the screen's region list; the region
                        // itself is left as it was and not marked.
                        this.screens[ButtonScreen.EpicScreen].RemoveRegion(region.GetNumber());
                        this.screenTaint = true;
                        break;
                }
            }

            // The dialog is told the requested state in every case, even when the pad itself is
            // not changed.
            this.dialog.SetButtonState( button, state );
        }

        public override Rectangle? GetButtonPosition( Button button )
        {
            if ( this.DisplayButtons )
            {
                ButtonRegion? btn = GetRegionIndex(button);
                if ( btn == null )
                    return null;
                RegionButton r = (RegionButton)this.regions[btn.Value];
                // The width and height are corner differences, so Accept in the example above
                // gives Rectangle(262, 0, 56, 28).
                return new Rectangle( r.GetX1(), r.GetY1(), r.GetX2() - r.GetX1(), r.GetY2() - r.GetY1() );
            }

            // Without device buttons a 1×1 rectangle at (−10, −10) is returned, which lies outside
            // the display.
            return new Rectangle(-10, -10, 1, 1);
        }

        /// <summary>
        /// Any button value other than the four listed maps to AcceptRegion.
        /// </summary>
        private static ButtonRegion GetRegionIndex( Button button )
        {
            switch ( button )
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
                    return ButtonRegion.AcceptRegion;
            }
        }

        public override ButtonState GetButtonState( Button button )
        {
            // Without device buttons every button reports Invisible, whatever buttonStates holds.
            if ( ! this.DisplayButtons )
            {
                return ButtonState.Invisible;
            }

            return this.buttonStates[button];
        }

        /// <summary>
        /// For E30 pads, the settings recorded by CheckE30Settings are written back first.
        /// PreventGraffitiBlocker then chooses between the pad's own default regions and
        /// LockDevice.
        /// </summary>
        public override void RestoreDefaultRegions()
        {
            if ( this.e30Device )
            {
                this.Device.SetEasyscriptMode( false );
                OutputConfiguration outputConfiguration = this.Device.GetOutputConfiguration();
                if ( ! wasCompressed )
                    outputConfiguration.SetCompressionEnabled( false );
                if ( ! wasStreaming )
                    outputConfiguration.SetOutputMode( OutputConfiguration.OutputModeOnConfirm );
                outputConfiguration.SetPacketsPerSecond( this.previousPackets );
                // The output report is always set to raw data plus keyboard, whatever value was
                // recorded.
                outputConfiguration.SetOutputReport( OutputConfiguration.OutputConfigurationRawData | OutputConfiguration.OutputConfigurationKeyboard );
                this.Device.SetOutputConfiguration( outputConfiguration );
                if ( this.preambleDisabled )
                {
                    PeripheralConfiguration peripheralConfiguration = this.Device.GetPeripheralConfiguration();
                    peripheralConfiguration.SetMagCardOutput( PeripheralConfiguration.MagCardConfigurationKeyboard );
                    // The peripheral configuration is written while the pad is Idle, and the run
                    // mode is then returned to RunWinServer1.
                    this.Device.SetRunMode( Device.RunMode.Idle );
                    this.Device.SetPeripheralConfiguration( peripheralConfiguration );
                    this.Device.SetRunMode( Device.RunMode.RunWinServer1 );
                }
            }

            if ( RegistryConfig.PreventGraffitiBlocker )
            {
                this.Device.RestoreDefaultRegions();
            }
            else
            {
                this.LockDevice();
            }
        }

        /// <summary>
        /// This must run before anything else is sent to a newly assigned device. It records the
        /// output and peripheral settings that RestoreDefaultRegions puts back, and only pads whose
        /// output report has the keyboard bit set are treated as E30.
        /// </summary>
        private void CheckE30Settings()
        {
            OutputConfiguration outputConfiguration = this.Device.GetOutputConfiguration();
            if ((outputConfiguration.GetOutputReport() & OutputConfiguration.OutputConfigurationKeyboard) == OutputConfiguration.OutputConfigurationKeyboard)
            {
                this.e30Device = true;
                // preambleDisabled is set only when the card reader output can be changed and the
                // keyboard-preamble bit is clear. It makes RestoreDefaultRegions write keyboard
                // card output later.
                if (
                    (this.Device.GetCapabilities().GetCardReader() & Capabilities.MagCardReaderChangeable) == Capabilities.MagCardReaderChangeable
                    &&
                    (this.Device.GetPeripheralConfiguration().GetMagCardOutput() & PeripheralConfiguration.MagCardConfigurationKeyboardPreamble) != PeripheralConfiguration.MagCardConfigurationKeyboardPreamble)
                {
                    this.preambleDisabled = true;
                }
                if (outputConfiguration.GetCompressionMode() != OutputConfiguration.CompressionModeHiresCompressed)
                {
                    this.wasCompressed = true;
                }
                if (outputConfiguration.GetOutputMode() == OutputConfiguration.OutputModeRealtime)
                {
                    this.wasStreaming = true;
                }
                // The packet rate is stored as read and written back unchanged by
                // RestoreDefaultRegions.
                this.previousPackets = outputConfiguration.GetPacketsPerSecond();

                // Called only for pads detected as E30.
                this.Device.SetZenronorMode(false);
            }
        }

        /// <summary>
        /// Shows the blank screen, optionally turns the backlight off, leaves ZenroNor run mode
        /// and draws the configured text. The text is centred vertically, for example (240 - 16) /
        /// 2 = 112, and is drawn at half the display width.
        /// </summary>
        private void LockDevice()
        {
            this.Device.SetActiveScreen( (byte)ButtonScreen.BlankScreen );
            if ( RegistryConfig.SwitchBacklight )
            {
                DisplaySettings displaySettings = this.Device.GetDisplaySettings();
                displaySettings.SetBrightness( 0 );
                displaySettings.SetSetCommand( 1 );
                this.Device.SetDisplaySettings( displaySettings );
            }

            // The pad is put into Idle before the lock text is drawn.
            this.Device.SetRunMode( Device.RunMode.Idle );

            Display display = this.Device.GetDisplayInfo();
            string text = RegistryConfig.GraffitiBlockerText;
            uint y = (uint) ( display.GetHeight() - (int) this.Device.GetTextHeight( text ) ) / 2u;
            // With Center alignment the text is centred horizontally on x; on a 320-wide display,
            // x = 160.
            this.Device.DrawText( text, (uint) display.GetWidth() / 2u, y, Device.DeviceTextAlign.Center, false );
        }
    }
}
