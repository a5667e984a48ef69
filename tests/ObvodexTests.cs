/*
 * Drives the Obvodex plug-in through a Host wrapper against a pad given as a text script. Each
 * test passes settings to Host.Settings and attaches a pad made of header lines followed by pause,
 * down, up and press steps. It then checks the actions, images and JSON the plug-in hands back.
 * Dialog reaches the plug-in's private dialog field by reflection, and every read of the dialog's
 * controls is run on its UI thread through Invoke. The last two tests exercise SignatureEncoder's
 * file, legacy-byte and hash routines without any pad.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Epic.ESignature.Interfaces;
using Microsoft.Win32;
using Obvodex.Epic.Net;
using TalveTec;
using Xunit;
using ZenroNor;
using SignatureEncoder = Obvodex.Epic.Net.SignatureEncoder;
using RegistryConfig = Obvodex.Epic.Net.RegistryConfig;

public class ObvodexTests {
	/// <summary>
	/// Two strokes: three pen-down points then an up, and two more then an up, which gives the
	/// seven pen flags true, true, true, false, true, true, false that the tests expect.
	/// </summary>
	const string Strokes = "pause 200\ndown 1000 1000\ndown 2000 2000\ndown 3000 1000\nup\ndown 1000 3000\ndown 3000 3000\nup\npause 300\n";
	/// <summary>
	/// A 240 by 64 pad header with a 0 to 4095 range on both axes; it has no press steps, so each
	/// test appends its own.
	/// </summary>
	const string Legacy = "vendor 0x0acd\nproduct 0x0501\nmodel Test Mono\nuuid T-3\nfirmware 3.2.0\ndisplay 240 64 1\ncell 6 8\nrange 0 4095 0 4095\nregions 16\n";

	/// <summary>
	/// Settings and the pad are put in place before the plug-in is created, and the connect is
	/// asserted, so each test starts from Connected.
	/// </summary>
	static Host Connected(string pad, params object[] settings) {
		Host.Settings(settings);
		Pad.Attach(pad);
		Host host = new Host(new ObvodexIESigDevice());
		Assert.Equal(ConnectionState.Connected, host.Connect());
		return host;
	}

	static SignatureDialog Dialog(Host host) {
		// Reads the private instance field named dialog; renaming that field breaks every test
		// that calls this.
		return (SignatureDialog)typeof(ObvodexIESigDevice).GetField("dialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Plugin);
	}

	static T OnDialog<T>(SignatureDialog dialog, Func<T> f) {
		// Runs f on the dialog's UI thread and casts the boxed result back, because WinForms
		// controls must be read on the thread that created them.
		return (T)dialog.Invoke(f);
	}

	static Bitmap Image(string base64) {
		return new Bitmap(new MemoryStream(Convert.FromBase64String(base64)));
	}

	/// <summary>
	/// Types the text into the dialog as a keyboard-wedge pad does, one key at a time.
	/// </summary>
	static void Type(SignatureDialog dialog, string text) {
		// The two strings pair up by position: ~ is typed as Shift with `, ! as Shift with 1, and
		// | as Shift with a backslash.
		const string shifted = "~!|";
		const string plain = "`1\\";
		MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
		foreach (char c in text) {
			char k = shifted.IndexOf(c) >= 0 ? plain[shifted.IndexOf(c)] : char.ToUpper(c);
			// After upper-casing, letters and digits map straight to their Keys value; a few
			// punctuation marks get their OEM key, and any other character becomes Space.
			Keys key = char.IsLetterOrDigit(k) ? (Keys)k
				: k == ',' ? Keys.Oemcomma : k == ';' ? Keys.OemSemicolon : k == '/' ? Keys.OemQuestion : k == '.' ? Keys.OemPeriod
				: k == '`' ? Keys.Oemtilde : k == '\\' ? Keys.OemPipe : Keys.Space;
			// Shift is added for upper-case letters and the three shifted symbols, so "SPad" is
			// typed as Shift+S, Shift+P, A, D.
			if (char.IsUpper(c) || shifted.IndexOf(c) >= 0) key |= Keys.Shift;
			// OnKeyDown is invoked by reflection on the UI thread, so the dialog's key handling
			// runs without a real keyboard or focus.
			dialog.Invoke(new Action(() => keyDown.Invoke(dialog, new object[] { new KeyEventArgs(key) })));
		}
	}

	[Fact]
	public void AWholeSigningOnAColourPadIsMirroredInTheDialog() {
		SignatureDialog dialog;
		using (Host host = Connected(Pad.Colour + Strokes + "press 11\n")) {
			Assert.Equal("Test Colour", host.Plugin.Info.ModelInfo);
			dialog = Dialog(host);
			host.Activate(400, 200);
			Assert.True(OnDialog(dialog, () => dialog.Visible));
			// Activating with only a size shows a 640 by 480 panel and leaves the Next button
			// hidden.
			Assert.Equal(new Size(640, 480), OnDialog(dialog, () => dialog.Controls.OfType<SignaturePanel>().Single().Size));
			Assert.False(OnDialog(dialog, () => dialog.nextButton.Visible));
			UserActionEventArgs accept = host.NextAction();
			Assert.Equal(UserAction.OkSigned, accept.UserAction);
			// At least two data-changed updates arrive before the accept.
			Assert.True(host.Changes.Count >= 2);
			Assert.False(TalveTecTests.Ink(Image(accept.SignatureData.Image)).IsEmpty);
			SerializedSignature json = SignatureEncoder.JsonToSignature(accept.SignatureData.AuthenticationData);
			Assert.Equal(new[] { true, true, true, false, true, true, false }, json.Points.Select(p => p.PenDown));
			// The JSON records the pad's display width, 320, not the field's 400.
			Assert.Equal(320, json.DisplaySize.Width);
			// After an accept, the dialog holds no data.
			Assert.False(OnDialog(dialog, () => dialog.HasData()));

			Rectangle live = TalveTecTests.Ink(Image(accept.SignatureData.Image));
			Rectangle rebuilt = TalveTecTests.Ink(Image(host.Reconstruct(accept.SignatureData.AuthenticationData, 400, 200)));
			// The live and rebuilt images agree to within 3 pixels at the left and right edges of
			// the ink.
			Assert.InRange(live.Left - rebuilt.Left, -3, 3);
			Assert.InRange(live.Right - rebuilt.Right, -3, 3);
			Assert.Equal(new Size(640, 480), Image(host.Reconstruct(accept.SignatureData.AuthenticationData, 640, 480)).Size);
			Device pad = Pad.OpenAttached();
			// While connected, screen 7 holds regions 10, 11 and 12.
			Assert.Equal(new[] { 10, 11, 12 }, pad.GetScreen(7).GetRegionIndexes());
			pad.Close();
		}
		// After dispose, the second byte of report 0x07 is back to 0, the lock text is the last
		// text shown, and the dialog is hidden.
		Assert.Equal(0, Host.PadReport(0x07)[1]);
		Assert.Equal("Please wait for signature prompt.", Host.LastText());
		Assert.False(dialog.Visible);
	}

	[Fact]
	public void ASecondActivateHearsThePadOnce() {
		// The leading pause gives both Activate calls time to finish before any pen input arrives.
		using (Host host = Connected(Pad.Colour + "pause 1000\n" + Strokes + "press 11\npause 300\n")) {
			int actions = 0;
			host.Plugin.UserActionHandler += (s, e) => Interlocked.Increment(ref actions);
			host.Activate(400, 200);
			host.Activate(400, 200);
			UserActionEventArgs accept = host.NextAction();
			Assert.Equal(UserAction.OkSigned, accept.UserAction);
			// Seven points, the same as one pass of Strokes, so the second Activate did not double
			// the input.
			Assert.Equal(7, SignatureEncoder.JsonToSignature(accept.SignatureData.AuthenticationData).Points.Count);
			// The sleep gives a duplicate action time to arrive before the count is checked.
			Thread.Sleep(500);
			Assert.Equal(1, actions);
		}
	}

	[Fact]
	public void TheDialogsButtonsDoWhatThePadsDo() {
		using (Host host = Connected(Pad.Colour + Strokes)) {
			SignatureDialog dialog = Dialog(host);
			host.Activate(400, 200, true, false);
			// Activate(400, 200, true, false) enables Next only; Previous is still shown, but
			// disabled.
			Assert.True(OnDialog(dialog, () => dialog.nextButton.Enabled && !dialog.prevButton.Enabled && dialog.prevButton.Visible));
			SignatureData change;
			// Waits for two data changes, up to 10 seconds each, so the strokes are in before Next
			// is clicked.
			Assert.True(host.Changes.TryTake(out change, 10000) && host.Changes.TryTake(out change, 10000));
			dialog.Invoke(new Action(dialog.nextButton.PerformClick));
			// Next with ink gives NextSigned; Clear then empties the ink, so Accept gives
			// OkNotSigned, and Previous, enabled here by hand, gives PreviousNotSigned.
			Assert.Equal(UserAction.NextSigned, host.NextAction().UserAction);
			dialog.Invoke(new Action(dialog.clearButton.PerformClick));
			Assert.Equal(UserAction.Clear, host.NextAction().UserAction);
			dialog.Invoke(new Action(dialog.acceptButton.PerformClick));
			Assert.Equal(UserAction.OkNotSigned, host.NextAction().UserAction);
			dialog.Invoke(new Action(() => { dialog.prevButton.Enabled = true; dialog.prevButton.PerformClick(); }));
			Assert.Equal(UserAction.PreviousNotSigned, host.NextAction().UserAction);
		}
	}

	[Fact]
	public void ALegacyPadSignsAndShowsOnlyTheButtonsTheFieldAsks() {
		// Presses 5 and 6 raise no action of their own; the next action seen is the accept from
		// region 3.
		using (Host host = Connected(Legacy + Strokes + "press 5\npress 6\npause 300\npress 3\n")) {
			host.Activate(240, 64);
			Assert.Equal(UserAction.OkSigned, host.NextAction().UserAction);
			Device pad = Pad.OpenAttached();
			pad.SetRegionIndex(5);
			// With neither Next nor Previous asked for, region 5 is hidden, while region 3 is the
			// Accept button.
			Assert.False(pad.GetDeviceRegion().IsVisible());
			pad.SetRegionIndex(3);
			Assert.Equal("Accept", ((RegionButton)pad.GetDeviceRegion()).GetCaption());
			pad.Close();
		}
	}

	[Fact]
	public void WithNoPadTheKeyboardWedgeSigns() {
		Host.Settings();
		// Points the pad at a path with nothing there, so input comes only from keys typed into
		// the dialog, yet the connect still reports Connected.
		Environment.SetEnvironmentVariable("ZENRONOR_PAD", "/no/such.pad");
		using (Host host = new Host(new ObvodexIESigDevice())) {
			Assert.Equal(ConnectionState.Connected, host.Connect());
			SignatureDialog dialog = Dialog(host);
			host.Activate(400, 200);
			// A sequence ending in ! gives Clear and leaves the dialog empty; the same points
			// ending in . give OkSigned below.
			Type(dialog, "~SPad 1|/10,20;30,40;50,10;/60,20;90,50;!");
			Assert.Equal(UserAction.Clear, host.NextAction().UserAction);
			Assert.False(OnDialog(dialog, () => dialog.HasData()));
			// This input raises no action: the next action taken is the accept from the line
			// after.
			Type(dialog, "~Q~SPad 1|x");
			Type(dialog, "~SPad 1|/10,20;30,40;50,10;/60,20;90,50;.");
			UserActionEventArgs accept = host.NextAction();
			Assert.Equal(UserAction.OkSigned, accept.UserAction);
			SerializedSignature json = SignatureEncoder.JsonToSignature(accept.SignatureData.AuthenticationData);
			// Five points give flags true, true, false, true, true, so the point just before the
			// second / is the one marked pen up.
			Assert.Equal(new[] { true, true, false, true, true }, json.Points.Select(p => p.PenDown));
			// Typed values are scaled from the 240 by 64 layout to 0 to 65535: x 30 gives
			// (int)(0.125 * 65535) = 8191, and y 40 gives (int)(0.625 * 65535) = 40959.
			Assert.Equal((int)(30 / 240.0 * 65535), json.Points[1].X);
			Assert.Equal((int)(40 / 64.0 * 65535), json.Points[1].Y);
			Assert.False(TalveTecTests.Ink(Image(accept.SignatureData.Image)).IsEmpty);

			// A loaded signature ending pen-up, on a range that does not start at 0, takes new strokes after it.
			SerializedSignature loaded = new SerializedSignature { DisplaySize = new SerializedDisplaySize(240, 64), Range = new SerializedRange(1000, 5095, 2000, 6095) };
			loaded.Points.Add(new SerializedCoordinate { X = 3000, Y = 4000, PenDown = false });
			// Reconstruct is what loads the signature into the dialog here; the typed stroke that
			// follows is added after it.
			host.Reconstruct(SignatureEncoder.SignatureToJson(loaded), 240, 64);
			Type(dialog, "~SPad 1|//30,40;.");
			json = SignatureEncoder.JsonToSignature(host.NextAction().SignatureData.AuthenticationData);
			// With the loaded range, x 30 maps to 1000 + (int)(30 / 240.0 * 4095) = 1000 + 511 =
			// 1511, and y 40 maps to 2000 + 2559 = 4559.
			Assert.Equal(new[] { 1000 + (int)(30 / 240.0 * 4095), 2000 + (int)(40 / 64.0 * 4095) }, new[] { json.Points.Last().X, json.Points.Last().Y });
		}
	}

	[Fact]
	public void TheDialogsPositionIsKeptForTheUser() {
		using (Host host = Connected(Pad.Colour)) {
			SignatureDialog dialog = Dialog(host);
			host.Activate(400, 200);
			dialog.Invoke(new Action(() => dialog.Location = new Point(123, 45)));
			// Moving the dialog writes its position under HKCU at once, as positionX and
			// positionY.
			Assert.Equal(123, Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Obvodex Corporation\Epic", "positionX", null));
			Assert.Equal(45, Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Obvodex Corporation\Epic", "positionY", null));
		}
		// LoadConfiguration reads the stored position back into WindowLocation, and a new plug-in
		// opens its dialog there.
		RegistryConfig.LoadConfiguration();
		Assert.Equal(new Point(123, 45), RegistryConfig.WindowLocation);
		using (Host host = Connected(Pad.Colour)) {
			SignatureDialog dialog = Dialog(host);
			host.Activate(400, 200);
			Assert.Equal(new Point(123, 45), OnDialog(dialog, () => dialog.Location));
			Assert.Equal(123, Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Obvodex Corporation\Epic", "positionX", null));
		}
	}

	static SerializedSignature Sample() {
		SerializedSignature sig = new SerializedSignature { Timestamp = "2026-12-14 10:00", DisplayText = "Sign here" };
		sig.Points.Add(new SerializedCoordinate { X = 300, Y = 40, PenDown = true });
		sig.Points.Add(new SerializedCoordinate { X = 900, Y = 2, PenDown = false });
		return sig;
	}

	[Fact]
	public void SignatureFilesAreReadBackWithTheirKey() {
		// A long key and a four-character key are each tried with both a JSON file and a legacy
		// file.
		foreach (string key in new[] { "a long key ok", "abcd" }) {
			MemoryStream json = new MemoryStream();
			SignatureEncoder.WriteJsonSignatureFile(Sample(), key, json);
			SerializedSignature back = SignatureEncoder.ReadSignatureFile(new MemoryStream(json.ToArray()), key, true);
			Assert.Equal("2026-12-14 10:00", back.Timestamp);
			Assert.Equal(new[] { 300, 900 }, back.Points.Select(p => p.X));

			MemoryStream legacy = new MemoryStream();
			SignatureEncoder.WriteLegacySignatureFile(Sample(), key, legacy);
			back = SignatureEncoder.ReadSignatureFile(new MemoryStream(legacy.ToArray()), key, true);
			Assert.Equal(SerializedSignatureType.Legacy, back.Type);
			Assert.Equal("2026-12-14 10:00", back.Timestamp);
			Assert.Equal(new[] { true, false }, back.Points.Select(p => p.PenDown));

			// The JSON file's second line holds an unsigned number; raising it by one must make
			// the read fail with IOException.
			string[] lines = Encoding.ASCII.GetString(json.ToArray()).Split('\n');
			lines[1] = (uint.Parse(lines[1]) + 1).ToString();
			Assert.Throws<IOException>(() => SignatureEncoder.ReadSignatureFile(new MemoryStream(Encoding.ASCII.GetBytes(string.Join("\n", lines))), key, true));
		}
	}

	[Fact]
	public void LegacyBytesAndHashesFollowTheOldLibraries() {
		// The twelve bytes read back as two points and are written out again byte for byte by
		// GenerateLegacyByteArray.
		SerializedSignature sig = SignatureEncoder.ReadSignature(new byte[] { 44, 1, 40, 0, 1, 0, 132, 3, 2, 0, 0, 0 }, 0, false);
		Assert.Equal(new[] { 300, 900 }, sig.Points.Select(p => p.X));
		Assert.Equal(new[] { 40, 2 }, sig.Points.Select(p => p.Y));
		// The legacy string lists x:y pairs, comma-separated, and ends with S.
		Assert.Equal("300:40,900:2S", SignatureEncoder.GenerateLegacyString(sig));
		Assert.Equal(new byte[] { 44, 1, 40, 0, 1, 0, 132, 3, 2, 0, 0, 0 }, SignatureEncoder.GenerateLegacyByteArray(sig));
		// For "ab", h = 97 * 65599 + 98 = 6363201 and h >> 16 = 97, so the expected hash is
		// 6363201 XOR 97 = 6363168.
		Assert.Equal((uint)('a' * 65599 + 'b') ^ (uint)(('a' * 65599 + 'b') >> 16), SignatureEncoder.HashString("ab"));
		// 'x' is 120, so the expected key for 300 of them is 255 * 120 = 30600.
		Assert.Equal((uint)(255 * 'x'), SignatureEncoder.GenerateVB6Key(new string('x', 300)));
		Assert.Throws<IOException>(() => SignatureEncoder.ReadSignature(new byte[] { 44, 1, 40, 0, 1, 0 }, 1, true));
	}
}
