/*
 * Describes a region that shows a graphic resource, adding the resource number to display, a
 * horizontal and a vertical justification, and a reserved value to the shared region fields.
 * Justification uses the ResourceInfo.Justification enum, whose members share numbers. The setters
 * compare the value against three allowed members and throw ArgumentException otherwise. Built
 * without arguments, a graphic region shows resource 1, centred both ways.
 */
using System;
using System.Text;

namespace ZenroNor
{
    /*********************************************************************************************
     * CustomGraphicRegion, extends the base region class Includes attributes for graphic-related properties
     */
    public class RegionGraphic : Region
    {
        // redefine the justification static data
        public static readonly int JUSTIFY_LEFT =   0x00;
        /// <summary>
        /// These constants carry the same numbers as the Justification enum members of the same
        /// names: left and top are both 0, right and bottom both 1, and centre is 8.
        /// </summary>
        public static readonly int JUSTIFY_TOP =    0x00;
        public static readonly int JUSTIFY_RIGHT =  0x01;
        public static readonly int JUSTIFY_BOTTOM = 0x01;
        public static readonly int JUSTIFY_CENTER = 0x08;

        private int graphicReserved = 0;                    // bytes reserved
        /// <summary>
        /// Defaults to 1 when built without arguments; nothing in this class checks it against any
        /// list of resources.
        /// </summary>
        private int resourceNumber = 1;                     // resource number of the graphic to display
        private ResourceInfo.Justification horizontalJustification = ResourceInfo.Justification.CENTER;
        private ResourceInfo.Justification verticalJustification = ResourceInfo.Justification.CENTER;


        /// <summary>
        /// The constructor stores both justifications as given; the range checks are applied only
        /// through the two setters.
        /// </summary>
        public RegionGraphic(byte number, bool acceptTouch, bool decode, bool visible, bool inUse, bool hasFrame,
            bool outputToHost, bool reserved1, uint reserved2, ushort x1, ushort x2, ushort y1, ushort y2, 
            byte foreAlpha, byte foreRed, byte foreGreen, byte foreBlue, byte backAlpha, byte backRed, byte backGreen, byte backBlue,
            int resourceNumber, ResourceInfo.Justification horizontalJustification, ResourceInfo.Justification verticalJustification, int graphicReserved)
            : base(number, acceptTouch, decode, visible, inUse, hasFrame, outputToHost, reserved1, reserved2, x1, x2, y1, y2, foreAlpha, foreRed, foreGreen, foreBlue, backAlpha, backRed, backGreen, backBlue)
        {
            this.resourceNumber = resourceNumber;
            this.horizontalJustification = horizontalJustification;
            this.verticalJustification = verticalJustification;
            this.graphicReserved = graphicReserved;
        }

        public RegionGraphic()
        {
        }

        /// <summary>
        /// The justification lines print an enum name. Since LEFT and TOP share 0 and RIGHT and
        /// BOTTOM share 1, either alias may appear for a stored 0 or 1.
        /// </summary>
        public override String ToString()
        {
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("       Graphic: \n");

            sb.Append("         resourceNumber: ").Append(resourceNumber).Append("\n");
            sb.Append("horizontalJustification: ").Append(horizontalJustification).Append("\n");
            sb.Append("  verticalJustification: ").Append(verticalJustification).Append("\n");
            sb.Append("        graphicReserved: ").Append(graphicReserved).Append("\n");

            return sb.ToString();
        }

        public int GetResourceNumber()
        {
            return resourceNumber;
        }

        public void SetResourceNumber(int resourceNumber)
        {
            this.resourceNumber = resourceNumber;
        }

        public ResourceInfo.Justification GetHorizontalJustification()
        {
            return horizontalJustification;
        }

        public void SetHorizontalJustification(ResourceInfo.Justification horizontalJustification)
        {
            // Because TOP equals LEFT and BOTTOM equals RIGHT in the enum, those names also pass
            // this check; only numbers outside 0, 1 and 8, such as (Justification)5, reach the
            // throw.
            if (horizontalJustification == ResourceInfo.Justification.LEFT
                || horizontalJustification == ResourceInfo.Justification.RIGHT
                || horizontalJustification == ResourceInfo.Justification.CENTER)
            {
                this.horizontalJustification = horizontalJustification;
            }
            else
            {
                // The field keeps its previous value when this throws.
                throw new ArgumentException("Horizontal justification must be one of the following: JUSTIFY_LEFT, JUSTIFY_RIGHT, JUSTIFY_CENTER");
            }
        }

        public ResourceInfo.Justification GetVerticalJustification()
        {
            return verticalJustification;
        }

        public void SetVerticalJustification(ResourceInfo.Justification verticalJustification)
        {
            // This mirrors the horizontal check: LEFT and RIGHT pass here as well, because they
            // are the same numbers as TOP and BOTTOM.
            if (verticalJustification == ResourceInfo.Justification.TOP
                || verticalJustification == ResourceInfo.Justification.BOTTOM
                || verticalJustification == ResourceInfo.Justification.CENTER)
            {
                this.verticalJustification = verticalJustification;
            }
            else
            {
                throw new ArgumentException("Vertical justification must be one of the following: JUSTIFY_TOP, JUSTIFY_BOTTOM, JUSTIFY_CENTER");
            }
        }

        public int GetGraphicReserved()
        {
            return graphicReserved;
        }

        public void SetGraphicReserved(int graphicReserved)
        {
            this.graphicReserved = graphicReserved;
        }
    }
}
