/*
 * A Windows Forms dialog that collects pen coordinates into strokes, draws them live on the
 * signature panel, and can serialize, reload or render them to a bitmap with a timestamp and
 * annotation text. Coordinates arrive either from the parent device object through AddStroke and
 * AddCoordinate, or from keyboard input that KeyDown feeds to the EasyScript parser, which calls
 * back through the IEasyScriptEventListener methods. While an EasyScript signature is in progress
 * the buttons are disabled, and their earlier states are saved in buttonStates and restored on
 * end, cancel or hide. Button clicks reach the parent only when no EasyScript signature is active
 * and no lockout is pending. Closing the form hides it instead of disposing it.
 */
using EasyScriptAPI;
using Newtonsoft.Json;
using ZenroNor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Windows.Forms;
using static Obvodex.Epic.Net.RegistryConfig;
using TalveTec;
using Button = TalveTec.Button;
using ButtonState = TalveTec.ButtonState;
using Coordinate = ZenroNor.Coordinate;

namespace Obvodex.Epic.Net {
	internal class SignatureDialog : Form, IEasyScriptEventListener {
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private ObvodexIESigDevice parent;
		/// <summary>
		/// Each inner list is one stroke, and AddCoordinate always appends to the last list.
		/// </summary>
		private List<List<Coordinate>> strokes = new List<List<Coordinate>>();
		private bool easyscriptActive = false;
		/// <summary>
		/// Set by Timer_Create when a '~' key arrives and cleared by Timer_Elapsed 250 ms later;
		/// while set, all four button handlers ignore clicks.
		/// </summary>
		private bool pendingLockout = false;
		private bool acceptCoords = true;
		private System.Timers.Timer timer = new System.Timers.Timer(250);
		private EasyScript easyScript = new EasyScript();
		/// <summary>
		/// Last requested state of each button; EasyScriptDisable snapshots into it and
		/// EasyScriptEnable replays it.
		/// </summary>
		private Dictionary<Button, ButtonState> buttonStates = new Dictionary<Button, ButtonState>();

		internal SerializedRange Range { get; set; }
		private string annotationText;
		internal string AnnotationText {
			get { return annotationText; }
			set { annotationText = value; signature.Refresh(); }
		}
		internal bool PendingLockout { get { return pendingLockout; } }
		/// <summary>
		/// Counts only coordinates accepted by AddCoordinate; LoadSignature leaves it at zero,
		/// because Clear resets it and loaded points are not counted.
		/// </summary>
		internal int CoordinateCount { get; set; }
		private string timestamp;
		internal string Timestamp {
			get { return timestamp; }
			set { timestamp = value; signature.Refresh(); }
		}
		private SerializedDisplaySize displaySize;
		internal SerializedDisplaySize DisplaySize {
			get { return displaySize; }
			// ResizeToDeviceSize reads DisplaySize.Width and Height, so this must be given a
			// non-null value.
			set { displaySize = value; ResizeToDeviceSize(); }
		}

		internal SignatureDialog(ObvodexIESigDevice parent) {
			this.parent = parent;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Setting all four states here also seeds buttonStates, so EasyScriptEnable finds an
			// entry for every button.
			SetButtonState(Button.Accept, ButtonState.Enabled);
			SetButtonState(Button.Clear, ButtonState.Enabled);
			SetButtonState(Button.Next, ButtonState.Invisible);
			SetButtonState(Button.Previous, ButtonState.Invisible);
		}

		/// <summary>
		/// When false, both AddCoordinate and AddStroke silently drop their input.
		/// </summary>
		internal void AcceptDeviceCoordinates(bool enable) {
			acceptCoords = enable;
		}

		internal bool HasData() {
			return strokes.Count > 0;
		}

		internal void AddCoordinate(Coordinate coordinate) {
			if (!acceptCoords) return;
			// The first coordinate with no open stroke starts one implicitly.
			if (strokes.Count == 0) AddStroke();
			var currentStroke = strokes[strokes.Count - 1];
			currentStroke.Add(coordinate);
			// Lines are drawn incrementally between consecutive points of the same stroke, so the
			// first point of a stroke draws nothing here.
			if (currentStroke.Count > 1) DrawLine(currentStroke[currentStroke.Count - 2], coordinate);
			++CoordinateCount;
		}

