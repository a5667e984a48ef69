/*
 * A region type that adds no fields of its own: both constructors only forward to the base class.
 * ToString marks the dump with a NULL REGION line so this kind can be told apart from the others.
 */
using System;
using System.Text;

namespace ZenroNor
{
    public class RegionNull : Region
    {

        public RegionNull(byte number, bool acceptTouch, bool decode, bool visible, bool inUse, bool hasFrame,
            bool outputToHost, bool reserved1, uint reserved2, ushort x1, ushort x2, ushort y1, ushort y2, 
            byte foreAlpha, byte foreRed, byte foreGreen, byte foreBlue, byte backAlpha, byte backRed, byte backGreen, byte backBlue)
            : base(number, acceptTouch, decode, visible, inUse, hasFrame, outputToHost, reserved1, reserved2, x1, x2, y1, y2, foreAlpha, foreRed, foreGreen, foreBlue, backAlpha, backRed, backGreen, backBlue)
        {
        }

        public RegionNull()
        {
        }

        /// <summary>
        /// The marker line is the only thing added to the base dump.
        /// </summary>
        public override String ToString()
        {
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("          NULL REGION\n");

            return sb.ToString();
        }
    }
}
