/*
 * A resource holding a text string alongside the base resource number. The text is stored as
 * given, and ToString appends it in a Text block.
 */
using System;
using System.Text;

namespace ZenroNor
{
    public class ResourceText : Resource
    {
        private String text;

        public ResourceText()
        {
        }

        public ResourceText(int resourceNumber, String text)
            : base(resourceNumber)
        {
            this.text = text;
        }

        public override String ToString()
        {
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("     Text: \n");
            // A null text appends nothing, leaving the value after the label empty.
            sb.Append("             text: ").Append(text).Append("\n");

            return sb.ToString();
        }

        public String GetText()
        {
            return text;
        }

        public void SetText(String text)
        {
            this.text = text;
        }
    }
}
