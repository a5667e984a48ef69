/*
 * Parses one S-record text line into a type digit, an address and a data array, and rejects bad
 * input with SRECParseException. The constructor checks the prefix, the type digit and the length,
 * then reads the byte count and uses the type to pick the address width. It splits the address,
 * data and checksum by position and verifies the checksum before it decodes the address.
 * ConvertByte decodes a single hex pair and ConvertBytes decodes runs of pairs, folding address
 * bytes big-endian into a ulong. The setters change fields after parsing without any check.
 */
using System;
using System.Text;


namespace ZenroNor {
	public class SRECRecord {
		public const byte TypeBlockHeader = 0;
		public const byte TypeDataSeq16Bit = 1;
		public const byte TypeDataSeq24Bit = 2;
		public const byte TypeDataSeq32Bit = 3;
		public const byte TypeRecordCount = 5;
		public const byte TypeEndOfBlock32Bit = 7;
		public const byte TypeEndOfBlock24Bit = 8;
		public const byte TypeEndOfBlock16Bit = 9;

		private byte type;
		private byte[] data;
		private ulong address;

		/// <summary>
		/// The layout is 'S', a type digit, two hex digits giving the count of bytes that follow,
		/// then the address, the data and a one-byte checksum. An empty string throws
		/// IndexOutOfRangeException at the first check.
		/// </summary>
		public SRECRecord(string line) {
			if (line[0] != 'S') {
				throw new SRECParseException("Line presented is not a valid SREC record: " + line);
			}
			if (line[1] < '0' || line[1] > '9') {
				throw new SRECParseException("Record type not recognized: " + line[1] + " (" +
						((int)line[1] + ")"));
			}
			if (line.Length % 2 == 1) {
				throw new SRECParseException("Invalid line length: " + line.Length);
			}
			int byteLen = ConvertByte(line[2], line[3]) & 0xFF;
			// Example: a count of 0x13 (19) means the line must be 19 * 2 + 4 = 42 characters
			// long.
			if (line.Length != byteLen * 2 + 4) {
				throw new SRECParseException("Was expecting a string of length " + (byteLen * 2 + 4) +
						" but got a string of length " + line.Length);
			}
			type = (byte)((line[1] - '0') & 0xFF);
			int addrLen = GetAddressLength();
			// For type 1 with a count of 19, the address takes 2 bytes, so the data is 19 - 2 - 1
			// = 16 bytes starting at character 8, and the checksum is the last two characters.
			int dataLen = byteLen - addrLen - 1;
			int addressPos = 4;
			int dataPos = addressPos + addrLen * 2;
			int checksumPos = line.Length - 2;
			data = ConvertBytes(line, dataPos, dataLen);
			int checksumSrc = ConvertBytes(line, checksumPos, 1)[0] & 0xFF;
			// The checksum covers the count, address and data bytes, but not itself.
			int checksumCalc = CalculateChecksum(line) & 0xFF;
			if (checksumSrc != checksumCalc) {
				throw new SRECParseException("Incorrect checksum, was expecting " + checksumCalc +
						" and got " + checksumSrc);
			}
			// The address is decoded last, so a checksum failure throws before it is set.
			address = ConvertBytes(ConvertBytes(line, addressPos, addrLen));
		}

		public override string ToString() {
			StringBuilder b = new StringBuilder();
			b.Append("SREC Record:\n");
			b.Append("Type: ").Append(GetTypeName()).Append('\n');
			b.Append("Address: ").Append(GetAddress()).Append('\n');
			b.Append("Data (len: ").Append(GetData().Length).Append("): ");
			for (int i = 0; i < GetData().Length; i++) {
				// Bytes print as uppercase hex without zero padding, so 0x0A shows as A.
				b.Append(String.Format("{0:X}", GetData()[i] & 0xFF));
				if (i + 1 < GetData().Length) {
					b.Append(",");
				}
			}
			b.Append('\n');
			return b.ToString();
		}

		public byte GetRecordType() {
			return type;
		}

		public void SetType(byte type) {
			this.type = type;
		}

		public byte[] GetData() {
			return data;
		}

		public void SetData(byte[] data) {
			this.data = data;
		}

