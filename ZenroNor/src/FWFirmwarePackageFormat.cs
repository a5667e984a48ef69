namespace ZenroNor {

	/// <summary>
	/// The JSON body of a FW firmware package: the pads it fits and its pages, each page the bytes
	/// of one firmware report.
	/// </summary>
	public class FWFirmwarePackageFormat {
		public FWFirmwareDevice[] Devices { get; set; }

		public byte[][] Firmware { get; set; }
	}
}
