using System;
using System.Linq;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// Represents the terminal's capabilities
    /// </summary>
    public class Capabilities
    {
        /**
         * Bitmask constants related to the "supportedReports" field and the "SUPPORTED_REPORTS_*" fields/functions:
         */
        /// <summary>
        /// Terminal supports ObvoDex report framing with HID byte order; see
        /// framing discussion in the ObvoDex USB protocol documentation
        /// </summary>
        public const int SupportedReportsHid = 0x01;

        /// <summary>
        /// Terminal support mouse-only coordinate reports
        /// </summary>
        public const int SupportedReportsMouse = 0x02;

        /// <summary>
        /// Terminal support pen input
        /// </summary>
        public const int SupportedReportsPen = 0x04;

        /// <summary>
        /// Terminal supports touch input
        /// </summary>
        public const int SupportedReportsTouch = 0x08;

        /// <summary>
        /// Terminal supports keyboard input
        /// </summary>
        public const int SupportedReportsKeyboard = 0x10;

        /**
         * Constants related to the "displayId" field and the "DISPLAY_*" fields/functions:
         */

        /// <summary>
        /// No display
        /// </summary>
        public const int DisplayTypeNone = 0;

        /// <summary>
        /// Device has 240 pixels by 64 pixels display with 1 x 5 grayscales for black and white
        /// </summary>
        public const int DisplayType240x64and1x5BlackWhite = 1;

        /// <summary>
        /// Device has 240 pixels by 64 pixels display with 1 x 5 grayscales for gray
        /// </summary>
        public const int DisplayType240x64and1x5GrayScale = 2;

        /**
         * Constants related to the "cardReader" field and the "CARDREADER_*" fields/functions:
         */

        /// <summary>
        /// @deprecated the device does not support a magnetic stripe reader
        /// </summary>
        [Obsolete("Deprecated")]
        public const int CardReaderNone = 0;

        /// <summary>
        /// @deprecated the device supports an HID magnetic stripe reader, in
        /// compliance with the ObvoDex USB protocol.  Please refer to new bitmask constant MagCardHID.
        /// </summary>
        [Obsolete("Deprecated, please refer to bitmask constant MagCardHID")]
        public const int CardReaderHid = 1;

        /// <summary>
        /// @deprecated the device supports a Keyboard Wedge magnetic stripe reader, which may include
        /// the optional reader identifier preamble or identification card(s)/preamble(s).
        /// <em>Please refer to new bitmask constant MagCardKeyboard.</em>
        /// </summary>
        [Obsolete("Deprecated, please refer to bitmask constant MagCardKeyboard")]
        public const int CardReaderKeyboardBasic = 2; // Deprecated

        /// <summary>
        /// @deprecated the device supports a Keyboard Wedge magnetic stripe reader, which may include
        /// the optional reader identifier preamble or identification card(s)/preamble(s).
        /// <em>Please refer to new bitmask constant MagCardKeyboard.</em>
        /// </summary>
        [Obsolete("Deprecated, please refer to bitmask constant MagCardKeyboard")]
        public const int CardReaderKeyboardPreamble = 3;

        /// <summary>
        /// @deprecated the device has a changeable magnetic stripe reader. Please refer to
        /// capabilities bitmask bit for this new feature: <em>OBVODEX_MAGCARD_CHANGEABLE.</em>
        /// </summary>
        [Obsolete("Deprecated, please refer to bitmask constant MagCardChangeable")]
        public const int CardReaderInterchangeable = 131;

        /// <summary>
        /// card reader; the terminal supports and has an ID-TECH compliant USB HID magnetic stripe reader
        /// </summary>
        public const int MagCardReaderHID = 0x01;

        /// <summary>
        /// card reader; the terminal has a keyboard wedge magnetic stripe reader
        /// </summary>
        public const int MagCardReaderKeyboard = 0x02;

        /// <summary>
        /// card reader; the terminal has a changeable magnetic stripe reader
        /// </summary>
        public const int MagCardReaderChangeable = 0x80;

        /**
         * Coordinate Input Modes Constants.
         */
        /// <summary>
        /// An expanded coordinate mode that sends three additional fields when
        /// coordinate mode 3 is enabled; this mode sends basic coordinates at an average rate of 50
        /// coordinates per second while the pen is down
        /// </summary>
        public const int CoordinateSupportsStreaming = 0x01;

        /// <summary>
        /// An expanded coordinate mode that sends three additional fields when
        /// coordinate mode 3 is enabled; this mode buffers up to 32 basic coordinates each with
        /// 2-byte timestamps while the pen is up or down at rates up to 100 coordinates per
        /// second.
        /// </summary>
        public const int CoordinateSupportsBuffering = 0x02;

        /// <summary>
        /// An expanded coordinate mode that sends three additional fields when
        /// coordinate mode 3 is enabled; coordinates are now differential
        /// </summary>
        public const int CoordinateSupportsCompression = 0x04;

        /// <summary>
        /// An expanded coordinate mode that sends three additional fields when
        /// coordinate mode 3 is enabled; limits the rate at which coordinates are sent at all
        /// rates to 50 coordinates per second.
        /// </summary>
        public const int CoordinateSupportsThrottling = 0x08;

        /// <summary>
        /// Read coordinateModes with the CoordinateSupports* bit constants.
        /// </summary>
        private int supportedReports;
        private int coordinateModes;
        private int displayId;
        private int brightnessLevels;
        private int contrastLevels;
        private int colorDepth;
        private int displayWidth;
        private int displayHeight;
        private int digitizerWidth;
        private int digitizerHeight;
        private int coordinateXMin;
        private int coordinateXMax;
        private int coordinateYMin;
        private int coordinateYMax;
        private int calibrationXMin;
        private int calibrationXMax;
        private int calibrationYMin;
        private int calibrationYMax;
        private int reserved4;
        private int reserved5;
        private int cardReader;
        private int reserved6;
        private int reserved7;
        private bool supportsScreensResources;
        private int reserved9;
        private int reserved10;
        private int reserved11;
        private int reserved12;
        private int reserved13;
        private int reserved14;

        /// <summary>
        /// Thirty positional parameters in a fixed order, so callers must pass them in exactly this
        /// sequence.
        /// </summary>
        public Capabilities(int supportedReports, int coordinateModes, int displayId, int brightnessLevels, int contrastLevels, int colorDepth, int displayWidth, int displayHeight, int digitizerWidth, int digitizerHeight, int coordinateXMin, int coordinateXMax, int coordinateYMin, int coordinateYMax, int calibrationXMin, int calibrationXMax, int calibrationYMin, int calibrationYMax, int reserved4, int reserved5, int cardReader, int reserved6, int reserved7,bool supportsScreensResources, int reserved9, int reserved10, int reserved11, int reserved12, int reserved13, int reserved14)
        {
            this.supportedReports = supportedReports;
            this.coordinateModes = coordinateModes;
            this.displayId = displayId;
            this.brightnessLevels = brightnessLevels;
            this.contrastLevels = contrastLevels;
            this.colorDepth = colorDepth;
            this.displayWidth = displayWidth;
            this.displayHeight = displayHeight;
            this.digitizerWidth = digitizerWidth;
            this.digitizerHeight = digitizerHeight;
            this.coordinateXMin = coordinateXMin;
            this.coordinateXMax = coordinateXMax;
            this.coordinateYMin = coordinateYMin;
            this.coordinateYMax = coordinateYMax;
            this.calibrationXMin = calibrationXMin;
            this.calibrationXMax = calibrationXMax;
            this.calibrationYMin = calibrationYMin;
            this.calibrationYMax = calibrationYMax;
            this.reserved4 = reserved4;
            this.reserved5 = reserved5;
            this.cardReader = cardReader;
            this.reserved6 = reserved6;
            this.reserved7 = reserved7;
            this.supportsScreensResources = supportsScreensResources;
            this.reserved9 = reserved9;
            this.reserved10 = reserved10;
            this.reserved11 = reserved11;
            this.reserved12 = reserved12;
            this.reserved13 = reserved13;
            this.reserved14 = reserved14;
        }

        /// <summary>
        /// Debug
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Capabilities: \n");

            sb.Append("   supportedReports: ").Append(supportedReports).Append("\n");
            // Each bit is tested on its own, so several report types can be listed for one mask.
            if ((supportedReports & SupportedReportsHid) > 0)
            {
                sb.Append("\tSUPPORTED_REPORTS_HID\n");
            }
            if ((supportedReports & SupportedReportsMouse) > 0)
            {
                sb.Append("\tSUPPORTED_REPORTS_MOUSE\n");
            }
            if ((supportedReports & SupportedReportsPen) > 0)
            {
                sb.Append("\tSUPPORTED_REPORTS_PEN\n");
            }
            if ((supportedReports & SupportedReportsTouch) > 0)
            {
                sb.Append("\tSUPPORTED_REPORTS_TOUCH\n");
            }
            if ((supportedReports & SupportedReportsKeyboard) > 0)
            {
                sb.Append("\tSUPPORTED_REPORTS_KEYBOARD\n");
            }

            sb.Append("    coordinateModes: ").Append(coordinateModes).Append("\n");
            sb.Append("          displayId: ");
            // Any displayId outside the three constants is printed with its raw value, so new
            // types still show up.
            switch (displayId)
            {
                case DisplayType240x64and1x5BlackWhite:
                    sb.Append("DISPLAY_TYPE_240X64_1X5_BLACKWHITE");
                    break;
                case DisplayType240x64and1x5GrayScale:
                    sb.Append("DISPLAY_TYPE_240X64_1X5_GRAYSCALE");
                    break;
                case DisplayTypeNone:
                    sb.Append("DISPLAY_TYPE_NONE");
                    break;
                default:
                    sb.Append("UNKNOWN (").Append(displayId).Append(')');
                    break;
            }
            sb.Append("\n");

            sb.Append("        brightnessLevels: ").Append(brightnessLevels).Append("\n");
            sb.Append("          contrastLevels: ").Append(contrastLevels).Append("\n");
            sb.Append("              colorDepth: ").Append(colorDepth).Append("\n");
            sb.Append("            displayWidth: ").Append(displayWidth).Append("\n");
            sb.Append("           displayHeight: ").Append(displayHeight).Append("\n");
            sb.Append("          digitizerWidth: ").Append(digitizerWidth).Append("\n");
            sb.Append("         digitizerHeight: ").Append(digitizerHeight).Append("\n");
            sb.Append("          coordinateXMin: ").Append(coordinateXMin).Append("\n");
            sb.Append("          coordinateXMax: ").Append(coordinateXMax).Append("\n");
            sb.Append("          coordinateYMin: ").Append(coordinateYMin).Append("\n");
            sb.Append("          coordinateYMax: ").Append(coordinateYMax).Append("\n");
            sb.Append("         calibrationXMin: ").Append(calibrationXMin).Append("\n");
            sb.Append("         calibrationXMax: ").Append(calibrationXMax).Append("\n");
            sb.Append("         calibrationYMin: ").Append(calibrationYMin).Append("\n");
            sb.Append("         calibrationYMax: ").Append(calibrationYMax).Append("\n");
            sb.Append("               reserved4: ").Append(reserved4).Append("\n");
            sb.Append("               reserved5: ").Append(reserved5).Append("\n");

            sb.Append("              cardReader: ");
            // The cardReader value is first decoded with the obsolete enumerated constants. For a
            // value such as 3, both this label and the bitmask names below are printed.
            switch (cardReader)
            {
                case CardReaderNone:
                    sb.Append("OBVODEX_CARDREADER_NONE");
                    break;
                case CardReaderHid:
                    sb.Append("OBVODEX_CARDREADER_HID");
                    break;
                case CardReaderKeyboardBasic:
                    sb.Append("OBVODEX_CARDREADER_KEYBOARD_BASIC");
                    break;
                case CardReaderKeyboardPreamble:
                    sb.Append("OBVODEX_CARDREADER_KEYBOARD_PREAMBLE");
                    break;
                case CardReaderInterchangeable:
                    sb.Append("OBVODEX_CARDREADER_INTERCHANGEABLE");
                    break;
                default:
                    sb.Append("UNKNOWN");
                    break;
            }
            sb.Append("\n");

            sb.Append(" cardReader capabilities: ");
            // Zero is printed as "NONE", because a zero mask would otherwise print nothing at all.
            if (cardReader == CardReaderNone)
            {
                sb.Append("NONE");
            }
            else
            {
                // needComma places ", " only between names that are present, never before the
                // first or after the last. Example: 0x81 prints "OBVODEX_MAG_CARDREADER_HID,
                // OBVODEX_MAG_CARD_CHANGEABLE".
                bool needComma = false;

                // The CardReaderNone through CardReaderKeyboardPreamble codes overlap these bits:
                // 3 has both the HID and keyboard bits, and 131 (0x83) has all three.
                if ((cardReader & MagCardReaderHID) == MagCardReaderHID)
                {
                    needComma = true;
                    sb.Append("OBVODEX_MAG_CARDREADER_HID");
                }

                if ((cardReader & MagCardReaderKeyboard) == MagCardReaderKeyboard)
                {
                    if (needComma)
                        sb.Append(", ");
                    needComma = true;
                    sb.Append("OBVODEX_MAG_CARD_KEYBOARD");
                }

                if ((cardReader & MagCardReaderChangeable) == MagCardReaderChangeable)
                {
                    if (needComma)
                        sb.Append(", ");
                    sb.Append("OBVODEX_MAG_CARD_CHANGEABLE");
                }
            }

            sb.Append('\n');

            sb.Append("               reserved6: ").Append(reserved6).Append("\n");
            sb.Append("               reserved7: ").Append(reserved7).Append("\n");
            sb.Append("         supportsScreens: ").Append(supportsScreensResources).Append("\n");
            sb.Append("               reserved9: ").Append(reserved9).Append("\n");
            sb.Append("              reserved10: ").Append(reserved10).Append("\n");
            sb.Append("              reserved11: ").Append(reserved11).Append("\n");
            sb.Append("              reserved12: ").Append(reserved12).Append("\n");
            sb.Append("              reserved13: ").Append(reserved13).Append("\n");
            sb.Append("              reserved14: ").Append(reserved14).Append("\n");

            return sb.ToString();
        }

        /// <returns>supported reports in a bitmask</returns>
        public int GetSupportedReports()
        {
            return supportedReports;
        }

        /// <returns>supported coordinate mode modifier bit mask</returns>
        public int GetCoordinateModes()
        {
            return coordinateModes;
        }

        /// <returns>the terminal's displayId</returns>
        public int GetDisplayId()
        {
            return displayId;
        }

        /// <returns>the total number of brightness levels available</returns>
        public int GetBrightnessLevels()
        {
            return brightnessLevels;
        }

        /// <returns>the total number of contrast levels available</returns>
        public int GetContrastLevels()
        {
            return contrastLevels;
        }

        /// <returns>the number of colors available; -1 if unknown</returns>
        public int GetColorDepth()
        {
            // -1 is the documented "unknown" value; check for it before using the result as a
            // count.
            return colorDepth;
        }

        /// <returns>the maximum number of pixels wide the display is</returns>
        public int GetDisplayWidth()
        {
            return displayWidth;
        }

        /// <returns>the maximum number of pixels high the display is</returns>
        public int GetDisplayHeight()
        {
            return displayHeight;
        }

        /// <returns>the maximum number of digitizers wide</returns>
        public int GetDigitizerWidth()
        {
            return digitizerWidth;
        }

        /// <returns>the maximum number of digitizers high</returns>
        public int GetDigitizerHeight()
        {
            return digitizerHeight;
        }

        /// <returns>the minimum X axis of the touchpad or digitizer</returns>
        public int GetCoordinateXMin()
        {
            return coordinateXMin;
        }

        /// <returns>the maximum X axis of the touchpad or digitizer</returns>
        public int GetCoordinateXMax()
        {
            return coordinateXMax;
        }

        /// <returns>the maximum Y axis of the touchpad or digitizer</returns>
        public int GetCoordinateYMax()
        {
            return coordinateYMax;
        }

        /// <returns>the minimum Y axis of the touchpad or digitizer</returns>
        public int GetCoordinateYMin()
        {
            return coordinateYMin;
        }

        /// <returns>the minimum X axis of the terminal calibrated with the
        /// digitizer for further mapping.</returns>
        public int GetCalibrationXMin()
        {
            return calibrationXMin;
        }

        /// <returns>the maximum X axis of the terminal calibrated with the
        /// digitizer for further mapping</returns>
        public int GetCalibrationXMax()
        {
            return calibrationXMax;
        }

        /// <returns>the minimum Y axis of the terminal calibrated with
        /// the digitizer for further mapping</returns>
        public int GetCalibrationYMin()
        {
            return calibrationYMin;
        }

        /// <returns>the maximum Y axis of the terminal calibrated with the
        /// digitizer for further mapping</returns>
        public int GetCalibrationYMax()
        {
            return calibrationYMax;
        }

        /// <returns>NFC reader bitmask; This bitmask will state if a terminal has an nfc reader,
        /// if the device has an nfc reader, this bitmask will state what type of nfc reader is
        /// present. Currently unused by devices, will be used in the future.</returns>
        public int GetReserved4()
        {
            // Still only a raw value; no bit constants are defined for it in this class.
            return reserved4;
        }

        /// <returns>not used</returns>
        public int GetReserved5()
        {
            return reserved5;
        }

        /// <returns>the cardReader bitmask</returns>
        public int GetCardReader()
        {
            return cardReader;
        }

        /// <returns>not used</returns>
        public int GetReserved6()
        {
            return reserved6;
        }

        /// <returns>not used</returns>
        public int GetReserved7()
        {
            return reserved7;
        }

        /// <returns>true if the terminal supports screen resources, false otherwise</returns>
        public bool GetSupportsScreensResources()
        {
            return supportsScreensResources;
        }

        /// <returns>not used</returns>
        public int GetReserved9()
        {
            return reserved9;
        }

        /// <returns>not used</returns>
        public int GetReserved10()
        {
            return reserved10;
        }

        /// <returns>not used</returns>
        public int GetReserved11()
        {
            return reserved11;
        }

        /// <returns>not used</returns>
        public int GetReserved12()
        {
            return reserved12;
        }

        /// <returns>not used</returns>
        public int GetReserved13()
        {
            return reserved13;
        }

        /// <returns>not used</returns>
        public int GetReserved14()
        {
            return reserved14;
        }
    }
}
