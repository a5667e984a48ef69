/*
 * Base class for a screen-based pad display that keeps layout flags, shown text and a cached
 * signature bitmap with its timestamp and annotation, while subclasses supply the device, its size
 * and the button geometry and states. Assigning DisplayText word-wraps the text to the device
 * width through Device.GetTextWidth and draws up to three lines stacked up from the bottom edge.
 * ShowCachedSignature repaints the cached bitmap in slices cut around the button rectangles and
 * then draws the timestamp and annotation. ClearDisplay and ClearCachedSignature reset the screen
 * and the cache.
 */
using ZenroNor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;


namespace TalveTec {
	abstract class AbstractRegionHandler {
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		protected readonly double UnderlineLeft = 0.071;
		protected readonly double UnderlineRight = 0.996;
		protected readonly double UnderlineHeight = 0.797;

		protected readonly double CrossLeft = 0.030;
		protected readonly double CrossRight = 0.059;
		protected readonly double CrossTop = 0.688;
		protected readonly double CrossBottom = 0.797;


		protected readonly double BoxLeft = 0.030;
		protected readonly double BoxRight = 0.970;
		protected readonly double BoxTop = 0.100;
		protected readonly double BoxBottom = 0.900;


		/// <summary>
		/// Cached signature state; the strings are kept non-null so the Length checks in
		/// ShowCachedSignature do not throw, and an empty string means that item is not drawn.
		/// </summary>
		private Bitmap cachedImage = null;
		private string cachedTimestamp = "";
		private string cachedAnnotation = "";
		
		private bool displaySigLine;
		private bool displayButtons;
		private bool displayBox;
		private bool preventRegions;
		private string displayText = null;

		public abstract ZenroNor.Device Device {
			get;
			set;
		}

		public abstract int DeviceWidth {
			get;
		}

		public abstract int DeviceHeight {
			get;
		}


		public bool DisplaySigLine {
			get {
				return displaySigLine;
			}
			set {
				displaySigLine = value;
			}
		}

		public bool DisplayButtons
		{
			get
			{
				return displayButtons;
			}
			set
			{
				displayButtons = value;
			}
		}

		public bool DisplayBox
		{
			get
			{
				return displayBox;
			}
			set
			{
				displayBox = value;
			}
		}

		public bool PreventRegionSetup
		{
			get
			{
				return preventRegions;
			}
			set
			{
				preventRegions = value;
			}
		}

		/// <summary>
		/// The setter redraws at once through WriteDisplayText; null or empty text draws nothing
		/// and does not erase earlier text.
		/// </summary>
		public string DisplayText {
			get {
				return displayText;
			}
			set {
				displayText = value;
				WriteDisplayText();
			}
		}
		public TalveTecDevice Parent { get; set; }

        public abstract void EnableCapture(bool enabled);

        public abstract void ApplyRegions();

        public abstract void SetButtonState(Button button, ButtonState state);

        public abstract void HandleButtonPress(int button);

        public abstract ButtonState GetButtonState(Button button);

        public abstract void RestoreDefaultRegions();

		public abstract Rectangle? GetButtonPosition(Button button);

		/// <summary>
		/// Setting DisplayText to empty draws nothing; the screen and cache are cleared only when a
		/// device is present and open.
		/// </summary>
		public void ClearDisplay() {
			DisplayText = "";
			if (Device != null && Device.IsOpen()) {
				Device.ClearScreen();
				ClearCachedSignature();
			}
		}

		/// <summary>
		/// Disposes any current bitmap and turns null strings back into empty ones, keeping the
		/// non-null rule the drawing code depends on.
		/// </summary>
		public virtual void UpdateImageCache() {
			if (cachedImage != null) {
				cachedImage.Dispose();
				cachedImage = null;
			}
			if (cachedTimestamp == null)
			{
				cachedTimestamp = "";
			}
			if (cachedAnnotation == null)
			{
				cachedAnnotation = "";
			}
		}

		public void LoadSignature(SerializedSignature signature) {
			if (Device != null && Device.IsOpen()) {
				UpdateImageCache();
			}
		}

