using System;
using System.Linq;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// The ADC scan for pen down and pen up operations
    /// </summary>
    public sealed class ADCScanValues
    {
        /// <summary>
        /// Fields are set only in the constructor and have no setters, so an instance keeps the
        /// values of the scan it was built from.
        /// </summary>
        private bool penDown;
        private bool dataSource;
        private int xMin;
        private int xMax;
        private int yMin;
        private int yMax;

        /// <summary>
        /// No check that xMin &lt;= xMax or yMin &lt;= yMax; the bounds are kept exactly as passed,
        /// even if swapped.
        /// </summary>
        public ADCScanValues(bool penDown, bool dataSource, int xMin, int xMax, int yMin, int yMax)
        {
            this.penDown = penDown;
            this.dataSource = dataSource;
            this.xMin = xMin;
            this.xMax = xMax;
            this.yMin = yMin;
            this.yMax = yMax;
        }

        /// <summary>
        /// Returns a String containing diagnostic information about this class.
        /// </summary>
        /// <returns>Debug information</returns>
        public override string ToString()
        {
            // Labels are right-aligned with leading spaces so the colons line up in the debug
            // output.
            StringBuilder sb = new StringBuilder();

            sb.Append("ADCScanValues:\n");

            sb.Append("    penDown: ").Append(penDown).Append("\n");
            sb.Append(" dataSource: ").Append(dataSource).Append("\n");
            sb.Append("       xMin: ").Append(xMin).Append("\n");
            sb.Append("       xMax: ").Append(xMax).Append("\n");
            sb.Append("       yMin: ").Append(yMin).Append("\n");
            sb.Append("       yMax: ").Append(yMax).Append("\n");

            return sb.ToString();
        }

        /// <returns>Returns the penDown.</returns>
        public bool IsPenDown()
        {
            return penDown;
        }

        /// <returns>Returns the dataSource.</returns>
        public bool IsDataSource()
        {
            return dataSource;
        }

        /// <returns>Returns the xMin.</returns>
        public int GetXMin()
        {
            return xMin;
        }

        /// <returns>Returns the xMax.</returns>
        public int GetXMax()
        {
            return xMax;
        }

        /// <returns>Returns the yMin.</returns>
        public int GetYMin()
        {
            return yMin;
        }

        /// <returns>Returns the yMax.</returns>
        public int GetYMax()
        {
            return yMax;
        }
    }
}
