using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ZenroNor {

	/// <summary>
	/// One signature pad, reached through the native HID helper libobvodex_zenronor. Commands are
	/// feature reports; pen, button, card and ADC input arrives as input reports that Read() parses.
	///
	/// Wire layout. Byte 0 of every report is its id; numbers are little-endian (int16 = 2 bytes,
	/// int32 = 4 bytes). A get returns the id and the payload that the matching set sends.
	/// Feature reports:
	///   0x01 version            get  [kernel major, minor, release][firmware major, minor, release][asic], packed decimal digits
	///   0x02 capabilities       get  30 x int32 in Capabilities' constructor order (the bool as 0 or 1)
	///   0x03 screen/region info get  8 x int32 in ScreenRegionInfo's constructor order
	///   0x04 display settings   get/set [setCommand][brightness]
	///   0x05 output config      get/set [outputReport, 8 bytes][outputMode][compressionMode][packetsPerSecond int16][saveAsDefault][loadFactorySettings]
	///   0x06 peripheral config  get/set [magCardOutput int32][saveAsDefault][loadFactorySettings]
	///   0x07 run mode           set  [mode]
	///   0x08 zenronor mode      set  [0 or 1]
	///   0x09 easyscript mode    set  [0 or 1]
	///   0x0A reboot             set  []
	///   0x10 region             set  a region record; get: the record at the region index, a null record for a slot never set
	///   0x11 region index       set  [number]
	///   0x12 primary region     set  [number]
	///   0x13 default regions    set  [] (the pad forgets every region and screen that was set)
	///   0x14 screen             set  a screen record; get with the screen number in byte 1: that screen's record
	///   0x15 active screen      set  [number]
	///   0x16 save screens       set  [ResourceInfo.ScreenRegionSaveChanges]
	///   0x17 clear screen       set  []
	///   0x18 draw text          set  [x int16][y int16][align][transparent][UTF-8 text]
	///   0x19 firmware page      set  [address int32][128 data bytes][checksum]
	///   0x1A write image        set  [x int16][y int16][mode][the image as a BMP file]
	/// Region record: [0x10][type: 0 null, 1 container, 2 button, 3 graphic, 4 line, 5 text][number]
	///   [flags: bit 0 acceptTouch, 1 decode, 2 visible, 3 inUse, 4 hasFrame, 5 outputToHost, 6 reserved1]
	///   [reserved2 int32][x1][x2][y1][y2 int16 each][foreground ARGB int32][background ARGB int32], then by type:
	///   container [inkEnabled][inkWidth][reserved1][reserved2 int32 each];
	///   button [parent int32][flags: bit 0 enable, 1 highlightOnSelect, 2 clearOnSelect, 3 confirmOnSelect, 4 useResource]
	///     [buttonReserved][resourceNumberNormal][resourceNumberSelected int32 each][caption length][UTF-8 caption];
	///   graphic [resourceNumber int32][horizontal][vertical justification][graphicReserved int32];
	///   line [parent][width][lineReserved int32 each];
	///   text [resourceNumber][fontNumber int32][horizontal][vertical justification][textReserved int32].
	/// Screen record: [0x14][number][resetTimeoutOnActivity][timeout int32][timeoutNextScreen int32][count]
	///   [count region indexes][count next screens, one byte each][reserved count][reserved int32 each].
	/// Input reports:
	///   0x21 coordinate       [flags: bit 0 penDown, 1 dataSource][x][y int16]
	///   0x22 debug coordinate [flags][offset][xMax][xMin][yMax][yMin][xErrCor][yErrCor][xMapped][yMapped int16][region]
	///   0x23 card swipe       [format][track one, two, three status][track one, two, three length][ASCII tracks]
	///   0x24 ADC scan         [flags][xMin][xMax][yMin][yMax int16]
	///   0x25 ADC channel      [channel][sample 1 to 4 int16]
	///   0x26 button           [0 down, 1 move, 2 up, 3 press][x][y int16][region]
	/// </summary>
	public class Device {

		/// <summary>
		/// Run modes for SetRunMode.
		/// </summary>
		public static class RunMode {
			public const int Idle = 0;
			public const int RunWinServer1 = 2;
		}

		/// <summary>
		/// Alignments for DrawText.
		/// </summary>
		public static class DeviceTextAlign {
			public const int Left = 0;
			public const int Center = 2;
		}

		private const string Library = "libobvodex_zenronor";
		private const int ReportLength = 1024;
		private const int ReadTimeout = 100;

		[DllImport(Library)]
		internal static extern int zn_count();

		[DllImport(Library)]
		internal static extern int zn_info(int index, out int vendorId, out int productId, StringBuilder model, int modelLength,
			StringBuilder serial, int serialLength, StringBuilder path, int pathLength);

		[DllImport(Library)]
		private static extern int zn_open(string path);

		[DllImport(Library)]
		private static extern void zn_close(int handle);

		[DllImport(Library)]
		private static extern int zn_get_feature(int handle, byte[] buffer, int length);

		[DllImport(Library)]
		private static extern int zn_set_feature(int handle, byte[] buffer, int length);

		[DllImport(Library)]
		private static extern int zn_read(int handle, byte[] buffer, int length, int timeout);

		private readonly string path;
		private readonly int vendorId;
		private readonly int productId;
		private readonly string model;
		private readonly string uuid;
		private readonly List<IInputListener> listeners = new List<IInputListener>();
		private int handle = -1;
		private Display display;

		internal Device(string path, int vendorId, int productId, string model, string uuid) {
			this.path = path;
			this.vendorId = vendorId;
			this.productId = productId;
			this.model = model;
			this.uuid = uuid;
		}

		/// <summary>
		/// Opens the pad, then reads its display so text sizes need no round trip.
		/// </summary>
		public void Open() {
			int h = zn_open(path);
			if (h < 0) {
				throw new STException("Cannot open the pad at " + path);
			}
			handle = h;
			Capabilities c = GetCapabilities();
			ScreenRegionInfo info = GetScreenRegionInfo();
			display = new Display(c.GetDisplayWidth(), c.GetDisplayHeight(), c.GetColorDepth(),
				info.GetCharacterWidth(), info.GetCharacterHeight());
		}

		public void Close() {
			int h = handle;
			handle = -1;
			if (h >= 0) {
				zn_close(h);
			}
		}

		public bool IsOpen() {
			return handle >= 0;
		}

		/// <summary>
		/// Waits a short time for one input report and hands what it carries to every registered
		/// listener. Nothing arriving in that time is not an error.
		/// </summary>
		public void Read() {
			byte[] r = new byte[ReportLength];
			int h = handle;
			int n = h < 0 ? -1 : zn_read(h, r, r.Length, ReadTimeout);
			if (n < 0) {
				handle = -1;
				throw new STException("The pad is closed or gone");
			}
			if (n == 0) {
				return;
			}
			List<IInputListener> current;
			lock (listeners) {
				current = new List<IInputListener>(listeners);
			}
			bool penDown = (r[1] & 1) != 0;
			bool dataSource = (r[1] & 2) != 0;
			switch (r[0]) {
				case 0x21:
					Coordinate c = new Coordinate(penDown, dataSource, U16(r, 2), U16(r, 4));
					current.ForEach(l => l.ReceiveCoordinateEvent(c));
					break;
				case 0x22:
					DebugCoordinate d = new DebugCoordinate(penDown, dataSource, U16(r, 2), U16(r, 4), U16(r, 6), U16(r, 8),
						U16(r, 10), (short)U16(r, 12), (short)U16(r, 14), U16(r, 16), U16(r, 18), r[20]);
					current.ForEach(l => l.ReceiveDebugCoordinateEvent(d));
					break;
				case 0x23:
					string one = Encoding.ASCII.GetString(r, 8, r[5]);
					string two = Encoding.ASCII.GetString(r, 8 + r[5], r[6]);
					string three = Encoding.ASCII.GetString(r, 8 + r[5] + r[6], r[7]);
					MagneticCardSwipe m = new MagneticCardSwipe(r[1], r[2], r[3], r[4], one, two, three);
					current.ForEach(l => l.ReceiveMagneticStripEvent(m));
					break;
				case 0x24:
					ADCScanValues s = new ADCScanValues(penDown, dataSource, U16(r, 2), U16(r, 4), U16(r, 6), U16(r, 8));
					current.ForEach(l => l.ReceiveADCScanValues(s));
					break;
				case 0x25:
					ADCChannelValues a = new ADCChannelValues(r[1], U16(r, 2), U16(r, 4), U16(r, 6), U16(r, 8));
					current.ForEach(l => l.ReceiveADCChannelValues(a));
					break;
				case 0x26:
					int x = U16(r, 2), y = U16(r, 4), region = r[6];
					ButtonEvent b = r[1] == 0 ? new ButtonDown(x, y, region)
						: r[1] == 1 ? new ButtonMove(x, y, region)
						: r[1] == 2 ? (ButtonEvent)new ButtonUp(x, y, region)
						: new ButtonPress(x, y, region);
					current.ForEach(l => l.ReceiveButtonEvent(b));
					break;
			}
		}

		public void RegisterInputListener(IInputListener listener) {
			lock (listeners) {
				listeners.Add(listener);
			}
		}

		public void UnregisterInputListener(IInputListener listener) {
			lock (listeners) {
				listeners.Remove(listener);
			}
		}

		public string GetModel() {
			return model;
		}

		public int GetVendorId() {
			return vendorId;
		}

		public int GetProductId() {
			return productId;
		}

		public string GetUuid() {
			return uuid;
		}

		internal string GetPath() {
			return path;
		}

		public Version GetVersionInfo() {
			byte[] r = GetFeature(0x01);
			return new Version(r[1], r[2], r[3], r[4], r[5], r[6], r[7]);
		}

		public Capabilities GetCapabilities() {
			byte[] r = GetFeature(0x02);
			Func<int, int> v = i => BitConverter.ToInt32(r, 1 + 4 * i);
			return new Capabilities(v(0), v(1), v(2), v(3), v(4), v(5), v(6), v(7), v(8), v(9), v(10), v(11), v(12), v(13),
				v(14), v(15), v(16), v(17), v(18), v(19), v(20), v(21), v(22), v(23) != 0, v(24), v(25), v(26), v(27), v(28), v(29));
		}

		private ScreenRegionInfo GetScreenRegionInfo() {
			byte[] r = GetFeature(0x03);
			Func<int, int> v = i => BitConverter.ToInt32(r, 1 + 4 * i);
			return new ScreenRegionInfo(v(0), v(1), v(2), v(3), v(4), v(5), v(6), v(7), new int[0]);
		}

		/// <summary>
		/// The display as read when the pad was opened.
		/// </summary>
		public Display GetDisplayInfo() {
			RequireOpen();
			return display;
		}

		/// <summary>
		/// The range of the pad's coordinates, from its capabilities.
		/// </summary>
		public CoordinateRange GetCoordinateRange() {
			Capabilities c = GetCapabilities();
			return new CoordinateRange(c.GetCoordinateXMin(), c.GetCoordinateXMax(), c.GetCoordinateYMin(), c.GetCoordinateYMax());
		}

		public DisplaySettings GetDisplaySettings() {
			byte[] r = GetFeature(0x04);
			return new DisplaySettings(r[1], r[2]);
		}

		public void SetDisplaySettings(DisplaySettings settings) {
			SetFeature(0x04, settings.GetSetCommand(), settings.GetBrightness());
		}

		public OutputConfiguration GetOutputConfiguration() {
			byte[] r = GetFeature(0x05);
			return new OutputConfiguration(BitConverter.ToInt64(r, 1), r[9], r[10], BitConverter.ToUInt16(r, 11),
				r[13] != 0, r[14] != 0);
		}

		public void SetOutputConfiguration(OutputConfiguration c) {
			MemoryStream s = Record(0x05);
			s.Write(BitConverter.GetBytes(c.GetOutputReport()), 0, 8);
			s.WriteByte((byte)c.GetOutputMode());
			s.WriteByte((byte)c.GetCompressionMode());
			s.Write(BitConverter.GetBytes((ushort)c.GetPacketsPerSecond()), 0, 2);
			s.WriteByte((byte)(c.GetSaveAsDefault() ? 1 : 0));
			s.WriteByte((byte)(c.GetLoadFactorySettings() ? 1 : 0));
			Send(s.ToArray());
		}

		public PeripheralConfiguration GetPeripheralConfiguration() {
			byte[] r = GetFeature(0x06);
			return new PeripheralConfiguration(BitConverter.ToInt32(r, 1), r[5] != 0, r[6] != 0);
		}

		public void SetPeripheralConfiguration(PeripheralConfiguration c) {
			MemoryStream s = Record(0x06);
			s.Write(BitConverter.GetBytes(c.GetMagCardOutput()), 0, 4);
			s.WriteByte((byte)(c.GetSaveAsDefault() ? 1 : 0));
			s.WriteByte((byte)(c.GetLoadFactorySettings() ? 1 : 0));
			Send(s.ToArray());
		}

		public void SetRunMode(int mode) {
			SetFeature(0x07, (byte)mode);
		}

		public void SetZenronorMode(bool enabled) {
			SetFeature(0x08, (byte)(enabled ? 1 : 0));
		}

		public void SetEasyscriptMode(bool enabled) {
			SetFeature(0x09, (byte)(enabled ? 1 : 0));
		}

		/// <summary>
		/// Restarts the pad; the caller closes and opens it again afterwards.
		/// </summary>
		public void RebootGenII() {
			SetFeature(0x0A);
		}

		/// <summary>
		/// Every region slot of the pad, slot i holding region number i + 1.
		/// </summary>
		public Region[] GetRegions() {
			Region[] regions = new Region[GetScreenRegionInfo().GetRegionCount()];
			for (int i = 0; i < regions.Length; i++) {
				SetRegionIndex((byte)(i + 1));
				regions[i] = GetDeviceRegion();
			}
			return regions;
		}

		public void SetRegion(Region region) {
			SetDeviceRegion(region);
		}

		public void SetDeviceRegion(Region region) {
			MemoryStream s = Record(0x10);
			RegionContainer container = region as RegionContainer;
			RegionButton button = region as RegionButton;
			RegionGraphic graphic = region as RegionGraphic;
			RegionLine line = region as RegionLine;
			RegionText text = region as RegionText;
			s.WriteByte((byte)(container != null ? 1 : button != null ? 2 : graphic != null ? 3 : line != null ? 4 : text != null ? 5 : 0));
			s.WriteByte(region.GetNumber());
			s.WriteByte(Flags(region.AcceptsTouch(), region.IsDecode(), region.IsVisible(), region.IsInUse(), region.HasFrame(),
				region.GetOutputToHost(), region.IsReserved1()));
			Int(s, (int)region.GetReserved2());
			Short(s, region.GetX1());
			Short(s, region.GetX2());
			Short(s, region.GetY1());
			Short(s, region.GetY2());
			Int(s, region.GetColorForeground().ToArgb());
			Int(s, region.GetColorBackground().ToArgb());
			if (container != null) {
				s.WriteByte((byte)(container.IsInkEnabled() ? 1 : 0));
				Int(s, container.GetInkWidth(), container.GetContainerReserved1(), container.GetContainerReserved2());
			} else if (button != null) {
				Int(s, button.GetParent());
				s.WriteByte(Flags(button.IsEnabled(), button.WillHighlightOnSelect(), button.WillClearOnSelect(),
					button.WillConfirmOnSelect(), button.GetUseResource()));
				Int(s, button.GetButtonReserved(), button.GetResourceNumberNormal(), button.GetResourceNumberSelected());
				byte[] caption = Encoding.UTF8.GetBytes(button.GetCaption() ?? "");
				s.WriteByte((byte)caption.Length);
				s.Write(caption, 0, caption.Length);
			} else if (graphic != null) {
				Int(s, graphic.GetResourceNumber());
				s.WriteByte((byte)graphic.GetHorizontalJustification());
				s.WriteByte((byte)graphic.GetVerticalJustification());
				Int(s, graphic.GetGraphicReserved());
			} else if (line != null) {
				Int(s, line.GetParent(), line.GetWidth(), line.GetLineReserved());
			} else if (text != null) {
				Int(s, text.GetResourceNumber(), text.GetFontNumber());
				s.WriteByte((byte)text.GetHorizontalJustification());
				s.WriteByte((byte)text.GetVerticalJustification());
				Int(s, text.GetTextReserved());
			}
			Send(s.ToArray());
		}

		public void SetPrimaryRegion(byte number) {
			SetFeature(0x12, number);
		}

		public void RestoreDefaultRegions() {
			SetFeature(0x13);
		}

		/// <summary>
		/// Chooses the region that GetDeviceRegion reads.
		/// </summary>
		public void SetRegionIndex(byte number) {
			SetFeature(0x11, number);
		}

		/// <summary>
		/// Reads the region at the index set by SetRegionIndex, as the subclass it was set as.
		/// </summary>
		public Region GetDeviceRegion() {
			byte[] r = GetFeature(0x10);
			int f = r[3];
			Func<int, bool> bit = i => (f & (1 << i)) != 0;
			Func<int, int> v = i => BitConverter.ToInt32(r, i);
			Color fore = Color.FromArgb(v(16)), back = Color.FromArgb(v(20));
			byte number = r[2];
			uint reserved2 = (uint)v(4);
			ushort x1 = U16(r, 8), x2 = U16(r, 10), y1 = U16(r, 12), y2 = U16(r, 14);
			switch (r[1]) {
				case 1:
					return new RegionContainer(number, bit(0), bit(1), bit(2), bit(3), bit(4), bit(5), bit(6), reserved2, x1, x2, y1, y2,
						fore.A, fore.R, fore.G, fore.B, back.A, back.R, back.G, back.B, r[24] != 0, v(25), v(29), v(33));
				case 2:
					int b = r[28];
					return new RegionButton(number, bit(0), bit(1), bit(2), bit(3), bit(4), bit(5), bit(6), reserved2, x1, x2, y1, y2,
						fore.A, fore.R, fore.G, fore.B, back.A, back.R, back.G, back.B, v(24), (b & 1) != 0, (b & 2) != 0, (b & 4) != 0,
						(b & 8) != 0, (b & 16) != 0, v(29), Encoding.UTF8.GetString(r, 42, r[41]), v(33), v(37));
				case 3:
					return new RegionGraphic(number, bit(0), bit(1), bit(2), bit(3), bit(4), bit(5), bit(6), reserved2, x1, x2, y1, y2,
						fore.A, fore.R, fore.G, fore.B, back.A, back.R, back.G, back.B, v(24), (ResourceInfo.Justification)r[28],
						(ResourceInfo.Justification)r[29], v(30));
				case 4:
					return new RegionLine(number, bit(0), bit(1), bit(2), bit(3), bit(4), bit(5), bit(6), reserved2, x1, x2, y1, y2,
						fore.A, fore.R, fore.G, fore.B, back.A, back.R, back.G, back.B, v(24), v(28), v(32));
				case 5:
					return new RegionText(number, bit(0), bit(1), bit(2), bit(3), bit(4), bit(5), bit(6), reserved2, x1, x2, y1, y2,
						fore.A, fore.R, fore.G, fore.B, back.A, back.R, back.G, back.B, v(24), v(28), (ResourceInfo.Justification)r[32],
						(ResourceInfo.Justification)r[33], v(34));
				default:
					return new RegionNull(number, bit(0), bit(1), bit(2), bit(3), bit(4), bit(5), bit(6), reserved2, x1, x2, y1, y2,
						fore.A, fore.R, fore.G, fore.B, back.A, back.R, back.G, back.B);
			}
		}

		public void SetScreen(Screen screen) {
			MemoryStream s = Record(0x14);
			int[] regions = screen.GetRegionIndexes(), next = screen.GetScreenNextList(), reserved = screen.GetReserved();
			s.WriteByte((byte)screen.GetNumber());
			s.WriteByte((byte)(screen.GetResetTimeoutOnActivity() ? 1 : 0));
			Int(s, screen.GetTimeout(), screen.GetTimeoutNextScreen());
			s.WriteByte((byte)regions.Length);
			Array.ForEach(regions, i => s.WriteByte((byte)i));
			Array.ForEach(next, i => s.WriteByte((byte)i));
			s.WriteByte((byte)reserved.Length);
			Int(s, reserved);
			Send(s.ToArray());
		}

		/// <summary>
		/// Reads back a screen that was set, or throws STException when the pad holds none with
		/// that number.
		/// </summary>
		public Screen GetScreen(byte number) {
			byte[] r = GetFeature(0x14, number);
			int count = r[11];
			int[] regions = new int[count], next = new int[count], reserved = new int[r[12 + 2 * count]];
			for (int i = 0; i < count; i++) {
				regions[i] = r[12 + i];
				next[i] = r[12 + count + i];
			}
			for (int i = 0; i < reserved.Length; i++) {
				reserved[i] = BitConverter.ToInt32(r, 13 + 2 * count + 4 * i);
			}
			return new Screen(r[1], r[2] != 0, reserved, BitConverter.ToInt32(r, 3), BitConverter.ToInt32(r, 7), count, regions, next);
		}

		public void SetActiveScreen(byte number) {
			SetFeature(0x15, number);
		}

		public void SaveScreensRegions(ResourceInfo.ScreenRegionSaveChanges mode) {
			SetFeature(0x16, (byte)mode);
		}

		public void ClearScreen() {
			SetFeature(0x17);
		}

		public void DrawText(string text, uint x, uint y) {
			DrawText(text, x, y, DeviceTextAlign.Left, false);
		}

		public void DrawText(string text, uint x, uint y, int align, bool transparent) {
			MemoryStream s = Record(0x18);
			Short(s, (ushort)x);
			Short(s, (ushort)y);
			s.WriteByte((byte)align);
			s.WriteByte((byte)(transparent ? 1 : 0));
			byte[] t = Encoding.UTF8.GetBytes(text);
			s.Write(t, 0, t.Length);
			Send(s.ToArray());
		}

		/// <summary>
		/// The width in pixels of the text on one line, from the display's character cell.
		/// </summary>
		public uint GetTextWidth(string text) {
			return (uint)(text.Length * GetDisplayInfo().GetTextWidth());
		}

		/// <summary>
		/// The height in pixels of one line of text, from the display's character cell.
		/// </summary>
		public uint GetTextHeight(string text) {
			return (uint)GetDisplayInfo().GetTextHeight();
		}

		public void WriteImage(ushort x, ushort y, Bitmap image, int mode) {
			MemoryStream s = Record(0x1A);
			Short(s, x);
			Short(s, y);
			s.WriteByte((byte)mode);
			image.Save(s, ImageFormat.Bmp);
			Send(s.ToArray());
		}

		/// <summary>
		/// Uploads a firmware package to the open pad, one feature report 0x19 a page, telling the
		/// listener the percentage done after each page and then that the upload is complete. A
		/// package whose restrictions this pad does not meet is refused before any page is sent.
		/// </summary>
		public void UpdateFirmware(IFirmwarePackage package, IFirmwareListener listener) {
			foreach (IFirmwareRestriction restriction in package.GetRestrictions()) {
				if (!restriction.MeetsRestriction(this)) {
					throw new STException("The firmware package does not fit this pad");
				}
			}
			int count = package.GetPageCount(), sent = 0;
			FirmwarePage page;
			while ((page = package.NextPage()) != null) {
				MemoryStream s = Record(0x19);
				Int(s, (int)page.GetAddress());
				s.Write(page.GetData(), 0, page.GetData().Length);
				s.WriteByte(page.GetChecksum());
				Send(s.ToArray());
				listener.ReceiveFirmwareUpdateNotification(100.0 * ++sent / count);
			}
			listener.ReceiveFirmwareUpdateComplete();
		}

		private void RequireOpen() {
			if (!IsOpen()) {
				throw new STException("The pad is not open");
			}
		}

		private byte[] GetFeature(byte id, byte argument = 0) {
			RequireOpen();
			byte[] r = new byte[ReportLength];
			r[0] = id;
			r[1] = argument;
			if (zn_get_feature(handle, r, r.Length) < 0) {
				throw new STException("The pad refused get report 0x" + id.ToString("X2"));
			}
			return r;
		}

		private void SetFeature(byte id, params byte[] payload) {
			byte[] r = new byte[payload.Length + 1];
			r[0] = id;
			payload.CopyTo(r, 1);
			Send(r);
		}

		private void Send(byte[] report) {
			RequireOpen();
			if (zn_set_feature(handle, report, report.Length) < 0) {
				throw new STException("The pad refused set report 0x" + report[0].ToString("X2"));
			}
		}

		private static MemoryStream Record(byte id) {
			MemoryStream s = new MemoryStream();
			s.WriteByte(id);
			return s;
		}

		private static byte Flags(params bool[] bits) {
			int f = 0;
			for (int i = 0; i < bits.Length; i++) {
				f |= bits[i] ? 1 << i : 0;
			}
			return (byte)f;
		}

		private static void Int(MemoryStream s, params int[] values) {
			foreach (int v in values) {
				s.Write(BitConverter.GetBytes(v), 0, 4);
			}
		}

		private static void Short(MemoryStream s, ushort v) {
			s.Write(BitConverter.GetBytes(v), 0, 2);
		}

		private static ushort U16(byte[] r, int i) {
			return BitConverter.ToUInt16(r, i);
		}
	}
}
