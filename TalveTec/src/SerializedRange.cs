/*
 * Holds the four bounds of a pad's coordinate range in a form Json.NET writes and reads. The
 * private fields are serialized in the order xMin, xMax, yMin, yMax. The matching properties are
 * ignored, so each value appears once.
 */
using Newtonsoft.Json;
using ZenroNor;

namespace TalveTec
{
    internal class SerializedRange
    {
        [JsonProperty(Order = 1)]
        private int xMin;
        [JsonProperty(Order = 2)]
        private int xMax;
        [JsonProperty(Order = 3)]
        private int yMin;
        [JsonProperty(Order = 4)]
        private int yMax;
        /// <summary>
        /// Leaves every bound at zero until the properties set them.
        /// </summary>
        internal SerializedRange() { }
        /// <summary>
        /// Copies the four bounds out of the range as plain integers, so later changes to the range
        /// don't reach this copy.
        /// </summary>
        internal SerializedRange(CoordinateRange range)
        {
            xMin = range.GetXMin();
            xMax = range.GetXMax();
            yMin = range.GetYMin();
            yMax = range.GetYMax();
        }
        internal SerializedRange(int xMin, int xMax, int yMin, int yMax)
        {
            this.xMin = xMin;
            this.xMax = xMax;
            this.yMin = yMin;
            this.yMax = yMax;
        }
        [JsonIgnore]
        internal int XMin
        {
            get { return xMin; }
            set { xMin = value; }
        }
        [JsonIgnore]
        internal int XMax
        {
            get { return xMax; }
            set { xMax = value; }
        }
        [JsonIgnore]
        internal int YMin
        {
            get { return yMin; }
            set { yMin = value; }
        }
        [JsonIgnore]
        internal int YMax
        {
            get { return yMax; }
            set { yMax = value; }
        }


    }
}
