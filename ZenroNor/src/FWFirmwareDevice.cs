namespace ZenroNor {

	/// <summary>
	/// A pad that a FW firmware package fits, by product id.
	/// </summary>
	public class FWFirmwareDevice {
		public int ProductId { get; set; }
	}
}
