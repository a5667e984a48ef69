using System.Text;

namespace ZenroNor {

	/// <summary>
	/// The pad's display: its size in pixels, its colour depth (0 when it has no screen) and the
	/// character cell that text is drawn in.
	/// </summary>
	public class Display {
		private readonly int width;
		private readonly int height;
		private readonly int colorDepth;
		private readonly int textWidth;
		private readonly int textHeight;

		public Display(int width, int height, int colorDepth, int textWidth, int textHeight) {
			this.width = width;
			this.height = height;
			this.colorDepth = colorDepth;
			this.textWidth = textWidth;
			this.textHeight = textHeight;
		}

		/// <summary>
		/// Corrects a coordinate already ranged to fractions of the pad for the display's aspect:
		/// the shorter side is scaled down so that one unit is the same length on both axes. With
		/// a 320 x 240 display, y 1.0 becomes 0.75.
		/// </summary>
		public void AdjustAspect(AdjustedCoordinate c) {
			if (width > height) {
				c.SetY(c.GetY() * height / width);
			} else if (height > width) {
				c.SetX(c.GetX() * width / height);
			}
			c.SetAspectCorrected(true);
		}

		public override string ToString() {
			StringBuilder b = new StringBuilder();
			b.Append("Display: \n");
			b.Append("       width: ").Append(width).Append('\n');
			b.Append("      height: ").Append(height).Append('\n');
			b.Append("  colorDepth: ").Append(colorDepth).Append('\n');
			b.Append("   textWidth: ").Append(textWidth).Append('\n');
			b.Append("  textHeight: ").Append(textHeight).Append('\n');
			return b.ToString();
		}

		public int GetWidth() {
			return width;
		}

		public int GetHeight() {
			return height;
		}

		public int GetColorDepth() {
			return colorDepth;
		}

		/// <summary>
		/// The width of the character cell in pixels.
		/// </summary>
		public int GetTextWidth() {
			return textWidth;
		}

		/// <summary>
		/// The height of the character cell in pixels.
		/// </summary>
		public int GetTextHeight() {
			return textHeight;
		}
	}
}
