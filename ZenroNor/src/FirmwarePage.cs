namespace ZenroNor {

	/// <summary>
	/// One 128-byte page of firmware at its address, with the checksum the pad checks: the sum of
	/// the four address bytes and the data bytes, one's complement.
	/// </summary>
	public class FirmwarePage {
		private readonly uint address;
		private readonly byte[] data;
		private byte checksum;

		public FirmwarePage(uint address, byte[] data) {
			this.address = address;
			this.data = data;
			RecalculateChecksum();
		}

		public uint GetAddress() {
			return address;
		}

		/// <summary>
		/// The page's own array, so writes into it change the page; call RecalculateChecksum after.
		/// </summary>
		public byte[] GetData() {
			return data;
		}

		public byte GetChecksum() {
			return checksum;
		}

		public void RecalculateChecksum() {
			byte sum = (byte)(address + (address >> 8) + (address >> 16) + (address >> 24));
			foreach (byte b in data) {
				sum += b;
			}
			checksum = (byte)(0xFF - sum);
		}
	}
}
