using System;
using System.IO;
using Xunit;
using ZenroNor;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Attaches a stand-in pad for one test: writes a pad file and names it in ZENRONOR_PAD.
/// </summary>
static class Pad {
	public const string Colour = "vendor 0x0acd\nproduct 0x0801\nmodel Test Colour\nuuid T-1\nkernel 1.2.0\nfirmware 4.1.0\n"
		+ "display 320 240 16\ncell 8 16\nrange 0 4095 0 4095\ncardreader 0x81\nregions 32\nscreens 16\noutput 0x10400 1 1 50\nperipheral 0x4\n";

	public static string Attach(string text) {
		string path = Path.Combine(Path.GetTempPath(), "pad-" + Guid.NewGuid().ToString("N") + ".pad");
		File.WriteAllText(path, text);
		Environment.SetEnvironmentVariable("ZENRONOR_PAD", path);
		return path;
	}

	public static Device Open(string text) {
		Attach(text);
		return OpenAttached();
	}

	/// <summary>
	/// Opens the pad already attached, beside any plug-in that holds it, to read back what it was sent.
	/// </summary>
	public static Device OpenAttached() {
		Device device = DeviceManager.GetAttachedDevices()[0];
		device.Open();
		return device;
	}
}
