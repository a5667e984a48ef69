/*
 * Holds one set of device settings as plain mutable values, each with a getter and a setter, and
 * prints them all with ToString. Nothing is validated or derived: every value is stored and
 * returned exactly as given.
 */
using System;
using System.Text;
namespace ZenroNor
{

    /// <summary>
    /// Sealed and mutable: any holder of a reference can change settings through the setters, so
    /// code sharing an instance sees every change made by the others.
    /// </summary>
    public sealed class GeneralParameters
    {
        private bool xyOutputEnabled;
        private bool adcOutputEnabled;
        private bool mapCoordinates;
        private bool channelLockEnable;
        private Byte channelLockNumber;
        private Byte reserved;
        private Byte cornerLowerLeft;
        private Byte cornerUpperLeft;
        private Byte cornerLowerRight;
        private Byte cornerUpperRight;
        private int samples;
        private Byte filterFrequency;

        /// <summary>
        /// Callers must pass the four corners in the order lower left, upper left, lower right,
        /// upper right; swapping two Byte arguments still compiles and stores a value under the
        /// wrong corner.
        /// </summary>
        public GeneralParameters(bool xyOutputEnabled, bool adcOutputEnabled, bool mapCoordinates, bool channelLockEnable, Byte channelLockNumber, Byte reserved, Byte cornerLowerLeft, Byte cornerUpperLeft, Byte cornerLowerRight, Byte cornerUpperRight, int samples, Byte filterFrequency)
        {
            this.xyOutputEnabled = xyOutputEnabled;
            this.adcOutputEnabled = adcOutputEnabled;
            this.mapCoordinates = mapCoordinates;
            this.channelLockEnable = channelLockEnable;
            this.channelLockNumber = channelLockNumber;
            this.reserved = reserved;
            this.cornerLowerLeft = cornerLowerLeft;
            this.cornerLowerRight = cornerLowerRight;
            this.cornerUpperLeft = cornerUpperLeft;
            this.cornerUpperRight = cornerUpperRight;
            this.samples = samples;
            this.filterFrequency = filterFrequency;
        }

        /// <summary>
        /// Lines end with '\n' rather than Environment.NewLine; the ADC line goes through its
        /// getter, which returns the same field as the others read directly.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("GeneralParameters: \n");
            sb.Append("    xyOutputEnabled: ").Append(xyOutputEnabled).Append('\n');
            sb.Append("   adcOutputEnabled: ").Append(IsAdcOutputEnabled()).Append('\n');
            sb.Append("     mapCoordinates: ").Append(mapCoordinates).Append('\n');
            sb.Append("  channelLockEnable: ").Append(channelLockEnable).Append('\n');
            sb.Append("  channelLockNumber: ").Append(channelLockNumber).Append('\n');
            sb.Append("           reserved: ").Append(reserved).Append('\n');
            sb.Append("    cornerLowerLeft: ").Append(cornerLowerLeft).Append('\n');
            sb.Append("    cornerUpperLeft: ").Append(cornerUpperLeft).Append('\n');
            sb.Append("   cornerLowerRight: ").Append(cornerLowerRight).Append('\n');
            sb.Append("   cornerUpperRight: ").Append(cornerUpperRight).Append('\n');
            sb.Append("            samples: ").Append(samples).Append('\n');
            sb.Append("    filterFrequency: ").Append(filterFrequency).Append('\n');
            return sb.ToString();
        }
        
        public bool IsXyOutputEnabled()
        {
            return xyOutputEnabled;
        }

        /// <summary>
        /// Despite lacking an Is or Get prefix, this only reads the stored flag and changes
        /// nothing.
        /// </summary>
        public bool MapCoordinates()
        {
            return mapCoordinates;
        }

        public bool IsChannelLockEnabled()
        {
            return channelLockEnable;
        }

        public Byte GetChannelLockNumber()
        {
            return channelLockNumber;
        }

        /// <summary>
        /// The reserved byte is kept and returned unchanged; no meaning is given to it here.
        /// </summary>
        public Byte GetReserved()
        {
            return reserved;
        }

        public Byte GetCornerLowerLeft()
        {
            return cornerLowerLeft;
        }

        public Byte GetCornerUpperLeft()
        {
            return cornerUpperLeft;
        }

        public Byte GetCornerLowerRight()
        {
            return cornerLowerRight;
        }

        public Byte GetCornerUpperRight()
        {
            return cornerUpperRight;
        }

        /// <summary>
        /// samples is the only int setting; every other numeric setting is a single byte in the
        /// range 0 to 255.
        /// </summary>
        public int GetSamples()
        {
            return samples;
        }

        public Byte GetFilterFrequency()
        {
            return filterFrequency;
        }

        public bool IsAdcOutputEnabled()
        {
            return adcOutputEnabled;
        }


        /// <summary>
        /// Setters accept any value and check no combination of values; for example, a channel lock
        /// number stays stored even while channel lock is disabled.
        /// </summary>
        public void SetXyOutputEnabled(bool xyOutputEnabled)
        {
            this.xyOutputEnabled = xyOutputEnabled;
        }

        public void SetAdcOutputEnabled(bool adcOutputEnabled)
        {
            this.adcOutputEnabled = adcOutputEnabled;
        }

        public void SetMapCoordinates(bool mapCoordinates)
        {
            this.mapCoordinates = mapCoordinates;
        }

        public void SetChannelLockEnable(bool channelLockEnable)
        {
            this.channelLockEnable = channelLockEnable;
        }

        /// <summary>
        /// Any byte from 0 to 255 is accepted.
        /// </summary>
        public void SetChannelLockNumber(Byte channelLockNumber)
        {
            this.channelLockNumber = channelLockNumber;
        }

        public void SetReserved(Byte reserved)
        {
            this.reserved = reserved;
        }

        public void SetCornerLowerLeft(Byte cornerLowerLeft)
        {
            this.cornerLowerLeft = cornerLowerLeft;
        }

        public void SetCornerUpperLeft(Byte cornerUpperLeft)
        {
            this.cornerUpperLeft = cornerUpperLeft;
        }

        public void SetCornerLowerRight(Byte cornerLowerRight)
        {
            this.cornerLowerRight = cornerLowerRight;
        }

        public void SetCornerUpperRight(Byte cornerUpperRight)
        {
            this.cornerUpperRight = cornerUpperRight;
        }

        /// <summary>
        /// Negative counts are accepted as well, since nothing checks the value.
        /// </summary>
        public void SetSamples(int samples)
        {
            this.samples = samples;
        }

        public void SetFilterFrequency(Byte filterFrequency)
        {
            this.filterFrequency = filterFrequency;
        }
    }
}
