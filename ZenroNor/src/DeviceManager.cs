/*
 * Keeps one background thread that polls the native pad list and compares each poll with the one
 * before, then makes attach and detach calls on a copy of the listener list. Initialize takes the
 * first snapshot under watchLock before the thread starts, so pads already there raise nothing.
 * Destroy clears the flag, pulses the lock to wake a waiting poll, and joins the thread outside
 * the lock. Listeners have their own lock, so adding or removing one never waits for callbacks to
 * finish.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace ZenroNor {

	/// <summary>
	/// Finds the attached pads. Between Initialize and Destroy it watches them and tells each
	/// registered IDeviceNotificationListener of every pad that appears or goes.
	/// </summary>
	public static class DeviceManager {
		private static readonly List<IDeviceNotificationListener> notificationListeners = new List<IDeviceNotificationListener>();
		private static readonly object watchLock = new object();
		private static Thread watcher;
		private static bool watching;

		public static void Initialize() {
			lock (watchLock) {
				// A second Initialize while the thread runs does nothing; Destroy sets watcher
				// back to null, so a later Initialize starts a fresh thread with a fresh snapshot.
				if (watcher != null) {
					return;
				}
				watching = true;
				Dictionary<string, Device> known = ByPath(GetAttachedDevices());
				watcher = new Thread(() => Watch(known));
				watcher.IsBackground = true;
				watcher.Start();
			}
		}

		public static void Destroy() {
			Thread t;
			lock (watchLock) {
				t = watcher;
				watcher = null;
				watching = false;
				// Wakes the watcher from its 250 ms wait at once, so Join does not have to sit out
				// the rest of the interval.
				Monitor.PulseAll(watchLock);
			}
			// Joined outside watchLock because the watcher must take that lock again to see
			// watching turned off; joining while holding it would wait forever.
			if (t != null) {
				t.Join();
			}
		}

		/// <summary>
		/// One unopened Device for each attached pad.
		/// </summary>
		public static List<Device> GetAttachedDevices() {
			List<Device> devices = new List<Device>();
			int count = Device.zn_count();
			for (int i = 0; i < count; i++) {
				int vendorId, productId;
				StringBuilder model = new StringBuilder(256), serial = new StringBuilder(256), path = new StringBuilder(1024);
				// Each string buffer is passed with its capacity; a pad whose info call returns
				// anything but 0 is left out of the list.
				if (Device.zn_info(i, out vendorId, out productId, model, model.Capacity, serial, serial.Capacity, path, path.Capacity) == 0) {
					devices.Add(new Device(path.ToString(), vendorId, productId, model.ToString(), serial.ToString()));
				}
			}
			return devices;
		}

		public static void AddDeviceNotificationListener(IDeviceNotificationListener listener) {
			lock (notificationListeners) {
				notificationListeners.Add(listener);
			}
		}

		public static void RemoveDeviceNotificationListener(IDeviceNotificationListener listener) {
			lock (notificationListeners) {
				notificationListeners.Remove(listener);
			}
		}

		/// <summary>
		/// Looks at the attached pads four times a second; the pads there at Initialize are known.
		/// </summary>
		private static void Watch(Dictionary<string, Device> known) {
			while (true) {
				lock (watchLock) {
					// Waits only while still watching, then checks again, so a Destroy before or
					// during the wait ends the loop without another poll.
					if (watching) {
						Monitor.Wait(watchLock, 250);
					}
					if (!watching) {
						return;
					}
				}
				Dictionary<string, Device> now = ByPath(GetAttachedDevices());
				List<IDeviceNotificationListener> listeners;
				lock (notificationListeners) {
					// Callbacks run on a copy, outside the listener lock, so a listener may add or
					// remove listeners from inside its own callback.
					listeners = new List<IDeviceNotificationListener>(notificationListeners);
				}
				foreach (KeyValuePair<string, Device> pad in now) {
					if (!known.ContainsKey(pad.Key)) {
						listeners.ForEach(l => l.ReceiveDeviceAttachedNotification(pad.Key, pad.Value));
					}
				}
				foreach (KeyValuePair<string, Device> pad in known) {
					if (!now.ContainsKey(pad.Key)) {
						listeners.ForEach(l => l.ReceiveDeviceDetachedNotification(pad.Key, pad.Value));
					}
				}
				// The new snapshot becomes the baseline, so each change is reported once; a pad
				// that leaves and comes back on the same path between two polls raises nothing.
				known = now;
			}
		}

		private static Dictionary<string, Device> ByPath(List<Device> devices) {
			Dictionary<string, Device> byPath = new Dictionary<string, Device>();
			// Pads are keyed by path; if two share a path, the later one overwrites the earlier.
			devices.ForEach(d => byPath[d.GetPath()] = d);
			return byPath;
		}
	}
}
