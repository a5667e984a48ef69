/*
 * Carries a count of available resources, an amount of available space and an array of reserved
 * ints, all set once in the constructor and exposed by getters.
 */
using System;
using System.Text;

namespace ZenroNor 
{
    public class ResourceAvailability
    {
        private readonly byte numberAvailable;
        private readonly int spaceAvailable;
        /// <summary>
        /// readonly fixes which array is held, not its contents; GetReserved returns this same
        /// array, so changes made through it show up here.
        /// </summary>
        private readonly int[] reserved;

        public ResourceAvailability(byte numberAvailable, int spaceAvailable, int[] reserved)
        {
            this.numberAvailable = numberAvailable;
            this.spaceAvailable = spaceAvailable;
            this.reserved = reserved;
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append("ResourceAvailability: \n");
            sb.Append("      numberAvailable: ").Append(numberAvailable).Append("\n");
            sb.Append("       spaceAvailable: ").Append(spaceAvailable).Append("\n");
            sb.Append("             reserved: \n");

            // Each value is followed by ', ', the last one included, so {1, 2} prints as '1, 2, '.
            // A null array throws here.
            for (int i = 0; i < reserved.Length; i++)
            {
                sb.Append(reserved[i]).Append(", ");
            }

            sb.Append('\n');

            return sb.ToString();
        }

        public byte GetNumberAvailable()
        {
            return numberAvailable;
        }

        public int GetSpaceAvailable()
        {
            return spaceAvailable;
        }

        public int[] GetReserved()
        {
            return reserved;
        }
    }
}
