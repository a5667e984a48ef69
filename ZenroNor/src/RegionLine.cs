/*
 * Describes a line region, adding three values to the shared region fields: the number of the
 * screen it belongs to, a line width and a reserved value. All three are stored without checks and
 * have plain accessors, and ToString appends them as a Line block.
 */
using System;
using System.Text;

namespace ZenroNor
{
    public class RegionLine : Region
    {
        /// <summary>
        /// Without the long constructor a line belongs to screen 2 with width 1.
        /// </summary>
        private int lineReserved = 0;                   // bytes reserved
        private int lineParent = 2;                     // the screen the line belongs to
        private int width = 1;                          // the width of the line

        /// <summary>
        /// The three line values follow the color bytes in the order parent, width, reserved.
        /// </summary>
        public RegionLine(byte number, bool acceptTouch, bool decode, bool visible, bool inUse, bool hasFrame,
            bool outputToHost, bool reserved1, uint reserved2, ushort x1, ushort x2, ushort y1, ushort y2, 
            byte foreAlpha, byte foreRed, byte foreGreen, byte foreBlue, byte backAlpha, byte backRed, byte backGreen, byte backBlue,
            int lineParent, int width, int lineReserved)
            : base(number, acceptTouch, decode, visible, inUse, hasFrame, outputToHost, reserved1, reserved2, x1, x2, y1, y2, foreAlpha, foreRed, foreGreen, foreBlue, backAlpha, backRed, backGreen, backBlue)
        {
            this.lineParent = lineParent;
            this.width = width;
            this.lineReserved = lineReserved;
        }

        public RegionLine()
        {
        }

        public override String ToString()
        {
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("          Line: \n");
            sb.Append("               parent: ").Append(GetParent()).Append("\n");
            sb.Append("                width: ").Append(GetWidth()).Append("\n");
            sb.Append("             reserved: ").Append(GetLineReserved()).Append("\n");

            return sb.ToString();
        }

        /// <summary>
        /// This is declared separately from RegionButton.GetParent; Region itself has no parent
        /// accessor, so a cast is needed to reach it.
        /// </summary>
        public int GetParent()
        {
            return lineParent;
        }

        public void SetParent(int lineParent)
        {
            this.lineParent = lineParent;
        }

        public int GetWidth()
        {
            return width;
        }

        /// <summary>
        /// Any int is accepted, including zero or negative widths.
        /// </summary>
        public void SetWidth(int width)
        {
            this.width = width;
        }

        public int GetLineReserved()
        {
            return lineReserved;
        }

        public void SetLineReserved(int lineReserved)
        {
            this.lineReserved = lineReserved;
        }
    }
}