		internal void AddStroke() {
			if (!acceptCoords) return;
			strokes.Add(new List<Coordinate>());
		}

		internal void Clear() {
			// The backing fields are cleared directly, so the property setters' Refresh calls are
			// not triggered.
			annotationText = null;
			timestamp = null;
			signature.Clear();
			strokes.Clear();
			CoordinateCount = 0;
		}

		/// <summary>
		/// Sets the display state of a button
		/// </summary>
		/// <param name="button">the button to change</param>
		/// <param name="state">state of the button</param>
		internal void SetButtonState(Button button, ButtonState state) {
			System.Windows.Forms.Button control = null;
			buttonStates[button] = state;
			// Any other Button value leaves control null; its state is still recorded in
			// buttonStates.
			switch (button) {
				case Button.Accept:
					control = acceptButton;
					break;
				case Button.Clear:
					control = clearButton;
					break;
				case Button.Next:
					control = nextButton;
					break;
				case Button.Previous:
					control = prevButton;
					break;
			}
			if (control != null) {
				// Enabled and Disabled both show the button; every other state hides it.
				if (state == ButtonState.Disabled || state == ButtonState.Enabled) {
					control.Enabled = (state == ButtonState.Enabled);
					control.Visible = true;
				} else {
					control.Visible = false;
				}
			}
		}

		/// <summary>
		/// Attempts to draw a line between two coordinates on the form
		/// </summary>
		private void DrawLine(Coordinate c1, Coordinate c2) {
			PointF p1 = ScaleCoordinate(c1.GetX(), c1.GetY(), signature.Width, signature.Height);
			PointF p2 = ScaleCoordinate(c2.GetX(), c2.GetY(), signature.Width, signature.Height);
			signature.DrawLine(p1, p2);
		}

		private PointF ScaleCoordinate(int x, int y, int width, int height) {
			return ScaleCoordinate(x, y, width, height, 0, 0);
		}

		/// <summary>
		/// Maps a device coordinate onto a pixel area: with Range XMin 0, XMax 1000 and width 480,
		/// x = 250 gives 0.25 * 480 = 120 plus offsetX. Without a Range the full 0 to 65535 span is
		/// assumed, so x = 32767 lands near half the width.
		/// </summary>
		private PointF ScaleCoordinate(int x, int y, int width, int height, int offsetX, int offsetY) {
			PointF p = new PointF();
			if (Range != null) {
				p.X = (x - (float)Range.XMin) / (Range.XMax - Range.XMin) * width + offsetX;
				p.Y = (y - (float)Range.YMin) / (Range.YMax - Range.YMin) * height + offsetY;
			} else {
				p.X = (x / 65535.0f * width) + offsetX;
				p.Y = (y / 65535.0f * height) + offsetY;
			}
			return p;
		}

		/// <summary>
		/// Flattens all strokes into one list; stroke boundaries survive only through each point's
		/// PenDown flag.
		/// </summary>
		internal List<SerializedCoordinate> GetCoordinates() {
			var temp = new List<SerializedCoordinate>();
			foreach (var stroke in strokes) {
				foreach (var coord in stroke) {
					temp.Add(new SerializedCoordinate {
						X = coord.GetX(),
						Y = coord.GetY(),
						PenDown = coord.IsPenDown()
					});
				}
			}
			return temp;
		}

		/// <summary>
		/// Rebuilds strokes by closing the current stroke after every pen-up point, which stays as
		/// that stroke's last point: down, down, up, down becomes [[d,d,u],[d]]. A trailing pen-up
		/// leaves an empty final stroke, and an empty input gives one empty stroke, so HasData
		/// returns true afterwards.
		/// </summary>
		internal static List<List<Coordinate>> ConvertCoordinates(List<SerializedCoordinate> coordinates) {
			var temp = new List<List<Coordinate>> { new List<Coordinate>() };
			foreach (var coordinate in coordinates) {
				temp[temp.Count - 1].Add(new Coordinate(coordinate.PenDown, false, coordinate.X, coordinate.Y));
				if (!coordinate.PenDown) temp.Add(new List<Coordinate>());
			}
			return temp;
		}

