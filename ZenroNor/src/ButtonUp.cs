/*
 * Represents a button-release event whose text form extends the base text with a type line.
 */
namespace ZenroNor
{
    using System.Text;

/**
 * Model object for a button release event.
 */
    public sealed class ButtonUp : ButtonEvent
    {
        public ButtonUp(int x, int y, int region) : base(x, y, region)
        {
        }

        public override string ToString()
        {
            // Starting from base.ToString() places the type line after the base output.
            var st = new StringBuilder(base.ToString());
            st.Append("  type: ").Append("ButtonUp").Append("\n");
            return st.ToString();
        }
    }
}
