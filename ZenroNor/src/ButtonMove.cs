/*
 * Represents a button-move event, differing from ButtonEvent only in the type line its text form
 * adds.
 */
namespace ZenroNor
{
    using System.Text;

/**
 * Model object for a button move event.
 */
    public sealed class ButtonMove : ButtonEvent
    {
        public ButtonMove(int x, int y, int region) : base(x, y, region)
        {
        }

        public override string ToString()
        {
            // Seeding the builder with the base text keeps that text first.
            var st = new StringBuilder(base.ToString());
            st.Append("  type: ").Append("ButtonMove").Append("\n");
            return st.ToString();
        }
    }
}
