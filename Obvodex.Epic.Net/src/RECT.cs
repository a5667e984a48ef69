using System.Linq;

namespace Obvodex.Epic.Net
{
    // Define the RECT structure that will be
    // passed back from a Windows function.
    internal struct RECT
    {
        /// <summary>
        /// The fields run left, top, right, bottom, in the same order as the Win32 RECT layout that
        /// is filled from native calls.
        /// </summary>
        int left;
        int top;
        int right;
        int bottom;

        public int Left { get => left; set => left = value; }
        public int Top { get => top; set => top = value; }
        public int Right { get => right; set => right = value; }
        public int Bottom { get => bottom; set => bottom = value; }
    };
}
