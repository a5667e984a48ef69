/*
 * Adds text display settings to a Region: a text resource number, a font number, horizontal and
 * vertical justification, and a reserved integer. The full constructor passes the shared region
 * attributes to the Region base and stores these five values as given. The parameterless
 * constructor leaves every value at its default. ToString adds a labelled Text section after the
 * base region's text. Only the two justification setters check their input. Every other setter
 * stores any int it is given.
 */
using System;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// A region that shows a text resource in a given font, justified inside its bounds.
    /// </summary>
    public class RegionText : Region
    {
        /// <summary>
        /// Stored as a plain number. Nothing in this class checks it against any resource list.
        /// </summary>
        private int resourceNumber;
        private int fontNumber;
        private ResourceInfo.Justification horizontalJustification;
        private ResourceInfo.Justification verticalJustification;
        /// <summary>
        /// Without the full constructor, both justifications default to 0, which is LEFT and TOP.
        /// </summary>
        private int textReserved;

        /// <summary>
        /// The justifications are stored unchecked here. Only the setters validate them.
        /// </summary>
        public RegionText(byte number, bool acceptTouch, bool decode, bool visible, bool inUse, bool hasFrame,
            bool outputToHost, bool reserved1, uint reserved2, ushort x1, ushort x2, ushort y1, ushort y2, 
            byte foreAlpha, byte foreRed, byte foreGreen, byte foreBlue, byte backAlpha, byte backRed, byte backGreen, byte backBlue,
            int resourceNumber, int fontNumber, ResourceInfo.Justification horizontalJustification, ResourceInfo.Justification verticalJustification, int textReserved)
            : base(number, acceptTouch, decode, visible, inUse, hasFrame, outputToHost, reserved1, reserved2, x1, x2, y1, y2, foreAlpha, foreRed, foreGreen, foreBlue, backAlpha, backRed, backGreen, backBlue)
        {
            // Because nothing is checked here, a justification that SetHorizontalJustification or
            // SetVerticalJustification would reject can still end up in these fields through this
            // constructor.
            this.resourceNumber = resourceNumber;
            this.fontNumber = fontNumber;
            this.horizontalJustification = horizontalJustification;
            this.verticalJustification = verticalJustification;
            this.textReserved = textReserved;
        }

        public RegionText()
        {
        }

        public override String ToString()
        {
            // The base region's text leads, and the text-specific lines are appended after it.
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("    Text: \n");

            // Numbers are printed raw, and the justifications are printed through the enum's own
            // ToString.
            sb.Append("         resourceNumber: ").Append(resourceNumber).Append("\n");
            sb.Append("             fontNumber: ").Append(fontNumber).Append("\n");
            // Because of the shared enum values, the name printed may be either alias of the
            // stored number.
            sb.Append("horizontalJustification: ").Append(horizontalJustification).Append("\n");
            sb.Append("  verticalJustification: ").Append(verticalJustification).Append("\n");
            sb.Append("           textReserved: ").Append(textReserved).Append("\n");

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

        public int GetFontNumber()
        {
            return fontNumber;
        }

        public void SetFontNumber(int fontNumber)
        {
            this.fontNumber = fontNumber;
        }

        public ResourceInfo.Justification GetHorizontalJustification()
        {
            return horizontalJustification;
        }

        /// <summary>
        /// Accepts the numeric values 0, 1 and 8 only. Any other value throws and the old value is
        /// kept.
        /// </summary>
        public void SetHorizontalJustification(ResourceInfo.Justification horizontalJustification)
        {
            // CENTER is accepted by this setter and by the vertical one, so the same value can be
            // stored in both directions.
            if (horizontalJustification == ResourceInfo.Justification.LEFT || horizontalJustification == ResourceInfo.Justification.RIGHT 
                || horizontalJustification == ResourceInfo.Justification.CENTER)
            {
                this.horizontalJustification = horizontalJustification;
            }
            else
            {
                // The message uses JUSTIFY_ names, not the enum member names LEFT, RIGHT and
                // CENTER.
                throw new ArgumentException("Horizontal justification must be one of the following: JUSTIFY_LEFT, JUSTIFY_RIGHT, JUSTIFY_CENTER");
            }
        }

        public ResourceInfo.Justification GetVerticalJustification()
        {
            return verticalJustification;
        }

        public void SetVerticalJustification(ResourceInfo.Justification verticalJustification)
        {
            // The accepted set is TOP, BOTTOM and CENTER. Any other value goes to the else branch
            // and throws before the assignment, so the previous vertical justification is kept.
            if (verticalJustification == ResourceInfo.Justification.TOP || verticalJustification == ResourceInfo.Justification.BOTTOM 
                || verticalJustification == ResourceInfo.Justification.CENTER)
            {
                this.verticalJustification = verticalJustification;
            }
            else
            {
                // A caller catching this exception can rely on the region being unchanged.
                throw new ArgumentException("Vertical justification must be one of the following: JUSTIFY_TOP, JUSTIFY_BOTTOM, JUSTIFY_CENTER");
            }
        }

        public int GetTextReserved()
        {
            return textReserved;
        }

        /// <summary>
        /// Stored without any check, like the other plain numeric setters.
        /// </summary>
        public void SetTextReserved(int textReserved)
        {
            this.textReserved = textReserved;
        }
    }
}