		/// <summary>
		/// Fits the device aspect ratio into the image: device 480x128 (3.75) into 300x200 (1.5) is
		/// wider, so scale = 300/480 = 0.625, scaled height 80, and offsetY = 200 - 80 = 120,
		/// putting the signature at the bottom. In the taller case offsetX stays 0, so the
		/// signature is left-aligned.
		/// </summary>
		internal Bitmap RenderSignature(int desiredWidth, int desiredHeight, int deviceWidth, int deviceHeight, bool antialias, bool skipText) {
			//Calculate how the image should be scaled
			var deviceRatio = ((double)deviceWidth) / deviceHeight;
			var imageRatio = ((double)desiredWidth) / desiredHeight;
			int offsetX = 0, offsetY = 0;
			float scale;
			if (deviceRatio > imageRatio) {
				//Device is wider than image, scale by width
				scale = ((float)desiredWidth) / deviceWidth;
				offsetY = (int)(desiredHeight - deviceHeight * scale);
			} else {
				//Device is taller than image, scale by height
				scale = ((float)desiredHeight) / deviceHeight;
			}
			//Draw the image now
			var retval = new Bitmap(desiredWidth, desiredHeight);
			using (var gr = Graphics.FromImage(retval)) {
				gr.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
				var scaledSigWidth = (int)(deviceWidth * scale);
				var scaledSigHeight = (int)(deviceHeight * scale);
				gr.Clear(Color.White);
				DrawSignatureOnGraphics(gr, scaledSigWidth, scaledSigHeight, offsetX, offsetY);
				if (!skipText) DrawStringOnGraphics(gr, desiredWidth, desiredHeight);
			}
			return retval;
		}

		internal SerializedSignature EncodeSignature() {
			var retval = new SerializedSignature {
				Timestamp = Timestamp,
				DisplayText = AnnotationText,
			};
			// Emptying Points first leaves it holding exactly this dialog's coordinates, whatever
			// the constructor put there.
			retval.Points.Clear();
			retval.Points.AddRange(GetCoordinates());
			retval.Range = Range;
			retval.DisplaySize = DisplaySize;
			return retval;
		}

		internal void LoadSignature(SerializedSignature sig) {
			// Clear runs first; the Timestamp and AnnotationText setters then refresh the panel,
			// and the DisplaySize setter resizes the form to the stored device size.
			Clear();
			Timestamp = sig.Timestamp;
			AnnotationText = sig.DisplayText;
			strokes = ConvertCoordinates(sig.Points);
			Range = sig.Range;
			DisplaySize = sig.DisplaySize;
			signature.Refresh();
		}

		/// <summary>
		/// Draws with a 2 px black pen with round joins and caps. A one-point stroke is drawn as a
		/// 1x1 filled square, and empty strokes are skipped.
		/// </summary>
		internal void DrawSignatureOnGraphics(Graphics graphics, int width, int height, int offsetX, int offsetY) {
			using (var pen = new Pen(Color.Black, 2)) {
				pen.LineJoin = LineJoin.Round;
				pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
				graphics.Clear(Color.White);
				foreach (var stroke in strokes) {
					if (stroke.Count > 1) {
						for (int i = 1; i < stroke.Count; ++i) {
							PointF p1 = ScaleCoordinate(stroke[i - 1].GetX(), stroke[i - 1].GetY(), width, height, offsetX, offsetY);
							PointF p2 = ScaleCoordinate(stroke[i].GetX(), stroke[i].GetY(), width, height, offsetX, offsetY);
							graphics.DrawLine(pen, p1, p2);
						}
					} else if (stroke.Count == 1) {
						PointF p = ScaleCoordinate(stroke[0].GetX(), stroke[0].GetY(), width, height, offsetX, offsetY);
						graphics.FillRectangle(Brushes.Black, p.X, p.Y, 1, 1);
					}
				}
			}
		}

