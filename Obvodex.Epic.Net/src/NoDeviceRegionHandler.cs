using System;
using System.Drawing;
using System.Collections.Generic;
using TalveTec;

namespace Obvodex.Epic.Net
{
    /// <summary>
    /// Handler used when there is no pad. Device operations do nothing, and only the button states
    /// and the dialog are kept up to date.
    /// </summary>
    internal class NoDeviceRegionHandler : AbstractRegionHandler
    {
        private readonly SignatureDialog dialog;

        public override ZenroNor.Device Device { get; set; }

        private readonly Dictionary<Button, ButtonState> buttonStates = new Dictionary<Button, ButtonState>();

        /// <summary>
        /// The starting 240x64 size matches the dialog size set in the constructor. LoadSignature
        /// can later replace it through ResizeDeviceResolution.
        /// </summary>
        private int deviceWidth = 240;
        private int deviceHeight = 64;

        /// <summary>
        /// Init the AbstractRegionHandler
        /// </summary>
        /// <param name="dialog">The SignatureDialog for this Handler</param>
        public NoDeviceRegionHandler(SignatureDialog dialog)
            : base(dialog)
        {
            this.dialog = dialog;
            dialog.DisplaySize = new SerializedDisplaySize(240, 64);
            // The coordinate range covers the full 0-65535 span on both axes.
            dialog.Range = new SerializedRange(0, 65535, 0, 65535);
        }

        /// <summary>
        /// The display width for the device.
        /// </summary>
        public override int DeviceWidth { get { return deviceWidth; } }

        /// <summary>
        /// The display height for the device.
        /// </summary>
        public override int DeviceHeight { get { return deviceHeight; } }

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
        { }

        /// <summary>
        /// Enables or disables signature capture
        /// </summary>
        /// <param name="enabled">whether to enable it</param>
        public override void EnableCapture(bool enabled)
        { }

        /// <summary>
        /// Enables or disables display
        /// </summary>
        /// <param name="enabled">whether to display</param>
        /// <remarks>
        /// This enables or disables the ink of the specified device. This will
        /// also disable / enable the capture mechanisms as needed.
        /// </remarks>
        public override void EnableDisplay(bool enabled)
        { }

        /// <summary>
        /// Enables or disables signature capture
        /// </summary>
        /// <param name="enabled">whether to enable it</param>
        public override void EnableInk(bool enabled)
        { }

        /// <summary>
        /// Gets the state of a button
        /// </summary>
        /// <param name="button">The button</param>
        /// <returns>Its state</returns>
        public override ButtonState GetButtonState(Button button)
        {
            // A button that was never set throws KeyNotFoundException, because this dictionary is
            // only filled by SetButtonState.
            return buttonStates[button];
        }

        /// <summary>
        /// Handles a device button press
        /// </summary>
        /// <param name="button">The button pressed</param>
        public override void HandleButtonPress(int button)
        { }

        /// <summary>
        /// Initializes the device buttons.
        /// </summary>
        public override void InitializeDeviceButtons()
        { }

        /// <summary>
        /// Sets the state of a button
        /// </summary>
        /// <param name="button">The button to modify</param>
        /// <param name="state">The new state for the button</param>
        public override void SetButtonState(Button button, ButtonState state)
        {
            buttonStates[button] = state;
            dialog.SetButtonState(button, state);
        }

        /// <summary>
        /// Restores the device's original regions.
        /// </summary>
        public override void RestoreDefaultRegions()
        { }

        protected override void WriteDisplayText()
        { }

        public override void UpdateImageCache()
        { }

        protected override void ShowCachedSignature()
        { }

        protected override void ClearCachedSignature()
        { }

        public override Rectangle? GetButtonPosition(Button button)
        {
            // Null is returned because there are no pad buttons here. ShowCachedSignature is
            // overridden to do nothing, so its .Value reads never run.
            return null;
        }

        /// <summary>
        /// Only LoadSignature calls this, passing the saved signature's display size.
        /// </summary>
        public void ResizeDeviceResolution(int width, int height)
        {
            deviceWidth = width;
            deviceHeight = height;
        }
    }
}
