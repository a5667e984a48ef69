/*
 * A resource type with no content of its own: both constructors only forward to the base class.
 * ToString adds a NULL RESOURCE line after the base dump.
 */
using System;
using System.Text;

namespace ZenroNor
{
    public class ResourceInvalid : Resource
    {
        public ResourceInvalid()
        {
        }

        public ResourceInvalid(int resourceNumber)
            : base(resourceNumber)
        {
        }

        public override String ToString()
        {
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("          NULL RESOURCE\n");

            return sb.ToString();
        }
    }
}
