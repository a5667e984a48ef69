using System;
using System.Linq;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// Represents an adjusted coordinate: the coordinate is transformed into the calibrated coordinate
    /// system, clipped (to be on the extended digitizer) and corrected for aspect
    /// </summary>
    public class AdjustedCoordinate
    {
        /// <summary>
        /// x and y are double, unlike the int fields of Coordinate, so the range and aspect steps
        /// can produce fractional values.
        /// </summary>
        private double x;
        private double y;
        private bool aspectCorrected;
        private bool rangeCorrected;
        private bool penDown;

        /// <summary>
        /// Constructs an adjusted coordinate.  Copies x, y, penDown from the given Coordinate and
        /// calls <see cref="Adjust"/> which determines x and y and sets the flags aspectCorrected
        /// and rangeCorrected.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="range"></param>
        /// <param name="display"></param>
        public AdjustedCoordinate(Coordinate c, CoordinateRange range, Display display)
        {
            // Only x, y and penDown are copied from the source Coordinate; its dataSource flag is
            // dropped.
            this.x = c.GetX();
            this.y = c.GetY();
            this.penDown = c.IsPenDown();
            // Adjust runs last so that range and display see the copied values. Before it runs,
            // both correction flags are still false.
            Adjust(range, display);
        }

        /**
         * Returns a String containing diagnostic information about this class.
         * 
         * @return debug information
         */
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Adjusted Coordinate: \n");
            sb.Append("    penDown: ").Append(penDown).Append("\n");
            sb.Append("          x: ").Append(x).Append("\n");
            sb.Append("          y: ").Append(y).Append("\n");

            return sb.ToString();
        }

        public double GetX()
        {
            return x;
        }

        public void SetX(double x)
        {
            this.x = x;
        }

        public double GetY()
        {
            return y;
        }

        public void SetY(double y)
        {
            this.y = y;
        }

        public bool IsAspectCorrected()
        {
            return aspectCorrected;
        }

        public void SetAspectCorrected(bool aspectCorrected)
        {
            this.aspectCorrected = aspectCorrected;
        }

        public bool IsRangeCorrected()
        {
            return rangeCorrected;
        }

        public void SetRangeCorrected(bool rangeCorrected)
        {
            this.rangeCorrected = rangeCorrected;
        }

        public bool IsPenDown()
        {
            return penDown;
        }

        public void SetPenDown(bool penDown)
        {
            this.penDown = penDown;
        }

        /// <summary>
        /// Transforms the coordinate into the adjusted coordinate system.  Transforms the coordinate
        /// using CoordinateRange.RangeCoordinate(adjustedCoordinate) and Display.AdjustAspect(adjustedCoordinate).
        /// </summary>
        /// <param name="range"></param>
        /// <param name="display"></param>
        private void Adjust(CoordinateRange range, Display display)
        {
            // With a null range nothing is changed, not even the aspect step. The coordinate then
            // keeps the raw values and both flags stay false.
            if (range != null)
            {
                // The range step must run before the aspect step, because AdjustAspect works on
                // the already ranged values.
                range.RangeCoordinate(this);
                // A null display skips only the aspect step; the ranged result is kept.
                if (display != null)
                {
                    display.AdjustAspect(this);
                }
            }
        }
    }
}
