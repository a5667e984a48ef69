/*
 * Models a screen as a number, timeout settings and two parallel arrays. regionIndexes lists the
 * regions on the screen, and screenNextList holds, at the same position, the next-screen value for
 * that region. SetRegions, AddRegion and RemoveRegion each replace both arrays together so their
 * lengths stay equal, and entries added through them never repeat a region. The internal
 * constructor copies the first numberRegions entries of the arrays it is given, while the public
 * one starts with empty lists and 14 reserved zeros.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZenroNor
{
    /*********************************************************************************************
     * Provides the structure for a Screen shown on the MP display. The screen consists of a screen
     * number and a list of region indexes, which defines which regions are to be drawn on the given
     * screen
     */
    public class Screen
    {
        /// <summary>
        /// AddRegion(int) stores this value as the next screen when no next screen is given.
        /// </summary>
        public const int DO_NOTHING_ON_NEXT = 0xFF;

        // stores the number of the screen, and a timeout associated with the change to screens
        // defined within the regions
        private int number;
        private bool resetTimeoutOnActivity;
        private int[] reserved = new int[14];
        private int timeout = 0;
        private int timeoutNextScreen = 0;

        // an array of region indexes that map to the desired regions and the screen that they should
        // update to on touch
        private int[] regionIndexes = new int[0];
        private int[] screenNextList = new int[0];

        /// <summary>
        /// reserved is stored by reference, while the region arrays are copied. numberRegions must
        /// not exceed either array's length, or Array.Copy throws; if it is smaller, the extra
        /// entries are ignored, and 0 gives empty lists.
        /// </summary>
        internal Screen(int number, bool resetTimeoutOnActivity, int[] reserved, int timeout, int timeoutNextScreen, int numberRegions, int[] regionIndexes, int[] screenNextList)
        {
            this.number = number;
            this.resetTimeoutOnActivity = resetTimeoutOnActivity;
            this.reserved = reserved;
            this.timeout = timeout;
            this.timeoutNextScreen = timeoutNextScreen;

            this.regionIndexes = new int[numberRegions];
            this.screenNextList = new int[numberRegions];

            Array.Copy(regionIndexes, this.regionIndexes, numberRegions);
            Array.Copy(screenNextList, this.screenNextList, numberRegions);
        }

        public Screen()
        {

        }

        /// <summary>
        /// Each value in the three arrays is followed by a space, so an empty list leaves only the
        /// label on its line.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("   Screen Information: \n");
            sb.Append("          screenNumber: ").Append(number).Append("\n");
            sb.Append("resetTimeoutOnActivity: ").Append(resetTimeoutOnActivity).Append("\n");
            sb.Append("              reserved: ");
            for (var i = 0; i < reserved.Length; i++)
            {
                sb.Append(reserved[i]).Append(" ");
            }
            sb.Append("\n");
            sb.Append("               timeout: ").Append(timeout).Append("\n");
            sb.Append("     timeoutNextScreen: ").Append(timeoutNextScreen).Append("\n");
            sb.Append("         regionIndexes: ");
            for (var i = 0; i < regionIndexes.Length; i++)
            {
                sb.Append(regionIndexes[i]).Append(" ");
            }
            sb.Append("\n");
            sb.Append("        screenNextList: ");
            for (var i = 0; i < screenNextList.Length; i++)
            {
                sb.Append(screenNextList[i]).Append(" ");
            }
            sb.Append("\n");

            return sb.ToString();
        }

        public int GetNumber()
        {
            return number;
        }

        public void SetNumber(int number)
        {
            this.number = number;
        }

        public bool GetResetTimeoutOnActivity()
        {
            return resetTimeoutOnActivity;
        }

        public void SetResetTimeoutOnActivity(bool resetTimeoutOnActivity)
        {
            this.resetTimeoutOnActivity = resetTimeoutOnActivity;
        }

        public int[] GetReserved()
        {
            return reserved;
        }

        public int GetTimeout()
        {
            return timeout;
        }

        public void SetTimeout(int timeout)
        {
            this.timeout = timeout;
        }

        public int GetTimeoutNextScreen()
        {
            return timeoutNextScreen;
        }

        public void SetTimeoutNextScreen(int timeoutNextScreen)
        {
            this.timeoutNextScreen = timeoutNextScreen;
        }

        /// <summary>
        /// Returns the live array, so writes to it change the screen. After a later AddRegion or
        /// RemoveRegion the screen holds new arrays, and an earlier reference no longer reflects
        /// the screen.
        /// </summary>
        public int[] GetRegionIndexes()
        {
            return regionIndexes;
        }

        public int[] GetScreenNextList()
        {
            return screenNextList;
        }

        /// <summary>
        /// Replaces both lists in the dictionary's enumeration order, with keys as region numbers
        /// and values as their next screens. Dictionary keys are unique, so no region repeats, and
        /// an empty dictionary clears the screen.
        /// </summary>
        public void SetRegions(Dictionary<int, int> regions)
        {
            regionIndexes = new int[regions.Count];
            screenNextList = new int[regions.Count];

            int count = 0;
            foreach (KeyValuePair<int,int> pair in regions)
            {
                regionIndexes[count] = pair.Key;
                screenNextList[count] = pair.Value;
                count++;
            }
        }

        public void AddRegion(int region)
        {
            AddRegion(region, DO_NOTHING_ON_NEXT);
        }

        /// <summary>
        /// If the region is already present, only its next screen changes and its position is kept;
        /// otherwise both arrays grow by one with the new entry at the end. With regions {3, 5} and
        /// next {255, 2}, AddRegion(5, 7) gives next {255, 7}, and then AddRegion(9) gives {3, 5,
        /// 9} and {255, 7, 255}.
        /// </summary>
        public void AddRegion(int region, int next) 
        {
            int len = regionIndexes.Length;

            // if the region already exists, update it
            for (var i = 0; i < len; i++) 
            {
                if (regionIndexes[i] == region) 
                {
                    screenNextList[i] = next;
                    return;
                }
            }

            int[] regionIdArray = new int[len + 1];
            int[] screenNextArray = new int[len + 1];

            System.Array.Copy(regionIndexes, regionIdArray, len);
            System.Array.Copy(screenNextList, screenNextArray, len);

            regionIdArray[len] = region;
            screenNextArray[len] = next;

            regionIndexes = regionIdArray;
            screenNextList = screenNextArray;
        }

        /// <summary>
        /// Finds the first position holding the region, and the loop condition stops the search
        /// once it is found. A missing region leaves the screen unchanged. Otherwise both arrays
        /// shrink by one and keep the other entries in order, so removing 5 from {3, 5, 9} gives
        /// {3, 9}.
        /// </summary>
        public void RemoveRegion(int region)
        {
            int regionIndex = -1;
            int len = regionIndexes.Length;

            // find the index of the region
            for (var i = 0; regionIndex < 0 && i < len; i++) 
            {
                if (regionIndexes[i] == region) 
                {
                    regionIndex = i;
                }
            }

            // the region was not found, so return
            if (regionIndex < 0) 
            {
                return;
            }

            // create new arrays for the region list, excluding the region being removed
            int[] regionIdArray = new int[len - 1];
            int[] screenNextArray = new int[len - 1];

            int idx = 0;
            // copy over the lists
            for (var i = 0; i < len; i++)
            {
                if (i != regionIndex)
                {
                    regionIdArray[idx] = regionIndexes[i];
                    screenNextArray[idx] = screenNextList[i];
                    idx++;
                }
            }

            // update the values to the new arrays
            regionIndexes = regionIdArray;
            screenNextList = screenNextArray;
        }
    }
}
