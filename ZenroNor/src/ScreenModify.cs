/*
 * Holds the fields of a screen change: flags to add or remove a region or to set a timeout, the
 * screen and region indexes, the next screens, a timeout value and a reserved array. It only
 * stores values; nothing here checks or applies them.
 */
namespace ZenroNor {
	public class ScreenModify {
		private bool addRegion;
		private bool removeRegion;
		private bool setTimeout;
		private int screenIndex;
		private int regionIndex;
		private int regionScreenNext;
		private int timeoutValue;
		private int timeoutScreenNext;
		/// <summary>
		/// Six zeroed ints by default; the full constructor replaces this with the caller's array,
		/// whatever its length.
		/// </summary>
		private int[] reserved = new int[6];

		public ScreenModify(int[] reserved, bool addRegion, bool removeRegion, bool setTimeout, int screenIndex,
				int regionIndex, int regionScreenNext, int timeoutValue, int timeoutScreenNext) {
			this.reserved = reserved;
			this.addRegion = addRegion;
			this.removeRegion = removeRegion;
			this.setTimeout = setTimeout;
			this.screenIndex = screenIndex;
			this.regionIndex = regionIndex;
			this.regionScreenNext = regionScreenNext;
			this.timeoutValue = timeoutValue;
			this.timeoutScreenNext = timeoutScreenNext;
		}

		public ScreenModify() {

		}

		/// <summary>
		/// Returns the stored array itself, so changes made through it show in this object; there
		/// is no setter.
		/// </summary>
		public int[] GetReserved() {
			return reserved;
		}

		public bool IsAddRegion() {
			return addRegion;
		}

		public void SetAddRegion(bool addRegion) {
			this.addRegion = addRegion;
		}

		public bool IsRemoveRegion() {
			return removeRegion;
		}

		public void SetRemoveRegion(bool removeRegion) {
			this.removeRegion = removeRegion;
		}

		public bool IsSetTimeout() {
			return setTimeout;
		}

		public void SetSetTimeout(bool setTimeout) {
			this.setTimeout = setTimeout;
		}

		public int GetScreenIndex() {
			return screenIndex;
		}

		public void SetScreenIndex(int screenIndex) {
			this.screenIndex = screenIndex;
		}

		public int GetRegionIndex() {
			return regionIndex;
		}

		public void SetRegionIndex(int regionIndex) {
			this.regionIndex = regionIndex;
		}

		public int GetRegionScreenNext() {
			return regionScreenNext;
		}

		public void SetRegionScreenNext(int regionScreenNext) {
			this.regionScreenNext = regionScreenNext;
		}

		public int GetTimeoutValue() {
			return timeoutValue;
		}

		/// <summary>
		/// Sets the timeout value, not the flag; SetSetTimeout sets the flag.
		/// </summary>
		public void SetTimeout(int timeoutValue) {
			this.timeoutValue = timeoutValue;
		}

		public int GetTimeoutScreenNext() {
			return timeoutScreenNext;
		}

		public void SetTimeoutScreenNext(int timeoutScreenNext) {
			this.timeoutScreenNext = timeoutScreenNext;
		}


	}


}
