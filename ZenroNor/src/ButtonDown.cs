/*
 * Represents a button-down event; x, y and region pass unchanged to ButtonEvent.
 */
namespace ZenroNor
{
    using System.Text;

/**
 * Model object for a button down event.
 */
    public sealed class ButtonDown : ButtonEvent
    {
        public ButtonDown(int x, int y, int region) : base(x, y, region)
        {
        }

        public override string ToString()
        {
            var st = new StringBuilder(base.ToString());
            // The kind label follows the base text and ends the string with a newline.
            st.Append("  type: ").Append("ButtonDown").Append("\n");
            return st.ToString();
        }
    }
}
