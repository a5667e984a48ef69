/*
 * Holds one pen sample, a position and pen-down flag, for Json.NET.
 */
using Newtonsoft.Json;

namespace TalveTec
{
    internal class SerializedCoordinate
    {
        #region Properties
        [JsonIgnore]
        internal int X { get => x; set => x = value; }
        [JsonIgnore]
        internal int Y { get => y; set => y = value; }
        [JsonIgnore]
        internal bool PenDown { get => penDown; set => penDown = value; }
        #endregion
        #region Private Variables
        /// <summary>
        /// Json.NET writes these private fields in order x, y, penDown; the properties are ignored
        /// so nothing appears twice.
        /// </summary>
        [JsonProperty(Order = 1)]
        private int x;
        [JsonProperty(Order = 2)]
        private int y;
        [JsonProperty(Order = 3)]
        private bool penDown;
        #endregion
    }
}
