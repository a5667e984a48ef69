using System.Linq;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// Represents a coordinate in the device's native coordinate space
    /// </summary>
    public class Coordinate
    {
        /// <summary>
        /// Values in the device's native space, before any range or aspect adjustment;
        /// AdjustedCoordinate holds the converted form.
        /// </summary>
        private bool penDown;
        private bool dataSource;
        private int x;
        private int y;

        /// <summary>
        /// Copies a Coordinate
        /// </summary>
        /// <param name="inCoord">the Coordinate to be copied</param>
        public Coordinate(Coordinate inCoord)
        {
            // Copies all four fields, dataSource included. A null inCoord throws
            // NullReferenceException.
            this.penDown = inCoord.penDown;
            this.dataSource = inCoord.dataSource;
            this.x = inCoord.x;
            this.y = inCoord.y;
        }

        /// <summary>
        /// Creates a Coordinate instance
        /// </summary>
        /// <param name="penDown">the state of the pen / finger</param>
        /// <param name="dataSource">the source of the coordinate; digitizer or display</param>
        /// <param name="x">the x axis in device's native coordinate space</param>
        /// <param name="y">the y axis in device's native coordinate space</param>
        public Coordinate(bool penDown, bool dataSource, int x, int y)
        {
            this.penDown = penDown;
            // dataSource is a single flag: per IsDataSource, true means a digitizer and false
            // means an ADC source.
            this.dataSource = dataSource;
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Coordinate: \n");
            sb.Append("    penDown: ").Append(penDown).Append("\n");
            sb.Append(" dataSource: ").Append(dataSource).Append("\n");
            sb.Append("          x: ").Append(x).Append("\n");
            sb.Append("          y: ").Append(y).Append("\n");
            return sb.ToString();
        }

        /// <returns>true if the pen is down; false if the pen is not down</returns>
        public bool IsPenDown()
        {
            return penDown;
        }

        /// <returns>true if the coordinate was generated from a digitizer; false if generated from an ADC (touchpad or display digitizer)</returns>
        public bool IsDataSource()
        {
            return dataSource;
        }

        /// <returns>the coordinate's x</returns>
        public int GetX()
        {
            return x;
        }

        /// <returns>the coordinate's y</returns>
        public int GetY()
        {
            return y;
        }
    }
}
