namespace ZenroNor {

	/// <summary>
	/// Met by a pad whose product id the package lists.
	/// </summary>
	public class DeviceProductRestriction : IFirmwareRestriction {
		private readonly FWFirmwareDevice[] devices;

		public DeviceProductRestriction(FWFirmwareDevice[] devices) {
			this.devices = devices;
		}

		public bool MeetsRestriction(Device d) {
			return System.Array.Exists(devices, device => device.ProductId == d.GetProductId());
		}
	}
}
