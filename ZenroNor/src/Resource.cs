/*
 * Base for resource types, holding only a resource number, which is 0 when the parameterless
 * constructor is used. ToString writes a header and the number, and subclasses append their own
 * lines after it.
 */
using System;
using System.Text;

namespace ZenroNor
{
    public abstract class Resource
    {
        private int resourceNumber;

        protected Resource()
        {
        }

        protected Resource(int resourceNumber)
        {
            this.resourceNumber = resourceNumber;
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("ResourceInformation: \n");
            sb.Append("      resourceNumber: ").Append(resourceNumber).Append("\n");

            return sb.ToString();
        }

        public int GetResourceNumber()
        {
            return resourceNumber;
        }

        public void SetResourceNumber(int resourceNumber)
        {
            this.resourceNumber = resourceNumber;
        }
    }
}
