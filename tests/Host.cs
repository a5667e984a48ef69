/*
 * Wraps a signature-device plug-in for tests. The constructor hooks the plug-in's status,
 * signature-change and user-action events: it queues signature data and actions in blocking
 * collections for tests to drain, and signals once the connection leaves the Connecting state so
 * that Connect can wait. Static helpers write registry settings before a plug-in is created, and
 * read the pad's feature reports through the native library at the path held in ZENRONOR_PAD.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Epic.ESignature.Interfaces;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// Drives a plug-in as the host program does, and reads back what the stand-in pad was sent.
/// </summary>
class Host : IDisposable {
	public const string RegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Obvodex Corporation\Epic";
	public readonly IESignatureDevice Plugin;
	public readonly BlockingCollection<SignatureData> Changes = new BlockingCollection<SignatureData>();
	readonly BlockingCollection<UserActionEventArgs> actions = new BlockingCollection<UserActionEventArgs>();
	readonly ManualResetEventSlim settled = new ManualResetEventSlim();

	public Host(IESignatureDevice plugin) {
		Plugin = plugin;
		plugin.StatusChangedHandler += (s, e) => {
			// Any state other than Connecting counts as settled, whether it is connected or
			// failed.
			if (e.Status.ConnectionState != ConnectionState.Connecting) settled.Set();
		};
		plugin.SignatureDataChangedHandler += (s, e) => Changes.Add(e.SignatureData);
		plugin.UserActionHandler += (s, e) => actions.Add(e);
	}

	/// <summary>
	/// Sets the plug-ins' registry settings before a plug-in is created; null removes them all.
	/// </summary>
	public static void Settings(params object[] nameValuePairs) {
		// Clearing the whole key first keeps values from an earlier test from carrying over; false
		// means a missing key raises no error.
		Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Obvodex Corporation\Epic", false);
		// Arguments are read as name, value pairs; an unpaired last element is skipped.
		for (int i = 0; i + 1 < nameValuePairs.Length; i += 2) {
			Registry.SetValue(RegistryKey, (string)nameValuePairs[i], nameValuePairs[i + 1]);
		}
	}

	public ConnectionState Connect() {
		DeviceStatus status;
		// Resetting first keeps a settle from an earlier connection from satisfying this wait.
		settled.Reset();
		Plugin.Connect(out status);
		Assert.True(settled.Wait(10000), "the plug-in never settled its connection");
		return Plugin.Status.ConnectionState;
	}

	public void Activate(int width, int height, bool next = false, bool previous = false) {
		DeviceStatus status;
		Plugin.Activate(new SignatureFieldInfo { Width = width, Height = height, NextEnabled = next, PreviousEnabled = previous }, out status);
	}

	public UserActionEventArgs NextAction() {
		UserActionEventArgs action;
		// A test that gets no action within 15 seconds fails here instead of hanging.
		Assert.True(actions.TryTake(out action, 15000), "no user action came");
		return action;
	}

	public string Reconstruct(string json, int width, int height) {
		DeviceStatus status;
		return Plugin.ReconstructImage(new ReconstructionData { AuthenticationData = json, Width = width, Height = height }, out status);
	}

	public void Dispose() {
		DeviceStatus status;
		Plugin.Deactivate(out status);
		Plugin.Disconnect(out status);
		Plugin.Destroy();
	}

	[DllImport("libobvodex_zenronor")]
	static extern int zn_open(string path);

	[DllImport("libobvodex_zenronor")]
	static extern int zn_get_feature(int handle, byte[] buffer, int length);

	[DllImport("libobvodex_zenronor")]
	static extern void zn_close(int handle);

	/// <summary>
	/// The firmware pages the attached stand-in pad has taken.
	/// </summary>
	[DllImport("libobvodex_zenronor")]
	public static extern int zn_firmware_pages();

	/// <summary>
	/// The last feature report of this id that the attached stand-in pad was sent, or null.
	/// </summary>
	public static byte[] PadReport(byte id) {
		int handle = zn_open(Environment.GetEnvironmentVariable("ZENRONOR_PAD"));
		byte[] report = new byte[1024];
		// The first byte carries the requested report id into the call.
		report[0] = id;
		int length = zn_get_feature(handle, report, report.Length);
		zn_close(handle);
		// A negative length means no such report; otherwise the whole 1024-byte buffer is
		// returned, untrimmed.
		return length < 0 ? null : report;
	}

	public static string LastText() {
		byte[] r = PadReport(0x18);
		// The text runs from byte 7 up to the first zero byte after it.
		return r == null ? null : Encoding.UTF8.GetString(r, 7, Array.IndexOf(r, (byte)0, 7) - 7);
	}
}