		internal void DrawStringOnGraphics(Graphics graphics, int width, int height) {
			// The font scales with the target width against the on-screen panel width, so text
			// keeps its relative size: a 960 px target with a 480 px panel gives 24 pt.
			var fontSize = 12.0f * (((float)width) / signature.Width);
			using (var font = new Font("Segoe UI", fontSize, FontStyle.Regular)) {
				using (var brush = new SolidBrush(Color.Black)) {
					using (var format = new StringFormat()) {
						var rect = new RectangleF(0, 0, width, height);
						format.Alignment = StringAlignment.Far;
						format.LineAlignment = StringAlignment.Far;
						graphics.DrawString(Timestamp, font, brush, rect, format);
						// The timestamp is drawn bottom-right; the rectangle is then narrowed by
						// its measured width, so the bottom-left annotation text cannot run over
						// it.
						var timeStampSize = TextRenderer.MeasureText(Timestamp, font);
						rect.Width -= timeStampSize.Width;
						format.Alignment = StringAlignment.Near;
						graphics.DrawString(AnnotationText, font, brush, rect, format);
					}
				}
			}
		}

		/// <summary>
		/// Prefers the saved WindowLocation, clamped inside the virtual screen. Otherwise it places
		/// the dialog next to the parent's rectangle, trying above, then right, then left, then
		/// below. If there is no saved location and no parent rectangle, the position is left
		/// unchanged.
		/// </summary>
		private void PositionDialog() {
			int screenWidth = SystemInformation.VirtualScreen.Width;
			int screenHeight = SystemInformation.VirtualScreen.Height;
			int left = SystemInformation.VirtualScreen.X;
			int top = SystemInformation.VirtualScreen.Y;
			var lastLocation = WindowLocation;
			if (lastLocation != null) {
				Point loc = lastLocation.Value;
				if (loc.X < left) loc.X = left;
				else if (loc.X > screenWidth - Width + left) loc.X = screenWidth - Width + left;
				if (loc.Y < top) loc.Y = top;
				else if (loc.Y > screenHeight - Height + top) loc.Y = screenHeight - Height + top;
				Left = loc.X;
				Top = loc.Y;
				return;
			}
			var parentLoc = parent?.GetParentLocation();
			if (parentLoc != null) {
				RECT loc = parentLoc.Value;
				if (loc.Top - top > Height) {
					Left = loc.Left;
					Top = loc.Top - Height;
					return;
				} else if ((screenWidth + left - loc.Right) > Width) {
					Left = loc.Right;
					Top = loc.Top;
					return;
				} else if ((loc.Left - left) > Width) {
					Left = loc.Left - Width;
					Top = loc.Top;
					return;
				} else if ((screenHeight + top - loc.Bottom) > Height) {
					Left = loc.Left;
					Top = loc.Bottom;
					return;
				}
				// x is the free space to the right of the parent, so Left works out to the
				// screen's right edge minus Width, and the dialog sits flush against that edge.
				var x = screenWidth + left - loc.Right;
				Left = loc.Right - (Width - x);
				Top = loc.Top;
			}
		}

		private void ResizeToDeviceSize() {
			// With no parent the factor is 2.0: a DisplaySize of 240x64 gives a 480x128 panel.
			// With the panel at (12,42), that makes the client area 504x180, with margins equal to
			// the panel's left offset on each side and 10 px below.
			double factor = parent != null ? parent.GetScaleFactor() : 2.0;
			int width = (int)(DisplaySize.Width * factor);
			int height = (int)(DisplaySize.Height * factor);
			ClientSize = new Size(width + (signature.Left * 2), height + signature.Top + 10);
			signature.Width = width;
			signature.Height = height;
		}

		private void prevButton_Click(object sender, EventArgs e) {
			// Each click handler ignores input while an EasyScript signature is active or a
			// lockout is pending.
			if (!easyscriptActive && !pendingLockout) parent?.OnPrev();
		}

		private void nextButton_Click(object sender, EventArgs e) {
			if (!easyscriptActive && !pendingLockout) parent?.OnNext();
		}

		private void clearButton_Click(object sender, EventArgs e) {
			if (!easyscriptActive && !pendingLockout) parent?.OnClear();
		}

		private void acceptButton_Click(object sender, EventArgs e) {
			if (!easyscriptActive && !pendingLockout) parent?.OnAccept();
		}

		private void SignatureDialog_Load(object sender, EventArgs e) {
			// KeyPreview lets the form see keystrokes before the focused button, so KeyDown
			// receives all EasyScript input.
			KeyPreview = true;
		}

		private void SignatureDialog_FormClosing(object sender, FormClosingEventArgs e) {
			// Cancelling and hiding keeps the form reusable; VisibleChanged then notifies the
			// parent.
			e.Cancel = true;
			Visible = false;
		}

