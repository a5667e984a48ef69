namespace ZenroNor {

	/// <summary>
	/// The display's brightness and the set command sent with it.
	/// </summary>
	public class DisplaySettings {
		private byte setCommand;
		private byte brightness;

		public DisplaySettings(byte setCommand, byte brightness) {
			this.setCommand = setCommand;
			this.brightness = brightness;
		}

		public byte GetSetCommand() {
			return setCommand;
		}

		public void SetSetCommand(byte setCommand) {
			this.setCommand = setCommand;
		}

		public byte GetBrightness() {
			return brightness;
		}

		public void SetBrightness(byte brightness) {
			this.brightness = brightness;
		}
	}
}
