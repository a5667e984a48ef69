/*
 * Loads firmware from a stream, then yields its pages one at a time.
 */
using System.Collections.Generic;
using System.IO;

namespace ZenroNor {
	public interface IFirmwarePackage {
		void ReadStream(Stream stream);

		FirmwarePage NextPage();

		int GetPageCount();

		List<IFirmwareRestriction> GetRestrictions();
	}
}
