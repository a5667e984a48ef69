/*
 * Holds kernel and firmware version parts plus an ASIC signature, and treats the firmware parts as
 * BCD, so 0x12 means 12. Comparisons decode the stored parts with FromBCD and compare major, then
 * minor, then release against plain decimal arguments. The Version overloads decode the other
 * object's parts the same way and pass them on, so both sides are compared as decimals. The
 * version strings print each part in hex, which shows BCD bytes as their decimal digits, while
 * ToString also prints the raw ints in decimal.
 */
using System;
using System.Text;


namespace ZenroNor {

	public class Version {
		private readonly int kernelVersionMajor;
		private readonly int kernelVersionMinor;
		private readonly int kernelVersionRelease;
		private readonly int firmwareVersionMajor;
		private readonly int firmwareVersionMinor;
		private readonly int firmwareVersionRelease;
		private readonly int asicSignature;

		public Version(int kernelVersionMajor, int kernelVersionMinor, int kernelVersionRelease,
				int firmwareVersionMajor, int firmwareVersionMinor, int firmwareVersionRelease, int asicSignature) {
			this.kernelVersionMajor = kernelVersionMajor;
			this.kernelVersionMinor = kernelVersionMinor;
			this.kernelVersionRelease = kernelVersionRelease;
			this.firmwareVersionMajor = firmwareVersionMajor;
			this.firmwareVersionMinor = firmwareVersionMinor;
			this.firmwareVersionRelease = firmwareVersionRelease;
			this.asicSignature = asicSignature;
		}