		private void SignatureDialog_Move(object sender, EventArgs e) {
			// Only moves made while visible are saved, so position changes during hide or show are
			// not recorded.
			if (Visible) WindowLocation = new Point(Left, Top);
		}

		private void EasyScriptDisable() {
			// States are read from the controls themselves, so whatever SetButtonState last
			// applied is what EasyScriptEnable restores.
			buttonStates[Button.Accept] = GetButtonState(acceptButton);
			buttonStates[Button.Clear] = GetButtonState(clearButton);
			buttonStates[Button.Next] = GetButtonState(nextButton);
			buttonStates[Button.Previous] = GetButtonState(prevButton);
			nextButton.Enabled = false;
			prevButton.Enabled = false;
			acceptButton.Enabled = false;
			clearButton.Enabled = false;
			easyscriptActive = true;
		}

		private void EasyScriptEnable() {
			// SetButtonState rewrites buttonStates with the same values while applying them to the
			// controls.
			SetButtonState(Button.Accept, buttonStates[Button.Accept]);
			SetButtonState(Button.Clear, buttonStates[Button.Clear]);
			SetButtonState(Button.Next, buttonStates[Button.Next]);
			SetButtonState(Button.Previous, buttonStates[Button.Previous]);
			easyscriptActive = false;
		}

		internal ButtonState GetButtonState(System.Windows.Forms.Button button) {
			if (!button.Visible)
				return ButtonState.Invisible;
			else if (!button.Enabled)
				return ButtonState.Disabled;
			return ButtonState.Enabled;
		}

		void IEasyScriptEventListener.ReceiveCoordinate(EasyScriptAPI.Coordinate coordinate) {
			// EasyScript coordinates on a 240x64 grid are stretched into Range: X = 120 with XMin
			// 0 and XMax 2000 gives 1000. Range must be non-null here.
			int x = (int)((coordinate.X / 240.0) * (Range.XMax - Range.XMin)) + Range.XMin;
			int y = (int)((coordinate.Y / 64.0) * (Range.YMax - Range.YMin)) + Range.YMin;
			var c = new Coordinate(true, false, x, y);
			AddCoordinate(c);
		}

		void IEasyScriptEventListener.NewStroke() {
			// Marking the previous stroke's final point as pen-up lets GetCoordinates and
			// ConvertCoordinates restore the stroke boundary later.
			if (strokes.Count > 0 && strokes[strokes.Count - 1].Count > 0) { //Replace the last point as non-stroke
				var lastStroke = strokes[strokes.Count - 1];
				var lastPoint = lastStroke[lastStroke.Count - 1];
				lastStroke.RemoveAt(lastStroke.Count - 1);
				var point = new Coordinate(false, false, lastPoint.GetX(), lastPoint.GetY());
				lastStroke.Add(point);
			}
			AddStroke();
		}

		void IEasyScriptEventListener.Cancel() {
			parent?.OnClear();
			Clear();
			EasyScriptEnable();
		}

		void IEasyScriptEventListener.EndOfSignature() {
			parent?.OnAccept();
			EasyScriptEnable();
		}

		void IEasyScriptEventListener.SignatureMetaData(SignatureMetaData metadata) {
			EasyScriptDisable();
		}

		void IEasyScriptEventListener.CardSwipe(CardSwipe swipe) { }

		/// <summary>
		/// Every key is converted; non-null characters go to the parser and are marked handled. A
		/// '~' also starts the lockout, and parse failures are logged and dropped.
		/// </summary>
		private void SignatureDialog_KeyDown(object sender, KeyEventArgs e) {
			try {
				var keyData = EasyScript.KeyboardEventToChar(e);
				if(keyData != null) {
					easyScript.Parse(keyData.Value);
					e.Handled = true;
					if (keyData.Equals('~')) Timer_Create();
				}
			} catch (SignatureInvalidException ex) {
				log.Warn("Problem reading EasyScript input.", ex);
			}
		}

		internal void Timer_Create() {
			// A running timer is left alone; otherwise a fresh 250 ms timer replaces the field.
			if (!timer.Enabled) {
				pendingLockout = true;
				timer = new System.Timers.Timer(250);
				timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
				timer.Start();
			}
		}

