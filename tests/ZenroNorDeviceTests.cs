/*
 * Exercises a device against simulated pads, end to end. Each test either attaches a pad with
 * `Pad.Attach` and finds it through `DeviceManager`, or gets an already opened device from
 * `Pad.Open`, sometimes with an input script added after the pad text. The shared `Listener`
 * records every callback in arrival order, so tests can assert on both the kind and the sequence
 * of events. The notification test starts and stops `DeviceManager` around its own work and polls
 * with `Wait`, because attach and detach are reported asynchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;
using ZenroNor;

public class ZenroNorDeviceTests {

	/// <summary>
	/// Implements all three listener interfaces so one object can serve the input, firmware and
	/// notification tests, appending whatever arrives to `Events`.
	/// </summary>
	class Listener : IInputListener, IFirmwareListener, IDeviceNotificationListener {
		public readonly List<object> Events = new List<object>();
		public void ReceiveCoordinateEvent(Coordinate c) { Events.Add(c); }
		public void ReceiveDebugCoordinateEvent(DebugCoordinate c) { Events.Add(c); }
		public void ReceiveMagneticStripEvent(MagneticCardSwipe c) { Events.Add(c); }
		public void ReceiveADCScanValues(ADCScanValues c) { Events.Add(c); }
		public void ReceiveADCChannelValues(ADCChannelValues c) { Events.Add(c); }
		public void ReceiveButtonEvent(ButtonEvent c) { Events.Add(c); }
		public void ReceiveFirmwareUpdateNotification(double pct) { Events.Add(pct); }
		public void ReceiveFirmwareUpdateComplete() { Events.Add("complete"); }
		/// <summary>
		/// The notification callbacks lock `Events` because they come asynchronously, while the
		/// test thread polls the list in `Wait`.
		/// </summary>
		public void ReceiveDeviceAttachedNotification(string path, Device device) { lock (Events) Events.Add("attached " + device.GetModel()); }
		public void ReceiveDeviceDetachedNotification(string path, Device device) { lock (Events) Events.Add("detached " + device.GetModel()); }
	}

	[Fact]
	public void FindsAndOpensAPadAndReadsItsIdentityAndConfiguration() {
		// The device must be attached before `GetAttachedDevices` runs, since the list is built
		// from the pads present at that moment.
		Pad.Attach(Pad.Colour);
		List<Device> devices = DeviceManager.GetAttachedDevices();
		Device device = Assert.Single(devices);
		Assert.Equal("Test Colour", device.GetModel());
		Assert.Equal(0x0acd, device.GetVendorId());
		Assert.Equal(0x0801, device.GetProductId());
		Assert.Equal("T-1", device.GetUuid());
		Assert.False(device.IsOpen());
		device.Open();
		Assert.True(device.IsOpen());
		ZenroNor.Version v = device.GetVersionInfo();
		Assert.Equal("4.1.0", v.GetFirmwareVersionString());
		Assert.True(v.FirmwareAfter(4, 0, 0));
		Assert.Equal(0x81, device.GetCapabilities().GetCardReader());
		Display display = device.GetDisplayInfo();
		Assert.Equal(new[] { 320, 240, 16 }, new[] { display.GetWidth(), display.GetHeight(), display.GetColorDepth() });
		// Text width is 8 per character here, so the five letters of "Hello" give 5 × 8 = 40.
		Assert.Equal(5 * 8u, device.GetTextWidth("Hello"));
		Assert.Equal(16u, device.GetTextHeight("Hello"));
		Assert.Equal(4095, device.GetCoordinateRange().GetXMax());
		OutputConfiguration output = device.GetOutputConfiguration();
		Assert.Equal(0x10400L, output.GetOutputReport());
		Assert.Equal(1u, output.GetOutputMode());
		Assert.Equal(50, output.GetPacketsPerSecond());
		// `SetOutputReport` replaces the whole mask, so the 0x10000 bit of the earlier 0x10400 is
		// dropped: 0x80000000 (debug) | 0x400 (touch) gives the 0x80000400 read back below.
		output.SetOutputReport(OutputConfiguration.OutputConfigurationDebugData | OutputConfiguration.OutputConfigurationTouch);
		device.SetOutputConfiguration(output);
		Assert.Equal(0x80000400L, device.GetOutputConfiguration().GetOutputReport());
		Assert.Equal(4, device.GetPeripheralConfiguration().GetMagCardOutput());
		// The write is checked by reading back from the device rather than from the local object,
		// so it proves the pad stored 12.
		device.SetPeripheralConfiguration(new PeripheralConfiguration(12, false, false));
		Assert.Equal(12, device.GetPeripheralConfiguration().GetMagCardOutput());
		DisplaySettings settings = device.GetDisplaySettings();
		settings.SetBrightness(40);
		device.SetDisplaySettings(settings);
		Assert.Equal(40, device.GetDisplaySettings().GetBrightness());
		device.Close();
		Assert.False(device.IsOpen());
	}

	[Fact]
	public void RegionsAndScreensAreReadBackAsTheyWereSet() {
		Device device = Pad.Open(Pad.Colour);
		// One region of each concrete kind is used, so every subtype's encoding is round-tripped;
		// comparing `ToString` output checks every field at once.
		Region[] set = {
			new RegionContainer(10, true, true, true, true, false, true, false, 7, 1, 300, 2, 200, 255, 0, 0, 0, 255, 255, 255, 255, true, 3, 4, 5),
			new RegionButton(11, true, true, true, true, true, true, false, 0, 5, 60, 210, 235, 255, 0, 0, 255, 255, 200, 200, 200,
				7, true, false, true, false, true, 9, "Accept", 21, 22),
			new RegionGraphic(12, false, true, false, true, false, false, true, 0, 0, 10, 0, 10, 128, 1, 2, 3, 64, 4, 5, 6,
				8, ResourceInfo.Justification.RIGHT, ResourceInfo.Justification.CENTER, 2),
			new RegionLine(13, false, false, true, true, false, false, false, 0, 20, 300, 180, 181, 255, 0, 0, 0, 255, 255, 255, 255, 7, 2, 1),
			new RegionText(14, false, true, true, true, false, false, false, 0, 0, 320, 0, 20, 255, 0, 0, 0, 255, 255, 255, 255,
				3, 1, ResourceInfo.Justification.CENTER, ResourceInfo.Justification.BOTTOM, 6),
		};
		foreach (Region r in set) {
			device.SetDeviceRegion(r);
		}
		foreach (Region r in set) {
			device.SetRegionIndex(r.GetNumber());
			Region back = device.GetDeviceRegion();
			Assert.IsType(r.GetType(), back);
			Assert.Equal(r.ToString(), back.ToString());
		}
		// Slot 20 was never written, so the device reports it as a `RegionNull`.
		device.SetRegionIndex(20);
		Assert.IsType<RegionNull>(device.GetDeviceRegion());
		Region[] all = device.GetRegions();
		// `GetRegions` always returns 32 slots, stored by number minus one, so region 11 sits at
		// index 10.
		Assert.Equal(32, all.Length);
		Assert.Equal(11, all[10].GetNumber());
		Assert.Equal("Accept", ((RegionButton)all[10]).GetCaption());

		Screen screen = new Screen();
		screen.SetNumber(7);
		screen.SetTimeout(30);
		screen.SetTimeoutNextScreen(6);
		screen.AddRegion(10);
		screen.AddRegion(11, 6);
		device.SetScreen(screen);
		Assert.Equal(screen.ToString(), device.GetScreen(7).ToString());

		// Restoring the defaults wipes both the regions and the stored screen 7, so reading that
		// screen afterwards throws.
		device.RestoreDefaultRegions();
		device.SetRegionIndex(11);
		Assert.IsType<RegionNull>(device.GetDeviceRegion());
		Assert.Throws<STException>(() => device.GetScreen(7));
		device.Close();
	}

	[Fact]
	public void ReadHandsEachInputKindToEveryListener() {
		// The seven script lines yield nine events, because `press 11` produces a button-down, a
		// button-up and a button-press.
		Device device = Pad.Open(Pad.Colour + "down 100 200\nup\npress 11\ncard 1 0 0 16 %B4111111111111111^DOE/J^2712101?|;4111111111111111=2712101?|\n"
			+ "adcscan 1 0 1 2 3 4\nadcchannel 2 10 20 30 40\ndebug 1 1 4 90 10 80 20 2 -3 50 60 5\n");
		// The button must be defined as region 11 before reading, so the scripted press is tied to
		// a known region.
		device.SetDeviceRegion(new RegionButton(11, true, true, true, true, true, true, false, 0, 100, 200, 10, 30, 255, 0, 0, 0, 255, 255, 255, 255,
			7, true, true, true, true, false, 0, "Accept", 0, 0));
		Listener listener = new Listener(), second = new Listener();
		device.RegisterInputListener(listener);
		device.RegisterInputListener(second);
		// Each `Read` delivers one event. The tenth call below finds the script exhausted and must
		// add nothing, which the counts of 9 confirm.
		for (int i = 0; i < 9; i++) {
			device.Read();
		}
		device.Read();
		Assert.Equal(9, listener.Events.Count);
		Assert.Equal(9, second.Events.Count);
		Coordinate down = (Coordinate)listener.Events[0], up = (Coordinate)listener.Events[1];
		Assert.True(down.IsPenDown() && down.GetX() == 100 && down.GetY() == 200);
		Assert.False(up.IsPenDown());
		Assert.IsType<ButtonDown>(listener.Events[2]);
		Assert.IsType<ButtonUp>(listener.Events[3]);
		ButtonPress press = Assert.IsType<ButtonPress>(listener.Events[4]);
		// 150 and 20 lie midway between the 100/200 and 10/30 values given to the region above.
		Assert.Equal(new[] { 150, 20, 11 }, new[] { press.GetX(), press.GetY(), press.GetRegion() });
		MagneticCardSwipe swipe = (MagneticCardSwipe)listener.Events[5];
		Assert.Equal("4111111111111111", swipe.ParseAsFinancialCard().GetTrackTwo().GetAccountNumber());
		Assert.Equal(4, ((ADCScanValues)listener.Events[6]).GetYMax());
		Assert.Equal(40, ((ADCChannelValues)listener.Events[7]).GetSample4());
		DebugCoordinate debug = (DebugCoordinate)listener.Events[8];
		Assert.Equal(new[] { -3, 5 }, new[] { debug.GetYErrCor(), debug.GetRegion() });

		// Reading from a closed device must throw rather than return quietly.
		device.UnregisterInputListener(second);
		device.Close();
		Assert.Throws<STException>(() => device.Read());
	}

	[Fact]
	public void OpenWithNoPadFailsAndThereIsNothingToFind() {
		Device device = Pad.Open(Pad.Colour);
		device.Close();
		// Pointing the pad variable at a file that does not exist leaves nothing attached, so
		// reopening the previously closed device and querying it both fail.
		Environment.SetEnvironmentVariable("ZENRONOR_PAD", Path.Combine(Path.GetTempPath(), "no-such.pad"));
		Assert.Empty(DeviceManager.GetAttachedDevices());
		Assert.Throws<STException>(() => device.Open());
		Assert.Throws<STException>(() => device.GetVersionInfo());
	}

	const string Srec = "S0030000FC\nS11300780102030405060708090A0B0C0D0E0F10EC\nS20C000100AAAAAAAAAAAAAAAAA2\nS9030000FC\n";

	[Fact]
	public void AnSrecPackageIsUploadedWithRisingProgress() {
		Device device = Pad.Open(Pad.Colour);
		SRECFirmwarePackage package = new SRECFirmwarePackage();
		package.ReadStream(new MemoryStream(Encoding.ASCII.GetBytes(Srec)));
		Listener listener = new Listener();
		device.UpdateFirmware(package, listener);
		// With three pages, each one adds a third to the progress: 33.3, 66.7, then 100.
		// "complete" is reported only after the last page.
		Assert.Equal(new object[] { 100.0 / 3, 200.0 / 3, 100.0, "complete" }, listener.Events.ToArray());
		Assert.Equal(3, Host.zn_firmware_pages());
		device.Close();
	}

	/// <summary>
	/// `NextPage` throws `InvalidOperationException`, so an `STException` from the update shows the
	/// restriction was checked before any page was requested.
	/// </summary>
	class Refusing : IFirmwareRestriction, IFirmwarePackage {
		public bool MeetsRestriction(Device d) { return false; }
		public void ReadStream(Stream stream) { }
		public FirmwarePage NextPage() { throw new InvalidOperationException("a page was asked for"); }
		public int GetPageCount() { return 1; }
		public List<IFirmwareRestriction> GetRestrictions() { return new List<IFirmwareRestriction> { this }; }
	}

	[Fact]
	public void APackageThePadDoesNotMeetIsRefusedBeforeAnyPage() {
		Device device = Pad.Open(Pad.Colour);
		Listener listener = new Listener();
		Assert.Throws<STException>(() => device.UpdateFirmware(new Refusing(), listener));
		Assert.Empty(listener.Events);
		// The pad reports product 0x0801, so only a restriction listing that ID is met.
		Assert.False(new DeviceProductRestriction(new[] { new FWFirmwareDevice { ProductId = 0x0802 } }).MeetsRestriction(device));
		Assert.True(new DeviceProductRestriction(new[] { new FWFirmwareDevice { ProductId = 0x0801 } }).MeetsRestriction(device));
		device.Close();
	}

	[Fact]
	public void ListenersAreToldOfPadsAppearingAndGoing() {
		string path = Pad.Attach(Pad.Colour);
		// The file is removed again so that the pad appears only after `Initialize` and the
		// listener are in place, and is reported as a fresh attach.
		File.Delete(path);
		Listener listener = new Listener();
		DeviceManager.Initialize();
		try {
			DeviceManager.AddDeviceNotificationListener(listener);
			File.WriteAllText(path, Pad.Colour);
			Wait(listener, 1);
			File.Delete(path);
			Wait(listener, 2);
			// The extra pause gives any duplicate notification time to arrive before asserting
			// that exactly two were seen.
			Thread.Sleep(600);
			Assert.Equal(new object[] { "attached Test Colour", "detached Test Colour" }, listener.Events.ToArray());
		} finally {
			// Cleanup runs in `finally` so a failed assertion still stops the manager and cannot
			// disturb other tests.
			DeviceManager.RemoveDeviceNotificationListener(listener);
			DeviceManager.Destroy();
		}
	}

	/// <summary>
	/// Polls up to 100 × 50 ms, about five seconds, and returns quietly on timeout, leaving the
	/// caller's assertion to report the failure.
	/// </summary>
	static void Wait(Listener listener, int count) {
		for (int i = 0; i < 100 && listener.Events.Count < count; i++) {
			Thread.Sleep(50);
		}
	}
}
