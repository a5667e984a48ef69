using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using TalveTec;

namespace Obvodex.Epic.Net
{
	/// <summary>
	/// Region management interface
	/// </summary>
	abstract class AbstractRegionHandler
	{
		/// <summary>
		/// The SignatureDialog used to display signatures.
		/// </summary>
		private readonly SignatureDialog dialog;
        /// <summary>
        /// The cached ink image.
        /// </summary>
        private Bitmap cachedImage = null;

	    /// <summary>
		/// Init the AbstractRegionHandler
		/// </summary>
		/// <param name="dialog">The SignatureDialog for this Handler</param>
		public AbstractRegionHandler(SignatureDialog dialog)
		{
			this.dialog = dialog;
		}

		/// <summary>
		/// The device to handle this request for
		/// </summary>
		/// <remarks>
		/// This must be set before a handler can perform any actions other than dialog based actions.
		/// </remarks>
		public abstract ZenroNor.Device Device { get; set; }

        /// <summary>
        /// The display width for the device.
        /// </summary>
        public abstract int DeviceWidth { get; }

        /// <summary>
        /// The display height for the device.
        /// </summary>
        public abstract int DeviceHeight { get; }

        /// <summary>
        /// Initializes the device buttons.
        /// </summary>
        public abstract void InitializeDeviceButtons();

        /// <summary>
        /// Enables or disables signature capture
        /// </summary>
        /// <param name="enabled">whether to enable it</param>
        public abstract void EnableInk(bool enabled);

        /// <summary>
        /// Enables or disables signature capture
        /// </summary>
        /// <param name="enabled">whether to enable it</param>
        public abstract void EnableCapture(bool enabled);

        /// <summary>
        /// Enables or disables display
        /// </summary>
        /// <param name="enabled">whether to display</param>
        /// <remarks>
        /// This enables or disables the ink of the specified device. This will
        /// also disable / enable the capture mechanisms as needed.
        /// </remarks>
        public abstract void EnableDisplay(bool enabled);

        /// <summary>
        /// Applies changes to regions to the device
        /// </summary>
        /// <remarks>
        /// Many of these settings will be stored locally, and will only take effect
        /// once ApplyRegions() has been called.
        ///
        /// This method redraws the cached signature and user interface strings.
        /// </remarks>
        public abstract void ApplyRegions();

        /// <summary>
        /// Sets the state of a button
        /// </summary>
        /// <param name="button">The button to modify</param>
        /// <param name="state">The new state for the button</param>
        public abstract void SetButtonState(Button button, ButtonState state);

        /// <summary>
        /// Handles a device button press
        /// </summary>
        /// <param name="button">The button pressed</param>
        public abstract void HandleButtonPress(int button);

        /// <summary>
        /// Gets the state of a button
        /// </summary>
        /// <param name="button">The button</param>
        /// <returns>Its state</returns>
        public abstract ButtonState GetButtonState(Button button);

        /// <summary>
        /// Restores the device's original regions.
        /// </summary>
        public abstract void RestoreDefaultRegions();

        /// <summary>
        /// Gets the position rectangle of a button
        /// </summary>
        /// <param name="button">The button to examine</param>
        /// <returns>The rectangle occupied by the specified button</returns>
        public abstract Rectangle? GetButtonPosition(Button button);

    #region JavaScript Accessible Accessors

        /// <summary>
        /// Whether or not to display the signature line
        /// </summary>
        public bool DisplaySigLine
        {
            get { return displaySigLine; }
            set { displaySigLine = value; }
        }

        /// <summary>
        /// Whether or not to display the buttons
        /// </summary>
        public bool DisplayButtons
        {
            get { return displayButtons; }
            set { displayButtons = value; }
        }

        /// <summary>
        /// The text to display when signing.
        /// </summary>
        public string DisplayText
        {
            get { return displayText; }
            set { displayText = value; WriteDisplayText(); }
        }

