/*
 * Holds one channel number with four integer samples, set once in the constructor and read back
 * through plain getters. No member changes them afterwards, so a reader never sees them change
 * after construction. ToString lays the five values out on labelled lines for debugging.
 */
using System;
using System.Linq;
using System.Text;

namespace ZenroNor
{
    public sealed class ADCChannelValues
    {
        private int channelNumber;
        private int sample1;
        private int sample2;
        private int sample3;
        private int sample4;

        /// <summary>
        /// Arguments are stored without checks: any int, including a negative one, is kept as
        /// given, and the samples keep the order in which they were passed.
        /// </summary>
        public ADCChannelValues(int channelNumber, int sample1, int sample2, int sample3, int sample4)
        {
            this.channelNumber = channelNumber;
            this.sample1 = sample1;
            this.sample2 = sample2;
            this.sample3 = sample3;
            this.sample4 = sample4;
        }

        /**
         * Returns a String containing diagnostic information about this class.
         * 
         * @return debug information
         */
        public override string ToString()
        {
            // Each line ends in "\n" rather than Environment.NewLine, so the output is the same on
            // every platform. The labels are padded so the colons line up.
            StringBuilder sb = new StringBuilder();

            sb.Append("ADCChannelValues:\n");

            sb.Append(" channelNumber: ").Append(channelNumber).Append("\n");
            sb.Append("       sample1: ").Append(sample1).Append("\n");
            sb.Append("       sample2: ").Append(sample2).Append("\n");
            sb.Append("       sample3: ").Append(sample3).Append("\n");
            sb.Append("       sample4: ").Append(sample4).Append("\n");
            return sb.ToString();
        }

        /**
         * @return Returns the channelNumber.
         */
        public int GetChannelNumber()
        {
            return channelNumber;
        }

        /**
         * @return Returns the sample1.
         */
        public int GetSample1()
        {
            return sample1;
        }

        /**
         * @return Returns the sample2.
         */
        public int GetSample2()
        {
            return sample2;
        }

        /**
         * @return Returns the sample3.
         */
        public int GetSample3()
        {
            return sample3;
        }

        /**
         * @return Returns the sample4.
         */
        public int GetSample4()
        {
            return sample4;
        }
    }
}
