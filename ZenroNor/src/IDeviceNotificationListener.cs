/*
 * Callbacks that report a device and its path on attach and on detach.
 */
namespace ZenroNor {

	public interface IDeviceNotificationListener {
		void ReceiveDeviceAttachedNotification(string path, Device device);

		void ReceiveDeviceDetachedNotification(string path, Device device);
	}
}
