using System.Linq;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// Represents the calibration state of the terminal
    /// </summary>
    public class CalibrationState
    {
        /// <summary>
        ///  Represents the calibration point for the center
        /// </summary>
        public const int PointCenter = 0;

        /// <summary>
        ///  Represents the calibration point for the upper left corner
        /// </summary>
        public const int PointUpperLeft = 2;

        /// <summary>
        ///  Represents the calibration point for the lower left corner
        /// </summary>
        public const int PointLowerLeft = 4;

        /// <summary>
        ///  Represents the calibration point for the lower right corner
        /// </summary>
        public const int PointLowerRight = 6;

        /// <summary>
        ///  Represents the calibration point for the upper right corner
        /// </summary>
        public const int PointUpperRight = 8;

        /// <summary>
        /// Readonly: the state is a snapshot and cannot change after construction.
        /// </summary>
        private readonly bool calibrationMode;
        private readonly int point;

        /// <summary>
        /// Constructs the CalibrationState
        /// </summary>
        /// <param name="calibrationMode"><c>true</c> if calibration is in progress,
        /// <c>false</c> otherwise.</param>
        /// <param name="point">the current calibration point</param>
        public CalibrationState(bool calibrationMode, int point)
        {
            this.calibrationMode = calibrationMode;
            this.point = point;
        }

        /// <summary>
        /// Gets the string representation of the calibration point
        /// </summary>
        /// <param name="point">the calibration point</param>
        /// <returns>the name of the given calibration point</returns>
        public static string GetPointName(int point)
        {
            // Point values are even numbers from 0 to 8. Any other value, odd numbers included,
            // maps to "Unknown" instead of throwing.
            switch (point)
            {
                case PointCenter:
                    return "POINT_CENTER";

                case PointUpperLeft:
                    return "POINT_UPPER_LEFT";

                case PointLowerLeft:
                    return "POINT_LOWER_LEFT";

                case PointLowerRight:
                    return "POINT_LOWER_RIGHT";

                case PointUpperRight:
                    return "POINT_UPPER_RIGHT";

                default:
                    return "Unknown";
            }
        }

        /// <returns>the debug string holding this CalibrationState's contents</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CalibrationState:\n");
            sb.Append("  calibrationMode: ").Append(this.IsCalibrationMode()).Append('\n');
            // Prints the symbolic name followed by the raw number, so values that fall to
            // "Unknown" can still be identified.
            sb.Append("            point: ").Append(GetPointName(this.GetPoint())).Append(" (").Append(this.GetPoint()).Append(")\n");
            return sb.ToString();
        }

        public bool IsCalibrationMode()
        {
            return this.calibrationMode;
        }

        public int GetPoint()
        {
            return this.point;
        }
    }
}
