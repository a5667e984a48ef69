/*
 * Holds the attributes shared by every kind of screen region: a region number, seven state flags
 * plus a reserved word, a rectangle given by two corner coordinates, and foreground and background
 * colors. Subclasses either pass all of these through the protected constructor, which packs the
 * separate color bytes into ARGB colors, or use the parameterless constructor and keep the field
 * defaults. After construction every value except inUse can be changed through its own setter.
 * ToString writes one labelled line per field so that subclasses can append their own section
 * below it.
 */
using System;
using System.Drawing;
using System.Text;

namespace ZenroNor
{
    /*********************************************************************************************
     * Base class for all region types. A region is simply a defined area on the screen. The base
     * class provides methods to handle attributes that are common to all derivative region types
     */
    public abstract class Region
    {
        /// <summary>
        /// The initializers below are the values a region keeps when built through the
        /// parameterless constructor: number 0, with touch, decode, visible and in-use on, and
        /// frame, host output and the reserved flag off.
        /// </summary>
        private byte number = 0;                            // stores the region number
        private bool acceptTouch = true;                    // and whether it accepts touch
        private bool decode = true;                         // does it have a resource association / decode active
        private bool visible = true;                        // is it visible or hidden
        /// <summary>
        /// inUse has a getter but no setter, so its value is fixed once a constructor has run.
        /// </summary>
        private bool inUse = true;                          // whether the region is in use or not
        private bool hasFrame;                              // whether the region has a frame
        private bool outputToHost;                          // whether the region should output to the host
        private bool reserved1;                             // reserved flag
        private uint reserved2;                             // reserved 4-bytes

        // the bounds of the region
        private ushort x1;
        /// <summary>
        /// ushort keeps each coordinate in 0 to 65535; nothing in this class checks that x1 is at
        /// most x2 or that y1 is at most y2.
        /// </summary>
        private ushort x2;
        private ushort y1;
        private ushort y2;

        // colors, stored as ARGB
        private Color colorForeground   = Color.Black;
        private Color colorBackground   = Color.White;

        /// <summary>
        /// Coordinates arrive as x1, x2, y1, y2, not corner by corner, so callers pass both x
        /// values before the y values; each color comes as separate alpha, red, green and blue
        /// bytes.
        /// </summary>
        protected Region(byte number, bool acceptTouch, bool decode, bool visible, bool inUse, bool hasFrame,
            bool outputToHost, bool reserved1, uint reserved2, ushort x1, ushort x2, ushort y1, ushort y2, 
            byte foreAlpha, byte foreRed, byte foreGreen, byte foreBlue, byte backAlpha, byte backRed, byte backGreen, byte backBlue)
        {
            this.number = number;
            this.acceptTouch = acceptTouch;
            this.decode = decode;
            this.visible = visible;
            this.inUse = inUse;
            this.hasFrame = hasFrame;
            this.outputToHost = outputToHost;
            this.reserved1 = reserved1;
            this.reserved2 = reserved2;

            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;

            // Each byte is promoted to int before shifting, and << binds tighter than |, so the
            // bytes land in bits 31-24, 23-16, 15-8 and 7-0. For alpha 255, red 0x10, green 0x20
            // and blue 0x30 the result is 0xFF102030, which is negative as an int; Color.FromArgb
            // reads the same bits, so the color is still opaque with those three channels.
            int foreArgb = foreAlpha << 24 | foreRed << 16 | foreGreen << 8 | foreBlue;
            int backArgb = backAlpha << 24 | backRed << 16 | backGreen << 8 | backBlue;

            this.colorForeground = Color.FromArgb(foreArgb);
            this.colorBackground = Color.FromArgb(backArgb);
        }

        /// <summary>
        /// Leaves every field at its initializer, so the region is number 0 at (0,0)-(0,0), black
        /// on white.
        /// </summary>
        protected Region()
        {
        }

