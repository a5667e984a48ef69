/*
 * Holds a display's width and height for JSON: Newtonsoft.Json writes only the two private fields,
 * width first, and skips the Width and Height properties, which just read and set those fields.
 */
using Newtonsoft.Json;

namespace TalveTec
{
    internal class SerializedDisplaySize
    {

        [JsonProperty(Order = 1)]
        private int width;
        [JsonProperty(Order = 2)]
        private int height;
        internal SerializedDisplaySize() { }

        internal SerializedDisplaySize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
        [JsonIgnore]
        internal int Width
        {
            get { return width; }
            set { width = value; }
        }
        [JsonIgnore]
        internal int Height
        {
            get { return height; }
            set { height = value; }
        }

    }
}