	    /// <summary>
        /// The parent ObvodexIESigDevice object
        /// </summary>
        /// <remarks>This is used by the device and software buttons.</remarks>
        public ObvodexIESigDevice Parent { get; set; }

    #endregion

        #region J2ME Emulation Variables

        private bool displaySigLine;
        private bool displayButtons;

        #region Display Approximation Constants
        protected readonly double UnderlineLeft = 0.071;
        protected readonly double UnderlineRight = 0.996;
        protected readonly double UnderlineHeight = 0.797;
        protected readonly double CrossLeft = 0.030;
        protected readonly double CrossRight = 0.059;
        protected readonly double CrossTop = 0.688;
        protected readonly double CrossBottom = 0.797;
        #endregion

        private string displayText;

        #endregion

        #region Device functions

        /// <summary>
        /// Gets the device ready for signing, and clears its screen
        /// </summary>
        public void ClearDisplay()
        {
            // Setting the property runs WriteDisplayText, and an empty string returns there before
            // drawing, so no prompt is left to be redrawn after the screen is cleared.
            DisplayText = "";

            // Device can be null until a handler gets one, and the pad must be open before it
            // accepts screen commands. The dialog is cleared either way.
            if (Device != null && Device.IsOpen())
            {
                Device.ClearScreen();
                ClearCachedSignature();
            }

            dialog.Clear();
        }

        private string cachedTimestamp = "";
        private string cachedAnnotation = "";

        /// <summary>
        /// ActionScript functions can't be called from other threads, so call this before
        /// performing anything that my be synchronized. This call is not thread-safe.
        /// </summary>
        public virtual void UpdateImageCache()
        {
            // The old bitmap is disposed before it is replaced, so repeated loads do not build up
            // GDI handles.
            if (cachedImage != null)
                cachedImage.Dispose();
            // The ink is rendered at the device's own pixel size, so later slices and WriteImage
            // calls use screen coordinates directly.
            cachedImage = dialog.RenderSignature(DeviceWidth, DeviceHeight, DeviceWidth, DeviceHeight, false, true);
            cachedTimestamp = dialog.Timestamp;
            cachedAnnotation = dialog.AnnotationText;

            // Null timestamp or annotation becomes empty, so ShowCachedSignature can read .Length
            // without a null check.
            if (cachedTimestamp == null)
                cachedTimestamp = "";
            if (cachedAnnotation == null)
                cachedAnnotation = "";
        }

        /// <summary>
        /// Loads the signature into the device.
        /// </summary>
        /// <param name="signature">The signature to load</param>
        public void LoadSignature(SerializedSignature signature)
        {
            dialog.LoadSignature(signature);

            // With no pad attached, the handler takes the saved signature's display size, so
            // DeviceWidth and DeviceHeight match the recorded ink.
            if (this is NoDeviceRegionHandler)
                (this as NoDeviceRegionHandler).ResizeDeviceResolution(signature.DisplaySize.Width, signature.DisplaySize.Height);

            // The cache is only built while a pad is open; otherwise nothing would show it.
            if (Device != null && Device.IsOpen())
            {
                UpdateImageCache();
            }
        }

        /// <summary>
        /// Slice a part of the image out of the image
        /// </summary>
        /// <param name="source">The source to slice from</param>
        /// <param name="x">X coordinate of the top left corner to slice</param>
        /// <param name="y">Y coordinate of the top left corner to slice</param>
        /// <param name="width">Width of the slice</param>
        /// <param name="height">Height of the slice</param>
        /// <returns>The slice</returns>
        protected static Bitmap SliceImage(Bitmap source, int x, int y, int width, int height)
        {
            // The source is drawn shifted by (-x, -y), so source pixel (x, y) lands at (0, 0). Any
            // part of the slice outside the source stays transparent.
            var slice = new Bitmap(width, height);
            using (var g = Graphics.FromImage(slice))
            {
                g.DrawImage(source, -x, -y);
            }
            return slice;
        }

