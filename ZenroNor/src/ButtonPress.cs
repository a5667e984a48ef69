/*
 * Represents a button-press event; the constructor forwards x, y and region to ButtonEvent
 * untouched.
 */
namespace ZenroNor
{
    using System.Text;

/**
 * Model object for a button press event.
 */
    public sealed class ButtonPress : ButtonEvent
    {
        public ButtonPress(int x, int y, int region) : base(x, y, region)
        {
        }

        public override string ToString()
        {
            // The base text comes first, so the type line, with its two-space indent, closes the
            // string.
            var st = new StringBuilder(base.ToString());
            st.Append("  type: ").Append("ButtonPress").Append("\n");
            return st.ToString();
        }
    }
}