        /// <summary>
        /// Builds a multi-line dump with one 'label: value' line per field, each ending in '\n'.
        /// Booleans print as True or False, and each color prints as its four channels in A, R, G,
        /// B order. Subclass overrides call this first and append their own block.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("RegionInformation: \n");
            sb.Append("            number: ").Append(number).Append("\n");
            sb.Append("       acceptTouch: ").Append(acceptTouch).Append("\n");
            sb.Append("            decode: ").Append(decode).Append("\n");
            sb.Append("           visible: ").Append(visible).Append("\n");
            sb.Append("             inUse: ").Append(inUse).Append("\n");
            sb.Append("          hasFrame: ").Append(hasFrame).Append("\n");
            sb.Append("      outputToHost: ").Append(outputToHost).Append("\n");
            sb.Append("         reserved1: ").Append(reserved1).Append("\n");
            sb.Append("         reserved2: ").Append(reserved2).Append("\n");
            sb.Append("                x1: ").Append(x1).Append("\n");
            sb.Append("                y1: ").Append(y1).Append("\n");
            sb.Append("                x2: ").Append(x2).Append("\n");
            sb.Append("                y2: ").Append(y2).Append("\n");

            sb.Append("   colorForeground: ARGB(").Append(colorForeground.A).Append(", ").Append(colorForeground.R).Append(", ").Append(colorForeground.G).Append(", ").Append(colorForeground.B).Append(")\n");
            sb.Append("   colorBackground: ARGB(").Append(colorBackground.A).Append(", ").Append(colorBackground.R).Append(", ").Append(colorBackground.G).Append(", ").Append(colorBackground.B).Append(")\n");

            return sb.ToString();
        }

        public byte GetNumber()
        {
            return number;
        }

        public void SetNumber(byte number)
        {
            this.number = number;
        }

        public bool AcceptsTouch()
        {
            return acceptTouch;
        }

        public void SetAcceptTouch(bool acceptTouch)
        {
            this.acceptTouch = acceptTouch;
        }

        public bool IsDecode()
        {
            return decode;
        }

        public void SetDecode(bool decode)
        {
            this.decode = decode;
        }

        public bool IsVisible()
        {
            return visible;
        }

        public void SetVisible(bool visible)
        {
            this.visible = visible;
        }

        public bool IsInUse()
        {
            return inUse;
        }

        public bool HasFrame()
        {
            return hasFrame;
        }

        public void SetHasFrame(bool hasFrame)
        {
            this.hasFrame = hasFrame;
        }

        public bool GetOutputToHost()
        {
            return outputToHost;
        }

        public void SetOutputToHost(bool outputToHost)
        {
            this.outputToHost = outputToHost;
        }

        public bool IsReserved1()
        {
            return reserved1;
        }

        public void SetReserved1(bool reserved1)
        {
            this.reserved1 = reserved1;
        }

        public uint GetReserved2()
        {
            return reserved2;
        }

        public void SetReserved2(uint reserved2)
        {
            this.reserved2 = reserved2;
        }

        public ushort GetX1()
        {
            return x1;
        }

        public void SetX1(ushort x1)
        {
            this.x1 = x1;
        }

        public ushort GetX2()
        {
            return x2;
        }

        public void SetX2(ushort x2)
        {
            this.x2 = x2;
        }

        public ushort GetY1()
        {
            return y1;
        }

        public void SetY1(ushort y1)
        {
            this.y1 = y1;
        }

        public ushort GetY2()
        {
            return y2;
        }

        public void SetY2(ushort y2)
        {
            this.y2 = y2;
        }

        public Color GetColorForeground()
        {
            return colorForeground;
        }

        public void SetColorForeground(Color colorForeground)
        {
            this.colorForeground = colorForeground;
        }

        public Color GetColorBackground()
        {
            return colorBackground;
        }

        public void SetColorBackground(Color colorBackground)
        {
            this.colorBackground = colorBackground;
        }
    }
}
