/*
 * Adds container settings to a Region: an ink-enable flag, an ink width and two reserved integers.
 * The full constructor passes every shared region attribute to the Region base, then stores these
 * four values. The parameterless constructor leaves them at their defaults. ToString puts the base
 * region's text first and then one labelled line for each container value. The accessors read and
 * write the fields directly, with no checks.
 */
using System;
using System.Text;

namespace ZenroNor
{
    /*************************************************
     * A ContainerRegion
     */
    public class RegionContainer : Region
    {
        // attributes
        private bool inkEnabled;                        // can force / ink be entered within the container
        private int inkWidth;                           // width of the ink
        private int containerReserved1;                 // reserved
        private int containerReserved2;                 // reserved

        public RegionContainer(byte number, bool acceptTouch, bool decode, bool visible, bool inUse, bool hasFrame,
            bool outputToHost, bool reserved1, uint reserved2, ushort x1, ushort x2, ushort y1, ushort y2,
            byte foreAlpha, byte foreRed, byte foreGreen, byte foreBlue, byte backAlpha, byte backRed, byte backGreen, byte backBlue,
            bool inkEnable, int inkWidth, int containerReserved1, int containerReserved2)
            : base(number, acceptTouch, decode, visible, inUse, hasFrame, outputToHost, reserved1, reserved2, x1, x2, y1, y2, foreAlpha, foreRed, foreGreen, foreBlue, backAlpha, backRed, backGreen, backBlue)
        {
            // The parameter is named inkEnable, not inkEnabled, so it does not hide the field and
            // needs no "this." prefix, unlike the three lines below.
            inkEnabled = inkEnable;
            this.inkWidth = inkWidth;
            this.containerReserved1 = containerReserved1;
            this.containerReserved2 = containerReserved2;
        }

        /// <summary>
        /// Keeps the defaults: ink disabled, width 0 and reserved values 0.
        /// </summary>
        public RegionContainer()
        {
        }

        public override String ToString()
        {
            // The base text comes first, so the container section always follows the shared region
            // attributes in the output.
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("     Container: \n");
            // The values are read through the getters rather than the fields, so a subclass that
            // overrides them would change what is printed here.
            sb.Append("            inkEnable: ").Append(IsInkEnabled()).Append("\n");
            sb.Append("             inkWidth: ").Append(GetInkWidth()).Append("\n");
            sb.Append("            reserved1: ").Append(GetContainerReserved1()).Append("\n");
            sb.Append("            reserved2: ").Append(GetContainerReserved2()).Append("\n");

            return sb.ToString();
        }

        public bool IsInkEnabled()
        {
            return inkEnabled;
        }

        /// <summary>
        /// There is no check, so ink can be turned on while the ink width is still 0.
        /// </summary>
        public void SetInkEnabled(bool inkEnabled)
        {
            this.inkEnabled = inkEnabled;
        }

        public int GetInkWidth()
        {
            return inkWidth;
        }

        /// <summary>
        /// Stores any width, including zero or negative values.
        /// </summary>
        public void SetInkWidth(int inkWidth)
        {
            this.inkWidth = inkWidth;
        }

        public int GetContainerReserved1()
        {
            return containerReserved1;
        }

        /// <summary>
        /// Reserved values are stored unchanged, whatever their sign or size.
        /// </summary>
        public void SetContainerReserved1(int containerReserved1)
        {
            this.containerReserved1 = containerReserved1;
        }

        public int GetContainerReserved2()
        {
            return containerReserved2;
        }

        public void SetContainerReserved2(int containerReserved2)
        {
            this.containerReserved2 = containerReserved2;
        }
    }
}