		/// <summary>
		/// True when this firmware is older than the given decimal version. Example: stored 0x01,
		/// 0x12, 0x05 decodes to 1.12.5, so asking about 1.13.0 gives true because the majors match
		/// and 13 &gt; 12, while 1.12.5 itself gives false.
		/// </summary>
		public bool FirmwareBefore(int major, int minor, int release) {
			int major2, minor2, release2;
			// The cast keeps only the low 8 bits, so only two BCD digits per part count.
			major2 = FromBCD((byte)firmwareVersionMajor);
			minor2 = FromBCD((byte)firmwareVersionMinor);
			release2 = FromBCD((byte)firmwareVersionRelease);
			if (major > major2) {
				return true;
			}
			if (major == major2) {
				if (minor > minor2) {
					return true;
				}
				if (minor == minor2 && release > release2) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Decodes the other version before delegating, since the int overload expects decimals.
		/// </summary>
		public bool FirmwareBefore(Version version) {
			return FirmwareBefore(FromBCD((byte)version.GetFirmwareVersionMajor()), FromBCD((byte)version.GetFirmwareVersionMinor()), FromBCD((byte)version.GetFirmwareVersionRelease()));
		}

		/// <summary>
		/// Mirror of FirmwareBefore: true when this firmware is newer than the given decimal
		/// version. Equal versions give false from both methods.
		/// </summary>
		public bool FirmwareAfter(int major, int minor, int release) {
			int major2, minor2, release2;
			major2 = FromBCD((byte)firmwareVersionMajor);
			minor2 = FromBCD((byte)firmwareVersionMinor);
			release2 = FromBCD((byte)firmwareVersionRelease);
			if (major < major2) {
				return true;
			}
			if (major == major2) {
				if (minor < minor2) {
					return true;
				}
				if (minor == minor2 && release < release2) {
					return true;
				}
			}
			return false;
		}

		public bool FirmwareAfter(Version version) {
			return FirmwareAfter(FromBCD((byte)version.GetFirmwareVersionMajor()), FromBCD((byte)version.GetFirmwareVersionMinor()), FromBCD((byte)version.GetFirmwareVersionRelease()));
		}

		public bool FirmwareEquals(Version version) {
			return FirmwareEquals(FromBCD((byte)version.GetFirmwareVersionMajor()), FromBCD((byte)version.GetFirmwareVersionMinor()), FromBCD((byte)version.GetFirmwareVersionRelease()));
		}

		/// <summary>
		/// True only when all three decoded parts match exactly.
		/// </summary>
		public bool FirmwareEquals(int major, int minor, int release) {
			int major2, minor2, release2;

			major2 = FromBCD((byte)firmwareVersionMajor);
			minor2 = FromBCD((byte)firmwareVersionMinor);
			release2 = FromBCD((byte)firmwareVersionRelease);

			return major == major2 && minor == minor2 && release == release2;
		}

		/// <summary>
		/// Prints the raw values in decimal next to the hex strings, so a part of 0x12 shows as 12
		/// in the string and as 18 on its own line.
		/// </summary>
		public override string ToString() {
			StringBuilder b = new StringBuilder();
			b.Append("VersionInformation: \n");
			b.Append("         Kernel Version: ").Append(GetKernelVersionString()).Append('\n');
			b.Append("     kernelVersionMajor: ").Append(kernelVersionMajor).Append('\n');
			b.Append("     kernelVersionMinor: ").Append(kernelVersionMinor).Append('\n');
			b.Append("   kernelVersionRelease: ").Append(kernelVersionRelease).Append('\n');
			b.Append("       Firmware Version: ").Append(GetFirmwareVersionString()).Append('\n');
			b.Append("   firmwareVersionMajor: ").Append(firmwareVersionMajor).Append('\n');
			b.Append("   firmwareVersionMinor: ").Append(firmwareVersionMinor).Append('\n');
			b.Append(" firmwareVersionRelease: ").Append(firmwareVersionRelease).Append('\n');
			b.Append("          asicSignature: ").Append(asicSignature).Append('\n');
			return b.ToString();
		}

		/// <summary>
		/// Hex formatting without padding: parts 0x01, 0x12, 0x05 give 1.12.5, the same digits the
		/// BCD decode yields.
		/// </summary>
		public string GetFirmwareVersionString() {
			StringBuilder str = new StringBuilder();
			str.Append(String.Format("{0:X}", firmwareVersionMajor));
			str.Append('.');
			str.Append(String.Format("{0:X}", firmwareVersionMinor));
			str.Append('.');
			str.Append(String.Format("{0:X}", firmwareVersionRelease));
			return str.ToString();
		}

		public string GetKernelVersionString() {
			StringBuilder str = new StringBuilder();
			str.Append(String.Format("{0:X}", kernelVersionMajor));
			str.Append('.');
			str.Append(String.Format("{0:X}", kernelVersionMinor));
			str.Append('.');
			str.Append(String.Format("{0:X}", kernelVersionRelease));
			return str.ToString();
		}

		public int GetKernelVersionMajor() {
			return kernelVersionMajor;
		}

		public int GetKernelVersionMinor() {
			return kernelVersionMinor;
		}

		public int GetKernelVersionRelease() {
			return kernelVersionRelease;
		}

		public int GetFirmwareVersionMajor() {
			return firmwareVersionMajor;
		}

		public int GetFirmwareVersionMinor() {
			return firmwareVersionMinor;
		}

		public int GetFirmwareVersionRelease() {
			return firmwareVersionRelease;
		}

		public int GetAsicSignature() {
			return asicSignature;
		}

		/// <summary>
		/// Turns a packed byte into decimal. Example: 0x25 gives 2 * 10 + 5 = 25. Digits above 9
		/// give values that are not decimals.
		/// </summary>
		private static int FromBCD(byte bcd) {
			return (((bcd >> 4) & 0x0F) * 10) + (bcd & 0x0F);
		}

		/// <summary>
		/// Inverse of FromBCD for 0 to 99: 25 becomes (2 &lt;&lt; 4) + 5 = 0x25 = 37.
		/// </summary>
		private static int ToBCD(byte dec) {
			return ((dec / 10) << 4) + (dec % 10);
		}
	}

}