        /// <summary>
        /// Greedy word wrap measured with the pad's own font. Lines split on CRLF, CR or LF. A word
        /// wider than maxWidth still gets its own line, and lines that are blank or only spaces are
        /// dropped. Device must be non-null here.
        /// </summary>
        protected List<string> WordWrapTextForDevice(string text, int maxWidth)
        {
            var strings = new List<string>();

            var lines = text.Split(new string[] {"\r\n", "\r", "\n"}, StringSplitOptions.None);

            var strbld = new StringBuilder();
            foreach (var curLine in lines)
            {
                var curWords = curLine.Split(' ');
                strbld.Length = 0;
                strbld.Append(curWords.Length == 0 ? "" : curWords[0]);
                for (var i = 1; i < curWords.Length; i++)
                {
                    var word = curWords[i];
                    // A candidate line that would overflow closes the current line, and the word
                    // starts a new one.
                    if (Device.GetTextWidth(strbld + " " + word) > maxWidth)
                    {
                        strings.Add(strbld.ToString());
                        strbld.Length = 0;
                        strbld.Append(word);
                    }
                    else
                    {
                        strbld.Append(" " + word);
                    }
                }
                if (strbld.ToString().Trim().Length > 0)
                    strings.Add(strbld.ToString());
            }

            return strings;
        }

        protected virtual void WriteDisplayText()
        {
            if (DisplayText == null || DisplayText.Length == 0)
                return;

            var strings = WordWrapTextForDevice(DisplayText, DeviceWidth);

            // Text is stacked upward from the bottom row. yPos is unsigned, so each line's height
            // is subtracted before it is drawn.
            uint yPos = (uint)(DeviceHeight - 1);

            // At most the first three wrapped lines are shown. With no lines, maxLine is -1 and
            // the loop does not run.
            var maxLine = strings.Count <= 3 ? strings.Count - 1 : 2;

            for (var i = maxLine; i >= 0; i--)
            {
                var str = strings[i];
                var height = Device.GetTextHeight(str);
                yPos -= height;
                Device.DrawText(str, 0, yPos, ZenroNor.Device.DeviceTextAlign.Left, false);
            }
        }

