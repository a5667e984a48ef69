/*
 * Tests the TalveTec plug-in the same way, through Host and a pad script. The tests cover
 * connection, the four pad actions, registry settings, legacy pads and pads with no screen, and
 * the JSON and stroke helpers. Ink is shared with ObvodexTests: it gives the bounding box of the
 * dark pixels, so a live image can be compared with its reconstruction without matching pixels
 * exactly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Epic.ESignature.Interfaces;
using TalveTec;
using Xunit;
using ZenroNor;

public class TalveTecTests {
	/// <summary>
	/// The same two strokes as ObvodexTests uses, after a shorter 100 pause.
	/// </summary>
	const string Strokes = "pause 100\ndown 1000 1000\ndown 2000 2000\ndown 3000 1000\nup\ndown 1000 3000\ndown 3000 3000\nup\npause 300\n";
	const string Legacy = "vendor 0x0acd\nproduct 0x0501\nmodel Test Mono\nuuid T-3\nfirmware 3.2.0\ndisplay 240 64 1\ncell 6 8\nrange 0 4095 0 4095\nregions 16\n";
	/// <summary>
	/// The pad for the no-screen test; unlike Legacy it has no cell line.
	/// </summary>
	const string NoScreen = "vendor 0x0acd\nproduct 0x01c0\nmodel Test Sign\nuuid T-0\nfirmware 2.0.5\ndisplay 240 64 0\nrange 0 4095 0 4095\nregions 16\n";

	static Host Connected(string pad, params object[] settings) {
		Host.Settings(settings);
		Pad.Attach(pad);
		Host host = new Host(new TalveTecDevice());
		Assert.Equal(ConnectionState.Connected, host.Connect());
		return host;
	}

	static Bitmap Image(string base64) {
		return new Bitmap(new MemoryStream(Convert.FromBase64String(base64)));
	}

	/// <summary>
	/// The box around the image's dark pixels, empty when there are none.
	/// </summary>
	internal static Rectangle Ink(Bitmap image) {
		// left and top start past the far edges, and right and bottom start at -1, so any dark
		// pixel pulls them in; a right of -1 at the end means there was no ink.
		int left = image.Width, top = image.Height, right = -1, bottom = -1;
		for (int x = 0; x < image.Width; x++)
			for (int y = 0; y < image.Height; y++)
				if (image.GetPixel(x, y).GetBrightness() < 0.5) {
					left = Math.Min(left, x); right = Math.Max(right, x);
					top = Math.Min(top, y); bottom = Math.Max(bottom, y);
				}
		// FromLTRB takes the last dark pixel's coordinates as right and bottom, so the box is one
		// pixel narrower and shorter than the ink; a single dark pixel at (1, 0) gives a
		// zero-width box at (1, 0).
		return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right, bottom);
	}

	[Fact]
	public void ConnectWithNoPadReportsNone() {
		Host.Settings();
		Environment.SetEnvironmentVariable("ZENRONOR_PAD", "/no/such.pad");
		using (Host host = new Host(new TalveTecDevice())) {
			Assert.Equal(ConnectionState.None, host.Connect());
		}
	}

	[Fact]
	public void AWholeSigningOnAColourPadGivesTheImageAndItsJson() {
		using (Host host = Connected(Pad.Colour + Strokes + "press 11\n")) {
			Assert.Equal("Test Colour", host.Plugin.Info.ModelInfo);
			Assert.StartsWith("4.1.0 T-1", host.Plugin.Info.VersionInfo);
			Device pad = Pad.OpenAttached();
			// Connecting alone puts regions 10, 11 and 12 on screen 7, and region 11 is the Accept
			// button.
			Assert.Equal(new[] { 10, 11, 12 }, pad.GetScreen(7).GetRegionIndexes());
			pad.SetRegionIndex(11);
			Assert.Equal("Accept", ((RegionButton)pad.GetDeviceRegion()).GetCaption());
			pad.Close();

			host.Activate(300, 300);
			UserActionEventArgs accept = host.NextAction();
			Assert.Equal(UserAction.OkSigned, accept.UserAction);
			Assert.True(host.Changes.Count > 0);
			// The last data change already carries an image with ink.
			Assert.False(Ink(Image(host.Changes.Last().Image)).IsEmpty);
			Bitmap signed = Image(accept.SignatureData.Image);
			Assert.Equal(new Size(300, 300), signed.Size);

			SerializedSignature json = SignatureEncoder.JsonToSignature(accept.SignatureData.AuthenticationData);
			Assert.Equal(new[] { true, true, true, false, true, true, false }, json.Points.Select(p => p.PenDown));
			// The JSON keeps the pad's 320 by 240 display and its 4095 maximum, not the 300 by 300
			// field.
			Assert.Equal(new[] { 320, 240 }, new[] { json.DisplaySize.Width, json.DisplaySize.Height });
			Assert.Equal(4095, json.Range.XMax);

			// The live image is laid out for the pad's own shape, as its reconstruction is.
			Rectangle live = Ink(signed), same = Ink(Image(host.Reconstruct(accept.SignatureData.AuthenticationData, 300, 300)));
			// The strokes span as far down as across; on the 4:3 pad they are drawn 3/4 as tall as wide.
			Assert.InRange((double)live.Height / live.Width, 0.7, 0.8);
			// The top and bottom of the ink in the live and rebuilt images agree to within 3
			// pixels.
			Assert.InRange(live.Top - same.Top, -3, 3);
			Assert.InRange(live.Bottom - same.Bottom, -3, 3);
			Bitmap rebuilt = Image(host.Reconstruct(accept.SignatureData.AuthenticationData, 800, 400));
			Assert.Equal(new Size(800, 400), rebuilt.Size);
			Assert.False(Ink(rebuilt).IsEmpty);
			// The two strokes are drawn apart: nothing joins the end of the first to the start of the second.
			Assert.True(rebuilt.GetPixel(400, 250).GetBrightness() > 0.5);
			// A signature drawn afresh can still be drawn on, and then disposed.
			using (SignatureGraphics graphics = new SignatureGraphics(log4net.LogManager.GetLogger(typeof(TalveTecTests)), 100, 100, 320, 240, true)) {
				// The test checks only that redrawing, adding a point and disposing do not throw.
				graphics.DrawSignatureFromScratch(TalveTecDevice.ConvertCoordinates(json.Points), json.Range);
				graphics.AddToStroke(new Coordinate(true, false, 4000, 4000), json.Range);
			}
		}
	}

	[Fact]
	public void AfterADisconnectWhileActiveTheNextConnectSignsAgain() {
		// The 2000 pause gives the test time to disconnect and reconnect before any strokes
		// arrive.
		using (Host host = Connected(Pad.Colour + "pause 2000\n" + Strokes + "press 11\n")) {
			host.Activate(400, 200);
			DeviceStatus status;
			host.Plugin.Disconnect(out status);
			Assert.Equal(ConnectionState.Connected, host.Connect());
			host.Activate(400, 200);
			Assert.Equal(UserAction.OkSigned, host.NextAction().UserAction);
		}
	}

	[Fact]
	public void DestroyRightAfterConnectReturns() {
		Host.Settings();
		Pad.Attach(Pad.Colour);
		TalveTecDevice plugin = new TalveTecDevice();
		// Runs on a task with a 10-second limit, so a hang in Destroy fails the test instead of
		// blocking the run.
		Assert.True(Task.Run(() => {
			DeviceStatus status;
			plugin.Connect(out status);
			plugin.Destroy();
		}).Wait(10000), "Destroy waited for the connecting thread forever");
	}

	[Fact]
	public void AcceptClearNextAndPreviousGiveTheirActions() {
		// Region 11 accepts, 12 clears, 13 is Next and 14 is Previous. An accept right after a
		// clear counts as unsigned, Next after strokes as signed, and Previous right after Next as
		// unsigned.
		using (Host host = Connected(Pad.Colour + "pause 100\npress 11\n" + Strokes + "press 12\npause 300\npress 11\n"
				+ Strokes + "press 13\npause 300\npress 14\n")) {
			Device pad = Pad.OpenAttached();
			host.Activate(400, 200, true, true);
			Assert.Equal(UserAction.OkNotSigned, host.NextAction().UserAction);
			UserActionEventArgs clear = host.NextAction();
			Assert.Equal(UserAction.Clear, clear.UserAction);
			Assert.Null(clear.SignatureData);
			Assert.Equal(UserAction.OkNotSigned, host.NextAction().UserAction);
			Assert.Equal(UserAction.NextSigned, host.NextAction().UserAction);
			Assert.Equal(UserAction.PreviousNotSigned, host.NextAction().UserAction);
			// With both Next and Previous enabled, screen 7 gains regions 13 and 14.
			Assert.Equal(new[] { 10, 11, 12, 13, 14 }, pad.GetScreen(7).GetRegionIndexes());
			pad.Close();
		}
	}

	[Fact]
	public void DeactivateLocksThePadUnlessTheRegistrySaysOtherwise() {
		// Settings come as name and value pairs; with EnableSigPadLine set, regions 15, 16 and 17
		// appear between 10 and 11.
		using (Host host = Connected(Pad.Colour, "ScreenLockMessage", "Wait here", "EnableSigPadLine", 1)) {
			Device pad = Pad.OpenAttached();
			Assert.Equal(new[] { 10, 15, 16, 17, 11, 12 }, pad.GetScreen(7).GetRegionIndexes());
			pad.Close();
			host.Activate(400, 200);
			// While active, the second byte of report 0x07 reads 2; after dispose it reads 0, and
			// the lock message is the last text shown.
			Assert.Equal(2, Host.PadReport(0x07)[1]);
		}
		Assert.Equal("Wait here", Host.LastText());
		Assert.Equal(0, Host.PadReport(0x07)[1]);

		// With ScreenLockPrevent set, no text is shown after dispose and region 11 is gone.
		using (Host host = Connected(Pad.Colour, "ScreenLockPrevent", 1)) {
			host.Activate(400, 200);
		}
		Assert.Null(Host.LastText());
		Device after = Pad.OpenAttached();
		after.SetRegionIndex(11);
		Assert.IsType<RegionNull>(after.GetDeviceRegion());
		after.Close();
	}

	[Fact]
	public void RegistrySettingsRebootThePadAndHideItsButtons() {
		// ForceDeviceReboot makes a report 0x0A appear, and EnableSigPadButtons 0 leaves only
		// region 10, even though Next and Previous are enabled.
		using (Host host = Connected(Pad.Colour, "ForceDeviceReboot", 1, "ForceRebootDelay", 10, "EnableSigPadButtons", 0)) {
			host.Activate(400, 200, true, true);
			Assert.NotNull(Host.PadReport(0x0A));
			Device pad = Pad.OpenAttached();
			Assert.Equal(new[] { 10 }, pad.GetScreen(7).GetRegionIndexes());
			pad.Close();
		}
	}

	[Fact]
	public void ALegacyPadSignsThroughItsOwnRegions() {
		// On the legacy pad, region 4 clears and region 3 accepts; the presses of 6 and 5 raise no
		// action, because the next action seen is the accept.
		using (Host host = Connected(Legacy + Strokes + "press 4\npause 300\n" + Strokes + "press 6\npress 5\npause 300\npress 3\n")) {
			host.Activate(400, 200);
			Assert.Equal(UserAction.Clear, host.NextAction().UserAction);
			Assert.Equal(UserAction.OkSigned, host.NextAction().UserAction);
			Device pad = Pad.OpenAttached();
			pad.SetRegionIndex(3);
			Assert.Equal("Accept", ((RegionButton)pad.GetDeviceRegion()).GetCaption());
			pad.Close();
		}
		Assert.Equal(0, Host.PadReport(0x07)[1]);
	}

	[Fact]
	public void APadWithNoScreenAcceptsAndClearsByItsHardwareKeys() {
		// Key 4 clears and key 5 after it raises nothing; key 3 then accepts with seven points, so
		// the cleared strokes are gone.
		using (Host host = Connected(NoScreen + Strokes + "press 4\npause 300\npress 5\n" + Strokes + "press 3\n")) {
			host.Activate(400, 200);
			Assert.Equal(UserAction.Clear, host.NextAction().UserAction);
			UserActionEventArgs accept = host.NextAction();
			Assert.Equal(UserAction.OkSigned, accept.UserAction);
			Assert.Equal(7, SignatureEncoder.JsonToSignature(accept.SignatureData.AuthenticationData).Points.Count);
		}
	}

	[Fact]
	public void StrokesAreSplitAtEachPenUpPoint() {
		// Flags true, true, false, true, false split after each pen-up point: strokes of 3 and 2
		// points, then an empty stroke, and each pen-up point stays as the last point of its
		// stroke.
		List<SerializedCoordinate> points = new[] { true, true, false, true, false }
			.Select((down, i) => new SerializedCoordinate { X = i, Y = i, PenDown = down }).ToList();
		List<List<Coordinate>> strokes = TalveTecDevice.ConvertCoordinates(points);
		Assert.Equal(new[] { 3, 2, 0 }, strokes.Select(s => s.Count));
		Assert.False(strokes[0][2].IsPenDown());
	}

	[Fact]
	public void ASignatureSurvivesItsJson() {
		SerializedSignature sig = new SerializedSignature { Timestamp = "t", DisplayText = "d" };
		sig.Points.Add(new SerializedCoordinate { X = 5, Y = 6, PenDown = false });
		sig.DisplaySize = new SerializedDisplaySize(320, 240);
		sig.Range = new SerializedRange(1, 2, 3, 4);
		string json = SignatureEncoder.SignatureToJson(sig);
		SerializedSignature back = SignatureEncoder.JsonToSignature(json);
		// Writing the read-back signature gives identical JSON text, so every field survives the
		// round trip.
		Assert.Equal(json, SignatureEncoder.SignatureToJson(back));
		Assert.Equal(SerializedSignatureType.JSON, back.Type);
		// JSON holding only points gets a default display height of 64.
		Assert.Equal(64, SignatureEncoder.JsonToSignature("{\"points\":[]}").DisplaySize.Height);
	}

	class Wrapper : UnsupportedRegionHandler {
		/// <summary>
		/// Wrap exists only to call WordWrapTextForDevice from outside the handler.
		/// </summary>
		public List<string> Wrap(string text, int width) { return WordWrapTextForDevice(text, width); }
	}

	[Fact]
	public void DisplayTextIsWrappedAtWordsToTheWidth() {
		Wrapper wrapper = new Wrapper { Device = Pad.Open(Pad.Colour) };
		// At width 56 on the colour pad, "one two" fits on one line and "three" moves to the next.
		// The CRLF and the blank line give no empty entry, and the long word is kept whole on its
		// own line.
		Assert.Equal(new[] { "one two", "three", "averyverylongword", "x" }, wrapper.Wrap("one two three\r\n\naveryverylongword x", 56));
		wrapper.Device.Close();
	}
}