		/// <summary>
		/// Draws the source shifted by (-x, -y) onto a new width by height bitmap, so for x=10,
		/// width=50 the slice holds source columns 10 to 59; the caller owns and disposes the
		/// result.
		/// </summary>
		protected static Bitmap SliceImage(Bitmap source, int x, int y, int width, int height)
		{

			var slice = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(slice))
			{
				g.DrawImage(source, x * -1, y * -1);
			}
			return slice;
		}

		/// <summary>
		/// Greedy wrap: splits on CRLF, CR or LF, then fills each line word by word until
		/// Device.GetTextWidth of the candidate exceeds maxWidth; a single word wider than maxWidth
		/// still gets its own line. Device must be set.
		/// </summary>
		protected List<string> WordWrapTextForDevice(string text, int maxWidth) {
			List<string> ret = new List<string>();
			var separators = new string[] { "\r\n", "\r", "\n" };
			string[] lineSeparated = text.Split(separators, StringSplitOptions.None);
			
			StringBuilder sb = new StringBuilder();

			foreach (string paragraph in lineSeparated) {
				var words = paragraph.Split(' ');

				sb.Length = 0;

				sb.Append(words.Length > 0 ? words[0] : "");

				for (int i = 1; i < words.Length; i++)
				{
					String word = words[i];
					if (Device.GetTextWidth(sb + " " + word) > maxWidth)
					{
						ret.Add(sb.ToString());
						sb.Length = 0;
						sb.Append(word);
					}
					else
					{
						sb.Append(" " + word);
					}
				}
				// Lines that are empty or whitespace-only are dropped, so blank paragraphs produce
				// no output line.
				if (sb.ToString().Trim().Length > 0)
				{
					ret.Add(sb.ToString());
				}
			}

			return ret;
		}

		


		protected virtual void WriteDisplayText()
		{
			log.Info("=>WriteDisplayText");
			if (DisplayText == null || DisplayText.Length == 0)
			{
				return;
			}

			var splitStrings = WordWrapTextForDevice(DisplayText, DeviceWidth);
			

			uint height = (uint)DeviceHeight - 1;
			// Only the first three wrapped lines are drawn, last of them first, each placed above
			// the one before; with 5 lines i runs 2, 1, 0, and with none the loop does not run.
			for (int i = splitStrings.Count <= 3 ? splitStrings.Count - 1 : 2; i >= 0; i--)
			{
				
				var c = splitStrings[i];
				uint txtHeight = Device.GetTextHeight(c);
				// Subtracting before drawing makes height the top edge of the line, so the lowest
				// line ends at DeviceHeight - 1.
				height -= txtHeight;
				Device.DrawText(c, 0, height);
			}
		}

