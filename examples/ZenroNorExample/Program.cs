/*
 * Program is both the entry point and the input listener. Every callback goes through Print, which
 * stamps lastInput, and Main keeps calling Read until two seconds pass with no callback.
 * DeviceManager is started first and destroyed in finally, even when no pad is attached.
 */
using System;
using System.Collections.Generic;
using ZenroNor;

/// <summary>
/// The ZenroNor example: lists the attached pads, opens the first, prints what it holds, then
/// prints what it sends until it has been quiet for two seconds.
/// </summary>
class Program : IInputListener {
	private DateTime lastInput = DateTime.Now;

	static int Main() {
		DeviceManager.Initialize();
		try {
			List<Device> devices = DeviceManager.GetAttachedDevices();
			if (devices.Count == 0) {
				Console.WriteLine("No pad attached.");
				return 1;
			}
			foreach (Device d in devices) {
				Console.WriteLine("Pad: " + d.GetModel() + ", vendor 0x" + d.GetVendorId().ToString("X4") + ", product 0x"
					+ d.GetProductId().ToString("X4") + ", uuid " + d.GetUuid());
			}
			Device device = devices[0];
			device.Open();
			Console.Write(device.GetVersionInfo());
			Console.Write(device.GetCapabilities());
			Console.Write(device.GetDisplayInfo());
			Console.Write(device.GetCoordinateRange());
			Program listener = new Program();
			device.RegisterInputListener(listener);
			// The two seconds count from the last printed input, or from the listener's creation
			// when nothing arrives; how often the check runs depends on how long Read blocks.
			while ((DateTime.Now - listener.lastInput).TotalSeconds < 2) {
				device.Read();
			}
			device.Close();
			return 0;
		} finally {
			DeviceManager.Destroy();
		}
	}

	private void Print(object o) {
		Console.Write(o);
		lastInput = DateTime.Now;
	}

	public void ReceiveCoordinateEvent(Coordinate c) {
		Print(c);
	}

	public void ReceiveDebugCoordinateEvent(DebugCoordinate c) {
		Print(c);
	}

	public void ReceiveMagneticStripEvent(MagneticCardSwipe c) {
		Print(c);
		// The swipe is tried as a financial card first and, if that gives null, as an
		// identification card; a null result prints nothing but still resets the quiet timer.
		Print((object)c.ParseAsFinancialCard() ?? c.ParseAsIdentificationCard());
	}

	public void ReceiveADCScanValues(ADCScanValues c) {
		Print(c);
	}

	public void ReceiveADCChannelValues(ADCChannelValues c) {
		Print(c);
	}

	public void ReceiveButtonEvent(ButtonEvent c) {
		Print(c);
	}
}