		/// <summary>
		/// Fires once: the timer is stopped and closed on its first elapse.
		/// </summary>
		private void Timer_Elapsed(object sender, ElapsedEventArgs e) {
			pendingLockout = false;
			timer.Stop();
			timer.Close();
		}

		private void SignatureDialog_Shown(object sender, EventArgs e) {
			PositionDialog();
			// The panel needs its back-reference to this dialog before it repaints.
			signature.Dialog = this;
			signature.Refresh();
		}

		private void SignatureDialog_Paint(object sender, PaintEventArgs e) {
			signature.Dialog = this;
			signature.Refresh();
		}

		private void SignatureDialog_VisibleChanged(object sender, EventArgs e) {
			// The EasyScript listener is registered only while the form is visible; hiding also
			// notifies the parent and restores the buttons.
			if(Visible) {
				PositionDialog();
				easyScript.AddListener(this);
			} else {
				parent?.OnFormClose();
				EasyScriptEnable();
				easyScript.RemoveListener(this);
			}
		}

		#region Designer generated code

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The panel's designer size of 480x128 at (12,42) and the 503x180 client area are replaced
		/// by ResizeToDeviceSize once DisplaySize is set.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignatureDialog));
			this.acceptButton = new System.Windows.Forms.Button();
			this.clearButton = new System.Windows.Forms.Button();
			this.nextButton = new System.Windows.Forms.Button();
			this.prevButton = new System.Windows.Forms.Button();
			this.signature = new SignaturePanel();
			this.SuspendLayout();
			// 
			// acceptButton
			// 
			this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.acceptButton.Location = new System.Drawing.Point(417, 12);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(75, 23);
			this.acceptButton.TabIndex = 4;
			this.acceptButton.Text = "&Accept";
			this.acceptButton.UseVisualStyleBackColor = true;
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// clearButton
			// 
			this.clearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.clearButton.Location = new System.Drawing.Point(336, 12);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new System.Drawing.Size(75, 23);
			this.clearButton.TabIndex = 3;
			this.clearButton.Text = "&Clear";
			this.clearButton.UseVisualStyleBackColor = true;
			this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// nextButton
			// 
			this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.nextButton.Location = new System.Drawing.Point(255, 12);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(75, 23);
			this.nextButton.TabIndex = 2;
			this.nextButton.Text = "&Next";
			this.nextButton.UseVisualStyleBackColor = true;
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// prevButton
			// 
			this.prevButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.prevButton.Location = new System.Drawing.Point(174, 13);
			this.prevButton.Name = "prevButton";
			this.prevButton.Size = new System.Drawing.Size(75, 23);
			this.prevButton.TabIndex = 1;
			this.prevButton.Text = "&Previous";
			this.prevButton.UseVisualStyleBackColor = true;
			this.prevButton.Click += new System.EventHandler(this.prevButton_Click);
			// 
			// signature
			// 
			this.signature.BackColor = System.Drawing.Color.White;
			this.signature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.signature.Location = new System.Drawing.Point(12, 42);
			this.signature.Name = "signature";
			this.signature.Size = new System.Drawing.Size(480, 128);
			this.signature.TabIndex = 5;
			// 
			// SignatureDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(503, 180);
			this.Controls.Add(this.signature);
			this.Controls.Add(this.prevButton);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.clearButton);
			this.Controls.Add(this.acceptButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SignatureDialog";
			this.Text = "ScripTouch Signature for Epic Hyperspace";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SignatureDialog_FormClosing);
			this.Load += new System.EventHandler(this.SignatureDialog_Load);
			this.Shown += new System.EventHandler(this.SignatureDialog_Shown);
			this.VisibleChanged += new System.EventHandler(this.SignatureDialog_VisibleChanged);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SignatureDialog_Paint);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SignatureDialog_KeyDown);
			this.Move += new System.EventHandler(this.SignatureDialog_Move);
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components = null;
		internal System.Windows.Forms.Button acceptButton;
		internal System.Windows.Forms.Button clearButton;
		internal System.Windows.Forms.Button nextButton;
		internal System.Windows.Forms.Button prevButton;
		private SignaturePanel signature;
		#endregion
	}
}
