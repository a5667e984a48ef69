/*
 * Callbacks for firmware update progress, given as a double, and for completion.
 */
namespace ZenroNor {

	public interface IFirmwareListener {
		void ReceiveFirmwareUpdateNotification(double pct);

		void ReceiveFirmwareUpdateComplete();
	}
}
