/*
 * Checks whether a given device meets one firmware condition.
 */
namespace ZenroNor {

	public interface IFirmwareRestriction {
		bool MeetsRestriction(Device d);
	}
}