		protected virtual void ShowCachedSignature()
		{
			if (Device != null && Device.IsOpen())
			{
				if (cachedImage != null)
				{

					// Value throws if the subclass returns no rectangle, so Accept and Clear need
					// positions even when hidden.
					Rectangle acceptPosition = GetButtonPosition(Button.Accept).Value;
					Rectangle cancelPosition = GetButtonPosition(Button.Clear).Value;


					// Picks the repaint layout: no buttons, Accept/Clear only, or navigation
					// buttons as well.
					if (
						GetButtonState(Button.Next) == ButtonState.Invisible && GetButtonState(Button.Previous) == ButtonState.Invisible)
					{
						if (GetButtonState(Button.Accept) == ButtonState.Invisible &&
						GetButtonState(Button.Clear) == ButtonState.Invisible)
						{
							// no buttons visible
							Device.WriteImage(0, 0, cachedImage, 1);
						}
						else
						{
							// normal edit
							using (var top = SliceImage(cachedImage, 0, 0, cancelPosition.X, cancelPosition.Y + cancelPosition.Height + 1))
							{
								// Top slice covers everything left of Clear, from the top down to
								// the row below Clear.
								Device.WriteImage(0, 0, top, 1);
							}

							// Gap between Clear and Accept: with Clear at X=10, Width=40 and
							// Accept at X=100, it starts at 51 and is 49 wide.
							using (var top = SliceImage(cachedImage, cancelPosition.X + cancelPosition.Width + 1, cancelPosition.Y, acceptPosition.X - (cancelPosition.X + cancelPosition.Width + 1), cancelPosition.Y + cancelPosition.Height + 1))
							{
								Device.WriteImage((ushort)(cancelPosition.X + cancelPosition.Width + 1), (ushort)cancelPosition.Y, top, 1);
							}
						}
					}
					else
					{
						// nav edit

						Rectangle nextPosition = GetButtonPosition(Button.Next).Value;
						Rectangle prevPosition = GetButtonPosition(Button.Previous).Value;

						// The four gaps come from X differences, so Previous, Next, Clear and
						// Accept are expected in that order from left to right.
						using (var top = SliceImage(cachedImage, 0, 0, prevPosition.X, prevPosition.Y + prevPosition.Height + 1))
						{
							Device.WriteImage(0, 0, top, 1);
						}

						using (var top = SliceImage(cachedImage, prevPosition.X + prevPosition.Width + 1, prevPosition.Y, nextPosition.X - (prevPosition.X + prevPosition.Width + 1), prevPosition.Y + prevPosition.Height + 1))
						{
							Device.WriteImage((ushort)(prevPosition.X + prevPosition.Width + 1), (ushort)nextPosition.Y, top, 1);
						}
	 
						using (var top = SliceImage(cachedImage, nextPosition.X + nextPosition.Width + 1, nextPosition.Y, cancelPosition.X - (nextPosition.X + nextPosition.Width + 1), nextPosition.Y + nextPosition.Height + 1))
						{
							Device.WriteImage((ushort)(nextPosition.X + nextPosition.Width + 1), (ushort)cancelPosition.Y, top, 1);
						}

						using (var top = SliceImage(cachedImage, cancelPosition.X + cancelPosition.Width + 1, cancelPosition.Y, acceptPosition.X - (cancelPosition.X + cancelPosition.Width + 1), cancelPosition.Y + cancelPosition.Height + 1))
						{
							Device.WriteImage((ushort)(cancelPosition.X + cancelPosition.Width + 1), (ushort)acceptPosition.Y, top, 1);
						}
					}
					

					// The strip below the Accept row is repainted only when Accept is visible.
					if (GetButtonState(Button.Accept) != ButtonState.Invisible)
					{
						using (var bottom = SliceImage(cachedImage, 0, acceptPosition.Y + acceptPosition.Height + 1, cachedImage.Width, cachedImage.Height - (acceptPosition.Y + acceptPosition.Height + 1)))
						{
							Device.WriteImage(0, (ushort)(acceptPosition.Y + acceptPosition.Height + 1), bottom, 1);
						}
					}
					
					
					// With a timestamp the annotation's wrap width shrinks to 5 pixels short of
					// the timestamp's left edge.
					int annotationWidth = DeviceWidth;
					if (cachedTimestamp.Length > 0) {
						// Subtracting the text size from the device size places the timestamp
						// flush in the bottom-right corner.
						int timestampWidth = DeviceWidth - (int)Device.GetTextWidth(cachedTimestamp);
						int timestampHeight = DeviceHeight - (int)Device.GetTextHeight(cachedTimestamp);

						annotationWidth = timestampWidth - 5;
						Device.DrawText(cachedTimestamp, (uint)timestampWidth, (uint)timestampHeight);
					}

					if (cachedAnnotation.Length > 0) {

						var splitStrings = WordWrapTextForDevice(cachedAnnotation, annotationWidth);
						uint height = (uint)DeviceHeight;

						// Same three-line bottom-up stacking as WriteDisplayText, but starting
						// from DeviceHeight rather than DeviceHeight - 1.
						for(int i = splitStrings.Count <= 3 ? splitStrings.Count - 1 : 2; i >= 0; i--) {

							var c = splitStrings[i];
							uint txtHeight = Device.GetTextHeight(c);
							height -= txtHeight;
							Device.DrawText(c, 0, height);
						}
					}
				}
			}
		}

		/// <summary>
		/// Empties the strings and disposes the bitmap so the next ShowCachedSignature draws
		/// nothing.
		/// </summary>
		protected virtual void ClearCachedSignature() {
			cachedTimestamp = "";
			cachedAnnotation = "";
			if (cachedImage != null) {
				cachedImage.Dispose();
			}
			cachedImage = null;
		}
    }
}
