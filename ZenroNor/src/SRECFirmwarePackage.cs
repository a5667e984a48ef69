/*
 * Loads S-record text and lays the bytes of each type 1, 2 or 3 data record into 128-byte pages by
 * address. ReadStream parses each trimmed, non-blank line and then runs Convert, so no pages exist
 * until it has been called. New pages start as all 0xFF, so any byte that no record covers keeps
 * that value. Pages stay in the order they were first written, not sorted by address, and NextPage
 * walks them with a cursor, returning null at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace ZenroNor {

	public class SRECFirmwarePackage : IFirmwarePackage {
		private List<SRECRecord> records = new List<SRECRecord>();
		private List<FirmwarePage> pages = new List<FirmwarePage>();
		private int pos;

		public void ReadStream(Stream stream) {
			using(StreamReader r = new StreamReader(stream)) {
				String line;
				while ((line = r.ReadLine()) != null) {
					line = line.Trim();
					if (line.Length > 0) {
						SRECRecord record = new SRECRecord(line);
						records.Add(record);
					}
				}
			}
			Convert();
		}

		public FirmwarePage NextPage() {
			if (pos < pages.Count) {
				FirmwarePage p = pages[pos++];
				p.RecalculateChecksum();
				return p;
			}
			return null;
		}

		public void Convert() {
			foreach (SRECRecord r in records) {
				byte type = r.GetRecordType();
				if (type == SRECRecord.TypeDataSeq16Bit || type == SRECRecord.TypeDataSeq24Bit || type == SRECRecord.TypeDataSeq32Bit) {
					InjectPageData(r.GetAddress(), r.GetData());
				}
			}
		}

		public int GetPageCount() {
			return pages.Count;
		}

		public List<IFirmwareRestriction> GetRestrictions() {
			return new List<IFirmwareRestriction>();
		}

		private void InjectPageData(ulong startAddr, byte[] data) {
			// Example: 4 bytes at address 126 put two bytes at offsets 126-127 of page 0 and two
			// at offsets 0-1 of page 1, and later records overwrite earlier ones.
			for (ulong i = startAddr; i < startAddr + (ulong)data.Length; i++) {
				long pageIndex = (int)(i / 128UL);
				FirmwarePage page = GetPage(pageIndex);
				int pageOffset = (int)(i - (ulong)(pageIndex * 128));
				int dataOffset = (int)(i - startAddr);
				page.GetData()[pageOffset] = data[dataOffset];
			}
		}

		private FirmwarePage GetPage(long pageNum) {
			foreach (FirmwarePage p in pages) {
				if (p.GetAddress() / 128 == pageNum) {
					return p;
				}
			}
			byte[] pageData = new byte[128];
			for (int i = 0; i < pageData.Length; i++) {
				pageData[i] = 0xFF;
			}
			FirmwarePage newPage = new FirmwarePage((uint)(pageNum * 128), pageData);
			pages.Add(newPage);
			return newPage;
		}
	}

}