        /// <summary>
        /// Shows the cached signature on the device.
        /// </summary>
        protected virtual void ShowCachedSignature()
        {
            // Redraws the cached ink around the button rectangles so the pad's buttons are not
            // painted over. The first branch covers a layout with no Next/Previous, the second the
            // full four-button row. Accept and Clear positions are read with .Value, so
            // GetButtonPosition must return a rectangle for them.
            if (Device != null && Device.IsOpen() && cachedImage != null)
            {
                var acceptPos = GetButtonPosition(Button.Accept).Value;
                var clearPos = GetButtonPosition(Button.Clear).Value;

                if (GetButtonState(Button.Next) == ButtonState.Invisible &&
                    GetButtonState(Button.Previous) == ButtonState.Invisible)
                {
                    if (GetButtonState(Button.Accept) == ButtonState.Invisible &&
                        GetButtonState(Button.Clear) == ButtonState.Invisible)
                    {
                        // With no buttons visible, the whole image is written in one piece.
                        Device.WriteImage(0, 0, cachedImage, 1);
                    }
                    else
                    {
                        using (var slice = SliceImage(cachedImage, 0, 0, clearPos.X, clearPos.Y + clearPos.Height + 1))
                        {
                            Device.WriteImage(0, 0, slice, 1);
                        }
                        using (var slice = SliceImage(cachedImage, clearPos.X + clearPos.Width + 1, clearPos.Y, acceptPos.X - (clearPos.X + clearPos.Width + 1), clearPos.Y + clearPos.Height + 1))
                        {
                            Device.WriteImage((ushort) (clearPos.X + clearPos.Width + 1), (ushort) clearPos.Y, slice, 1);
                        }
                    }
                }
                else
                {
                    var nextPos = GetButtonPosition(Button.Next).Value;
                    var previousPos = GetButtonPosition(Button.Previous).Value;

                    using (var slice = SliceImage(cachedImage, 0, 0, previousPos.X,
                        previousPos.Y + previousPos.Height + 1))
                    {
                        Device.WriteImage(0, 0, slice, 1);
                    }
                    using (var slice = SliceImage(cachedImage, (previousPos.X + previousPos.Width + 1), previousPos.Y,
                        (nextPos.X - (previousPos.X + previousPos.Width + 1)),
                        previousPos.Y + previousPos.Height + 1))
                    {
                        Device.WriteImage((ushort) (previousPos.X + previousPos.Width + 1), (ushort) nextPos.Y, slice,
                            1);
                    }
                    using (var slice = SliceImage(cachedImage, (nextPos.X + nextPos.Width + 1), nextPos.Y,
                        (clearPos.X - (nextPos.X + nextPos.Width + 1)),
                        nextPos.Y + nextPos.Height + 1))
                    {
                        Device.WriteImage((ushort)(nextPos.X + nextPos.Width + 1), (ushort)clearPos.Y, slice, 1);
                    }
                    using (var slice = SliceImage(cachedImage, (clearPos.X + clearPos.Width + 1), clearPos.Y,
                        (acceptPos.X - (clearPos.X + clearPos.Width + 1)),
                        clearPos.Y + clearPos.Height + 1))
                    {
                        Device.WriteImage((ushort)(clearPos.X + clearPos.Width + 1), (ushort)acceptPos.Y, slice, 1);
                    }
                }

                // Everything below the button row is written as one strip across the full width.
                if (GetButtonState(Button.Accept) != ButtonState.Invisible)
                {
                    using (var slice = SliceImage(cachedImage, 0, acceptPos.Y + acceptPos.Height + 1, cachedImage.Width, cachedImage.Height - (acceptPos.Y + acceptPos.Height + 1)))
                    {
                        Device.WriteImage(0, (ushort) (acceptPos.Y + acceptPos.Height + 1), slice, 1);
                    }
                }

                // The timestamp sits at the bottom-right corner, and the annotation wraps into the
                // space left of it with a 5 px gap. For example, on a 240 px screen with a 60 px
                // timestamp, the timestamp starts at x = 180 and the annotation wraps at 175.
                var right = DeviceWidth;
                if (cachedTimestamp.Length > 0)
                {
                    var x = DeviceWidth - (int)Device.GetTextWidth(cachedTimestamp);
                    var y = DeviceHeight - (int)Device.GetTextHeight(cachedTimestamp);
                    right = x - 5;
                    Device.DrawText(cachedTimestamp, (uint)x, (uint)y, ZenroNor.Device.DeviceTextAlign.Left, false);
                }
                if (cachedAnnotation.Length > 0)
                {
                    var strings = WordWrapTextForDevice(cachedAnnotation, right);

                    // The annotation stacks up from DeviceHeight, while the prompt text stacks up
                    // from DeviceHeight - 1.
                    var yPos = (uint) DeviceHeight;

                    var maxLine = strings.Count <= 3 ? strings.Count - 1 : 2;

                    for (var i = maxLine; i >= 0; i--)
                    {
                        var str = strings[i];
                        var height = Device.GetTextHeight(str);
                        yPos -= height;
                        Device.DrawText(str, 0, yPos, ZenroNor.Device.DeviceTextAlign.Left, false);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the cached signature.
        /// </summary>
        protected virtual void ClearCachedSignature()
        {
            // Resets the cache to the same empty state that UpdateImageCache produces from null
            // values.
            cachedTimestamp = "";
            cachedAnnotation = "";
            if (cachedImage != null)
                cachedImage.Dispose();
            cachedImage = null;
        }
        #endregion
    }
}
