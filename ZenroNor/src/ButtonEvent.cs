using System.Linq;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// Base class for defining events sent by button regions. This class is subclassed in the
    /// implementation classes for defining x, y, region
    /// </summary>
    public abstract class ButtonEvent
    {
        /// <summary>
        /// Position and region are set once by the subclass constructor and are read-only
        /// afterwards.
        /// </summary>
        private int x;
        private int y;
        private int region;

        /// <summary>
        /// Protected, so only subclasses can build an event; no check is made that the region
        /// matches x and y.
        /// </summary>
        protected ButtonEvent(int x, int y, int region)
        {
            this.x = x;
            this.y = y;
            this.region = region;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Button Event:\n");
            sb.Append("     x: ").Append(x).Append("\n");
            sb.Append("     y: ").Append(y).Append("\n");
            sb.Append("region: ").Append(region).Append("\n");

            return sb.ToString();
        }

        /**
         * @return Returns the x.
         */
        public int GetX()
        {
            return x;
        }

        /**
         * @return Returns the y.
         */
        public int GetY()
        {
            return y;
        }

        /**
         * @return Returns the region.
         */
        public int GetRegion()
        {
            return region;
        }
    }
}
