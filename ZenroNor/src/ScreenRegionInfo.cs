/*
 * Holds screen and region limits and character sizes given at construction, with getters and a
 * multi-line text dump. There are no setters, so the values are fixed once the object is built.
 * The reserved array is kept but has no getter and shows up only in ToString.
 */
using System.Text;

#pragma warning disable 1591

namespace ZenroNor {

	public class ScreenRegionInfo {

		private int screenCount;
		private int regionCount;
		private int regionsPerScreen;
		private int resourceCount;
		private int buttonCaptionLength;
		private int textRegionLength;
		private int characterHeight;
		private int characterWidth;
		private int[] reserved;

		public ScreenRegionInfo(int screenCount, int regionCount, int regionsPerScreen, int resourceCount,
				int buttonCaptionLength, int textRegionLength, int characterHeight, int characterWidth, int[] reserved) {
			this.screenCount = screenCount;
			this.regionCount = regionCount;
			this.regionsPerScreen = regionsPerScreen;
			this.resourceCount = resourceCount;
			this.buttonCaptionLength = buttonCaptionLength;
			this.textRegionLength = textRegionLength;
			this.characterHeight = characterHeight;
			this.characterWidth = characterWidth;
			// Keeps the caller's array reference rather than a copy.
			this.reserved = reserved;
		}

		/// <summary>
		/// Labels are padded so the values line up, and each reserved entry is followed by ", ",
		/// including the last. A null reserved array throws NullReferenceException in the loop.
		/// </summary>
		public override string ToString() {
			StringBuilder b = new StringBuilder();
			b.Append("Screen/Region Information: \n");
			b.Append("        screenCount: ").Append(screenCount).Append("\n");
			b.Append("        regionCount: ").Append(regionCount).Append("\n");
			b.Append("   regionsPerScreen: ").Append(regionsPerScreen).Append("\n");
			b.Append("      resourceCount: ").Append(resourceCount).Append("\n");
			b.Append("buttonCaptionLength: ").Append(buttonCaptionLength).Append("\n");
			b.Append("   textRegionLength: ").Append(textRegionLength).Append("\n");
			b.Append("    characterHeight: ").Append(characterHeight).Append("\n");
			b.Append("     characterWidth: ").Append(characterWidth).Append("\n");
			b.Append("           reserved: ");
			for (int n = 0; n < reserved.Length; n++) {
				b.Append(reserved[n]).Append(", ");
			}
			b.Append("\n");
			return b.ToString();

		}

		public int GetScreenCount() {
			return screenCount;
		}

		public int GetRegionCount() {
			return regionCount;
		}

		public int GetRegionsPerScreen() {
			return regionsPerScreen;
		}

		public int GetResourceCount() {
			return resourceCount;
		}

		public int GetButtonCaptionLength() {
			return buttonCaptionLength;
		}

		public int GetTextRegionLength() {
			return textRegionLength;
		}

		public int GetCharacterHeight() {
			return characterHeight;
		}

		public int GetCharacterWidth() {
			return characterWidth;
		}

	}


}
