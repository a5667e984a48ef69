/*
 * Checks the data model without a device: card track parsing and checks, firmware package parsing,
 * signature rendering, coordinate scaling, calibration round trips and screen region lists. Each
 * test builds its inputs directly and asserts on parsed or computed values. The `Gzip` helper
 * prepares compressed package bodies for the signed firmware format.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;
using ZenroNor;

public class ZenroNorModelTests {

	[Fact]
	public void FinancialCardsAreParsedFromTheirTracks() {
		// The trailing space in the track-one name is trimmed. Expiry 2712 becomes the last
		// millisecond of December 2027, so the card stays valid through that whole month.
		FinancialCard card = CardParser.ParseFinancialCard(true, "%B5555555555554444^DOE/JANE ^2712101123?", true, ";5555555555554444=2712101456?");
		Assert.Equal("5555555555554444", card.GetTrackOne().GetAccountNumber());
		Assert.Equal("DOE/JANE", card.GetTrackOne().GetName());
		Assert.Equal(new DateTime(2027, 12, 31, 23, 59, 59, 999), card.GetTrackTwo().GetExpiration());
		Assert.Equal("101", card.GetTrackTwo().GetServiceCode());
		Assert.Equal(FinancialCardIssuerName.MASTER_CARD, card.GetIssuer().GetName());
		Assert.True(card.IsCheckDigitValid());
		// Parsing from track two alone leaves track one null but still identifies the issuer from
		// the account number.
		FinancialCard trackTwoOnly = CardParser.ParseFinancialCard(false, null, true, ";378282246310005=2712101?");
		Assert.Null(trackTwoOnly.GetTrackOne());
		Assert.Equal(FinancialCardIssuerName.AMERICAN_EXPRESS, trackTwoOnly.GetIssuer().GetName());
		// Identity-card tracks fit neither financial layout, so the whole parse gives null.
		Assert.Null(CardParser.ParseFinancialCard(true, "%OHCOLUMBUS^DOE$JANE^1 MAIN ST^?", true, "not a track"));
	}

	[Fact]
	public void LuhnAndIssuerRulesRefuseWhatDoesNotFit() {
		Assert.True(FinancialCard.VerifyCardChecksum("4111111111111111"));
		// Changing only the last digit breaks the Luhn sum, and a non-digit, an empty string or
		// null each give false.
		Assert.False(FinancialCard.VerifyCardChecksum("4111111111111112"));
		Assert.False(FinancialCard.VerifyCardChecksum("41111111111x1111"));
		Assert.False(FinancialCard.VerifyCardChecksum(""));
		Assert.False(FinancialCard.VerifyCardChecksum(null));
		Assert.Equal(FinancialCardIssuerName.VISA, FinancialCardIssuer.IdentifyByCardNumber("4222222222222").GetName());
		// Five digits with a leading 4 are not enough, so issuer matching checks the length as
		// well as the prefix. Null is tolerated and gives UNKNOWN.
		Assert.Equal(FinancialCardIssuerName.UNKNOWN, FinancialCardIssuer.IdentifyByCardNumber("41111").GetName());
		Assert.Equal(FinancialCardIssuerName.UNKNOWN, FinancialCardIssuer.IdentifyByCardNumber(null).GetName());
	}

	[Fact]
	public void IdentificationCardsAreParsedFromTheirTracks() {
		IdentificationCard card = new MagneticCardSwipe(MagneticCardSwipe.CardFormatIdentity, 0, 0, 0,
			"%OHCOLUMBUS^DOE$JANE$Q^123 MAIN ST^?", ";6360231234567890123=270119800101456?",
			"%0143210      C               M165130BRNBLU?").ParseAsIdentificationCard();
		Assert.Equal("JANE", card.GetTrackOne().GetFirstName());
		// The ID number joins the 13 digits after the 636023 prefix with the three digits after
		// the 19800101 birth date.
		Assert.Equal("1234567890123456", card.GetTrackTwo().GetIdNumber());
		Assert.Equal(new DateTime(1980, 1, 1), card.GetTrackTwo().GetBirthDate());
		Assert.Equal("43210", card.GetTrackThree().GetPostalCode());
		Assert.Equal(IdentificationSex.MALE, card.GetTrackThree().GetSex());
		// A swipe marked as financial format is not parsed as an identification card, whatever its
		// tracks hold.
		Assert.Null(new MagneticCardSwipe(MagneticCardSwipe.CardFormatFinancial, 0, 0, 0, "x", "y", "z").ParseAsIdentificationCard());
		// An expiry month of 77 (a card that does not expire) is no month: track two is not decoded.
		IdentificationCard lasting = new MagneticCardSwipe(MagneticCardSwipe.CardFormatIdentity, 0, 0, 0,
			"%OHCOLUMBUS^DOE$JANE$Q^123 MAIN ST^?", ";6360231234567890123=277719800101456?", "").ParseAsIdentificationCard();
		Assert.Equal("JANE", lasting.GetTrackOne().GetFirstName());
		Assert.Null(lasting.GetTrackTwo());
	}

	[Fact]
	public void AnSrecFileGivesPagesAndBadLinesAreRefused() {
		SRECFirmwarePackage package = new SRECFirmwarePackage();
		package.ReadStream(new MemoryStream(Encoding.ASCII.GetBytes("S11300780102030405060708090A0B0C0D0E0F10EC\nS20C000100AAAAAAAAAAAAAAAAA2\n")));
		Assert.Equal(3, package.GetPageCount());
		FirmwarePage first = package.NextPage();
		Assert.Equal(0u, first.GetAddress());
		// Pages are 128 bytes. The first record starts at 120, so bytes 120–127 fill the end of
		// page 0 and 9–16 spill into page 1, while bytes nobody wrote stay 0xFF.
		Assert.Equal(new byte[] { 0xFF, 1, 2, 8 }, new[] { first.GetData()[119], first.GetData()[120], first.GetData()[121], first.GetData()[127] });
		Assert.Equal(9, package.NextPage().GetData()[0]);
		// The S2 record at 0x000100 starts a third page at address 256, after which `NextPage`
		// returns null.
		Assert.Equal(256u, package.NextPage().GetAddress());
		Assert.Null(package.NextPage());
		// Each bad line breaks one rule: the line does not start with S, the checksum is wrong,
		// the line is truncated, the byte count does not match, or the type is not a digit.
		foreach (string bad in new[] { "X1030000FC", "S1030000FD", "S10300000", "S104000000FC", "SA030000FC" }) {
			Assert.Throws<SRECParseException>(() => new SRECFirmwarePackage().ReadStream(new MemoryStream(Encoding.ASCII.GetBytes(bad))));
		}
	}

	static MemoryStream Gzip(string text) {
		MemoryStream compressed = new MemoryStream();
		// `leaveOpen` keeps the memory stream alive when the gzip stream is disposed. Disposal
		// flushes the compressed trailer, and the stream is then rewound for reading.
		using (GZipStream gz = new GZipStream(compressed, CompressionMode.Compress, true)) {
			byte[] raw = Encoding.UTF8.GetBytes(text);
			gz.Write(raw, 0, raw.Length);
		}
		compressed.Position = 0;
		return compressed;
	}

	[Fact]
	public void AFwPackageWithoutAValidSignatureIsRefused() {
		string body = "{\"Devices\":[{\"ProductId\":2049}],\"Firmware\":[]}\n";
		STException missing = Assert.Throws<STException>(() => new FWFirmwarePackage().ReadStream(Gzip(body)));
		Assert.Contains("Missing", missing.Message);
		// The signature block is well formed but its content cannot verify, so the package fails
		// with a different message than when the block is missing.
		string forged = body + "-----BEGIN SIGNATURE-----\n" + Convert.ToBase64String(new byte[512]) + "\n-----END SIGNATURE-----\n";
		Assert.Contains("did not verify", Assert.Throws<STException>(() => new FWFirmwarePackage().ReadStream(Gzip(forged))).Message);
	}

	[Fact]
	public void ASignatureIsRenderedStrokeByStroke() {
		Signature signature = new Signature();
		signature.AddPoint(new Coordinate(true, true, 0, 0));
		signature.AddPoint(new Coordinate(true, true, 65535, 65535));
		// A pen-up point ends the first stroke, so the five points form two strokes.
		signature.AddPoint(new Coordinate(false, true, 65535, 65535));
		signature.AddPoint(new Coordinate(true, true, 65535, 0));
		signature.AddPoint(new Coordinate(true, true, 65535, 10));
		Assert.Equal(2, signature.GetStrokes().Count);
		Bitmap image = (Bitmap)signature.RenderSignature(100, 50, Color.Black, Color.White, 1);
		// The first stroke runs corner to corner, so it crosses the image centre at (50,25), while
		// (50,5) lies on neither stroke and keeps the background.
		Assert.True(image.GetPixel(50, 25).GetBrightness() < 0.5);
		Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 5).ToArgb());
		signature.Clear();
		Assert.Empty(signature.GetStrokes());
	}

	[Fact]
	public void ACoordinateIsRangedThenCorrectedForAspect() {
		// x: (150−100)/200 = 0.25. y: (300−100)/200 = 1.0, then scaled by 240/320 for the wide
		// display, giving 0.75.
		AdjustedCoordinate c = new AdjustedCoordinate(new Coordinate(true, true, 150, 300), new CoordinateRange(100, 300, 100, 300), new Display(320, 240, 16, 8, 16));
		Assert.Equal(0.25, c.GetX());
		Assert.Equal(0.75, c.GetY());
		Assert.True(c.IsRangeCorrected() && c.IsAspectCorrected());
		// On a tall 240×320 display the x axis is scaled instead: 1.0 × 0.75 = 0.75, while y stays
		// 1.0.
		AdjustedCoordinate tall = new AdjustedCoordinate(new Coordinate(true, true, 300, 300), new CoordinateRange(100, 300, 100, 300), new Display(240, 320, 16, 8, 16));
		Assert.Equal(new[] { 0.75, 1.0 }, new[] { tall.GetX(), tall.GetY() });
		// Without a coordinate range no correction is applied, including the aspect step.
		AdjustedCoordinate raw = new AdjustedCoordinate(new Coordinate(true, true, 150, 300), null, new Display(320, 240, 16, 8, 16));
		Assert.False(raw.IsAspectCorrected());
	}

	[Fact]
	public void CalibrationDataSurvivesItsJsonBlob() {
		CalibrationData data = new CalibrationData(2, true, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17);
		// The blob round trip must keep every field, so `ToString` output is compared and the last
		// constructor argument comes back as the host Y offset.
		CalibrationData back = new CalibrationData(data.GetJSONCalibrationBlob());
		Assert.Equal(data.ToString(), back.ToString());
		Assert.Equal(17, back.GetHostYOffset());
		Assert.True(back.IsCalibrated());
	}

	[Fact]
	public void ScreensKeepRegionsUniqueAndRemoveOnlyWhatTheyHold() {
		Screen screen = new Screen();
		screen.AddRegion(10);
		screen.AddRegion(11, 3);
		// Adding region 10 again updates its next-screen value to 4 instead of adding a duplicate
		// entry.
		screen.AddRegion(10, 4);
		Assert.Equal(new[] { 10, 11 }, screen.GetRegionIndexes());
		Assert.Equal(new[] { 4, 3 }, screen.GetScreenNextList());
		// Removing a region the screen does not hold changes nothing. Removing 10 drops its
		// next-screen entry too, keeping both lists aligned.
		screen.RemoveRegion(12);
		screen.RemoveRegion(10);
		Assert.Equal(new[] { 11 }, screen.GetRegionIndexes());
		Assert.Equal(new[] { 3 }, screen.GetScreenNextList());
	}

	[Fact]
	public void TheDebugFlagIsBit31OfTheOutputReport() {
		Assert.Equal(0x80000000L, OutputConfiguration.OutputConfigurationDebugData);
		// `ToString` prints the output report in hex with a 0x prefix, followed by a newline.
		Assert.Contains("0x80000000\n", new OutputConfiguration(OutputConfiguration.OutputConfigurationDebugData, 0, 0, 0, false, false).ToString());
	}
}
