/*
 * Holds acquisition and reporting mode settings: a bit mask of supported acquisition modes, the
 * current acquisition mode, and the reporting modes for touch and for pen. The constructor stores
 * the raw values and decodes the mask into three flags, and no member changes the fields
 * afterwards. ToString passes each numeric code through the two static lookup methods so it prints
 * next to its name.
 */
using System;
using System.Text;

namespace ZenroNor
{
    public sealed class OperatingModes
    {
        /// <summary>
        /// Values outside 0–2 give "Unknown" rather than an exception, e.g. 5 returns "Unknown".
        /// </summary>
        public static String GetAcqModeString(int acqMode)
        {
            switch (acqMode)
            {
                case OperatingModes.AcqModeTouch:
                    return "ACQMODE_TOUCH";
                case OperatingModes.AcqModePen:
                    return "ACQMODE_PEN";
                case OperatingModes.AcqModeAutoTouch:
                    return "ACQMODE_AUTOTOUCH";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Used for both touchMode and penMode; e.g. 4 returns "MODE_CONTINUOUS", and anything
        /// outside 0–4 returns "Unknown".
        /// </summary>
        public static String GetModeString(int mode)
        {
            switch (mode)
            {
                case OperatingModes.ModeSingle:
                    return "MODE_SINGLE";
                case OperatingModes.ModeSingleLiftoff:
                    return "MODE_SINGLE_LIFTOFF";
                case OperatingModes.ModeStream:
                    return "MODE_STREAM";
                case OperatingModes.ModeStreamLiftoff:
                    return "MODE_STREAM_LIFTOFF";
                case OperatingModes.ModeContinious:
                    return "MODE_CONTINUOUS";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// These are sequential codes, not bits; the supported-modes mask gives the same three
        /// modes bits 0x01, 0x02 and 0x04, so code 2 matches mask bit 0x04.
        /// </summary>
        public const int AcqModeTouch = 0;
        public const int AcqModePen = 1;
        public const int AcqModeAutoTouch = 2;

        public const int ModeSingle = 0;
        public const int ModeSingleLiftoff = 1;
        public const int ModeStream = 2;
        public const int ModeStreamLiftoff = 3;
        public const int ModeContinious = 4;

        /// <summary>
        /// Only the low three bits are decoded; higher bits are kept and printed in the raw number
        /// but never read.
        /// </summary>
        private int supportedModes;
        private int reserved;
        private int acquisitionMode;
        private int touchMode;
        private int penMode;
        /// <summary>
        /// Set only in the constructor, from supportedModes.
        /// </summary>
        private Boolean touchModeSupported;
        private Boolean penModeSupported;
        private Boolean autoTouchModeSupported;

        public OperatingModes(int supportedModes, int reserved, int acquisitionMode, int touchMode, int penMode)
        {
            this.supportedModes = supportedModes;
            this.reserved = reserved;
            this.acquisitionMode = acquisitionMode;
            this.touchMode = touchMode;
            this.penMode = penMode;

            // Each test picks out one bit; e.g. supportedModes = 5 (binary 101) gives touch true,
            // pen false, autoTouch true.
            this.touchModeSupported = ((this.supportedModes & 0x01) > 0);
            this.penModeSupported = ((this.supportedModes & 0x02) > 0);
            this.autoTouchModeSupported = ((this.supportedModes & 0x04) > 0);
        }

        /// <summary>
        /// Prints the raw mask, one indented line for each supported mode, then each code with its
        /// name, e.g. acquisitionMode 1 prints "(1) - ACQMODE_PEN".
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("OperatingModes: \n");
            sb.Append("  supportedModes: ").Append(supportedModes).Append("\n");
            if (touchModeSupported)
                sb.Append("                  ACQMODE_TOUCH\n");
            if (penModeSupported)
                sb.Append("                  ACQMODE_PEN\n");
            if (autoTouchModeSupported)
                sb.Append("                  ACQMODE_AUTOTOUCH\n");

            sb.Append("        reserved: ").Append(reserved).Append("\n");
            sb.Append(" acquisitionMode: (").Append(this.acquisitionMode).Append(") - ").Append(GetAcqModeString(acquisitionMode)).Append("\n");
            sb.Append("       touchMode: (").Append(this.touchMode).Append(") - ").Append(GetModeString(touchMode)).Append("\n");
            sb.Append("         penMode: (").Append(this.penMode).Append(") - ").Append(GetModeString(penMode)).Append("\n");

            return sb.ToString();
        }

        /// <summary>
        /// The decoded flags have no getters, so callers test this mask against 0x01, 0x02 and 0x04
        /// themselves.
        /// </summary>
        public int GetSupportedModes()
        {
            return this.supportedModes;
        }

        public int GetReserved()
        {
            return reserved;
        }

        public int GetAcquisitionMode()
        {
            return this.acquisitionMode;
        }

        public int GetTouchMode()
        {
            return this.touchMode;
        }

        public int GetPenMode()
        {
            return this.penMode;
        }
    }
}