		public ulong GetAddress() {
			return address;
		}

		public void SetAddress(ulong address) {
			this.address = address;
		}

		/// <summary>
		/// Gives the width of the address field in bytes for each known type; any other type gives
		/// -1.
		/// </summary>
		private int GetAddressLength() {
			switch (GetRecordType()) {
				case TypeBlockHeader:
				case TypeDataSeq16Bit:
				case TypeRecordCount:
				case TypeEndOfBlock16Bit:
					return 2;
				case TypeDataSeq24Bit:
				case TypeEndOfBlock24Bit:
					return 3;
				case TypeDataSeq32Bit:
				case TypeEndOfBlock32Bit:
					return 4;
			}
			return -1;
		}

		/// <summary>
		/// Big-endian: {0x12, 0x34} gives 0x1234; up to eight bytes fit in the ulong.
		/// </summary>
		private ulong ConvertBytes(byte[] bytes) {
			ulong result = 0;
			for (int i = 0; i < bytes.Length; i++) {
				int shift = (bytes.Length - 1 - i) * 8;
				result |= ((bytes[i] & 0xFFUL) << shift);
			}
			return result;
		}

		private byte[] ConvertBytes(string source, int start, int len) {
			// A zero or negative length yields an empty array, as for a record with no data bytes.
			if (len <= 0) {
				return new byte[0];
			}
			byte[] dest = new byte[len];
			for (int i = 0; i < len; i++) {
				int p1 = start + (i * 2);
				dest[i] = ConvertByte(source[p1], source[p1 + 1]);
			}
			return dest;
		}

		/// <summary>
		/// Only digits and uppercase A-F are accepted, and lowercase letters throw. Example: '3'
		/// and 'F' give 0x3F (63).
		/// </summary>
		private byte ConvertByte(char c1, char c2) {
			if ((c1 < '0' || c1 > '9') && (c1 < 'A' || c1 > 'F')) {
				throw new SRECParseException("Character at position 1 isn't in the valid range 0-9 or " +
						"A-F: '" + c1 + "' (" + (int)c1 + ")");
			}
			if ((c2 < '0' || c2 > '9') && (c2 < 'A' || c2 > 'F')) {
				throw new SRECParseException("Character at position 1 isn't in the valid range 0-9 or " +
						"A-F: '" + c2 + "' (" + (int)c2 + ")");
			}
			byte result = 0;
			result |= (byte)((((c1 <= '9') ? (c1 - '0') : (c1 - 'A' + 10)) << 4));
			result |= (byte)((c2 <= '9') ? (c2 - '0') : (c2 - 'A' + 10));
			return result;
		}

		private string GetTypeName() {
			switch (GetRecordType()) {
				case TypeBlockHeader:
					return "TYPE_BLOCK_HEADER";
				case TypeDataSeq16Bit:
					return "TYPE_DATA_SEQ_16_BIT";
				case TypeDataSeq24Bit:
					return "TYPE_DATA_SEQ_24_BIT";
				case TypeDataSeq32Bit:
					return "TYPE_DATA_SEQ_32_BIT";
				case TypeRecordCount:
					return "TYPE_RECORD_COUNT";
				case TypeEndOfBlock32Bit:
					return "TYPE_END_OF_BLOCK_32_BIT";
				case TypeEndOfBlock24Bit:
					return "TYPE_END_OF_BLOCK_24_BIT";
				case TypeEndOfBlock16Bit:
					return "TYPE_END_OF_BLOCK_16_BIT";
			}
			return "Unknown";
		}

		/// <summary>
		/// Skips the 'S' and the type digit and leaves out the final checksum pair. Example:
		/// S1030000FC sums 0x03 + 0x00 + 0x00 = 3, and 0xFF - 3 = 0xFC, which matches. The byte sum
		/// wraps at 256.
		/// </summary>
		private byte CalculateChecksum(string line) {
			byte[] bytes = ConvertBytes(line, 2, (line.Length / 2) - 2);
			byte sum = 0;
			for (int i = 0; i < bytes.Length; i++) {
				sum += bytes[i];
			}
			sum = (byte)(0xFF - sum);
			return sum;
		}
	}


}
