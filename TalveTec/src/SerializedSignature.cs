/*
 * Carries a signature in the shape Json.NET writes: display text, timestamp, points, display size
 * and coordinate range, in that order by their Order values rather than the order the fields are
 * declared. Only the private fields are serialized, so Type never reaches the JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalveTec
{
    internal class SerializedSignature
    {

        [JsonProperty(Order = 1)]
        private string displayText;

        [JsonProperty(Order = 3)]
        private List<SerializedCoordinate> points = new List<SerializedCoordinate>();

        /// <summary>
        /// Until replaced, the display is 240 by 64 and the range covers 0 to 65535 on both axes,
        /// the same raw scale SignatureGraphics assumes when given no range.
        /// </summary>
        [JsonProperty(Order = 4)]
        private SerializedDisplaySize displaySize = new SerializedDisplaySize(240, 64);

        [JsonProperty(Order = 5)]
        private SerializedRange range = new SerializedRange(0, 65535, 0, 65535);

        [JsonProperty(Order = 2)]
        private string timestamp;



        [JsonIgnore]
        internal string DisplayText
        {
            get { return displayText; }

            set { displayText = value; }
        }

        [JsonIgnore]
        internal string Timestamp
        {
            get { return timestamp; }

            set { timestamp = value; }
        }

        /// <summary>
        /// Has no setter, so callers fill the list in place.
        /// </summary>
        [JsonIgnore]
        internal List<SerializedCoordinate> Points
        {
            get { return points; }
        }

        [JsonIgnore]
        internal SerializedDisplaySize DisplaySize
        {
            get { return displaySize; }
            set { displaySize = value; }
        }

        [JsonIgnore]
        internal SerializedRange Range
        {
            get { return range; }
            set { range = value; }
        }

        [JsonIgnore]
        internal SerializedSignatureType Type
        {
            get;

            set;
        }
    }
}
