/*
 * Holds one set of touch tuning values as fourteen fields, each with a getter and a setter, and
 * prints them as labelled lines. The field types fix the ranges: byte fields take 0 to 255, short
 * fields -32768 to 32767 and ushort fields 0 to 65535. Setters store whatever they are given with
 * no check, so any range rule beyond the type is up to the caller.
 */
namespace ZenroNor {

	public class TouchParameters {
		private byte adcAverage;
		private byte coordinateAverage;
		/// <summary>
		/// Signed, unlike slopeMinimum, so the slope fields here can hold negative values.
		/// </summary>
		private short slopeDown;
		private short slopeLiftoff;
		private byte slopeMinimum;
		private ushort pressureSingle;
		private ushort pressureMultiple;
		private byte gain;
		/// <summary>
		/// The only bool field; every other field is numeric.
		/// </summary>
		private bool errorCorrectionEnabled;
		private byte reserved;
		/// <summary>
		/// Scales are unsigned and offsets signed, so only the offsets can be negative.
		/// </summary>
		private ushort scaleX;
		private short offsetX;
		private ushort scaleY;
		private short offsetY;
		/// <summary>
		/// Arguments are positional in field order. Several neighbours share a type (slopeDown and
		/// slopeLiftoff, pressureSingle and pressureMultiple, scaleX and scaleY), so swapping them
		/// compiles without error and stores the wrong values.
		/// </summary>
		public TouchParameters(byte adcAverage, byte coordinateAverage, short slopeDown, short slopeLiftoff, byte slopeMinimum,
				ushort pressureSingle, ushort pressureMultiple, byte gain, bool errorCorrectionEnabled, byte reserved, ushort scaleX,
				short offsetX, ushort scaleY, short offsetY) {
			this.adcAverage = adcAverage;
			this.coordinateAverage = coordinateAverage;
			this.slopeDown = slopeDown;
			this.slopeLiftoff = slopeLiftoff;
			this.slopeMinimum = slopeMinimum;
			this.pressureSingle = pressureSingle;
			this.pressureMultiple = pressureMultiple;
			this.gain = gain;
			this.errorCorrectionEnabled = errorCorrectionEnabled;
			this.reserved = reserved;
			this.scaleX = scaleX;
			this.offsetX = offsetX;
			this.scaleY = scaleY;
			this.offsetY = offsetY;
		}

		/// <summary>
		/// Reads through the getters in field order; numbers print in decimal and the flag prints
		/// as True or False.
		/// </summary>
		public override string ToString() {
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			b.Append("TouchParameters:\n");
			b.Append("            adcAverage: ").Append(GetAdcAverage()).Append('\n');
			b.Append("     coordinateAverage: ").Append(GetCoordinateAverage()).Append('\n');
			b.Append("             slopeDown: ").Append(GetSlopeDown()).Append('\n');
			b.Append("          slopeLiftoff: ").Append(GetSlopeLiftoff()).Append('\n');
			b.Append("          slopeMinimum: ").Append(GetSlopeMinimum()).Append('\n');
			b.Append("        pressureSingle: ").Append(GetPressureSingle()).Append('\n');
			b.Append("      pressureMultiple: ").Append(GetPressureMultiple()).Append('\n');
			b.Append("                  gain: ").Append(GetGain()).Append('\n');
			b.Append("errorCorrectionEnabled: ").Append(IsErrorCorrectionEnabled()).Append('\n');
			b.Append("              reserved: ").Append(GetReserved()).Append('\n');
			b.Append("                scaleX: ").Append(GetScaleX()).Append('\n');
			b.Append("               offsetX: ").Append(GetOffsetX()).Append('\n');
			b.Append("                scaleY: ").Append(GetScaleY()).Append('\n');
			b.Append("               offsetY: ").Append(GetOffsetY()).Append('\n');
			return b.ToString();
		}

		/// <summary>
		/// Getters return the stored values unchanged; nothing is derived.
		/// </summary>
		public byte GetAdcAverage() {
			return adcAverage;
		}

		public byte GetCoordinateAverage() {
			return coordinateAverage;
		}

		public short GetSlopeDown() {
			return slopeDown;
		}

		public short GetSlopeLiftoff() {
			return slopeLiftoff;
		}

		public byte GetSlopeMinimum() {
			return slopeMinimum;
		}

		public ushort GetPressureSingle() {
			return pressureSingle;
		}

		public ushort GetPressureMultiple() {
			return pressureMultiple;
		}

		public byte GetGain() {
			return gain;
		}

		public bool IsErrorCorrectionEnabled() {
			return errorCorrectionEnabled;
		}

		public byte GetReserved() {
			return reserved;
		}

		public ushort GetScaleX() {
			return scaleX;
		}

		public short GetOffsetX() {
			return offsetX;
		}

		public ushort GetScaleY() {
			return scaleY;
		}

		public short GetOffsetY() {
			return offsetY;
		}

		/// <summary>
		/// Each setter replaces one field, so a caller can adjust one value and keep the rest from
		/// the constructor.
		/// </summary>
		public void SetAdcAverage(byte adcAverage) {
			this.adcAverage = adcAverage;
		}

		public void SetCoordinateAverage(byte coordinateAverage) {
			this.coordinateAverage = coordinateAverage;
		}

		public void SetSlopeDown(short slopeDown) {
			this.slopeDown = slopeDown;
		}

		public void SetSlopeLiftoff(short slopeLiftoff) {
			this.slopeLiftoff = slopeLiftoff;
		}

		public void SetSlopeMinimum(byte slopeMinimum) {
			this.slopeMinimum = slopeMinimum;
		}

		public void SetPressureSingle(ushort pressureSingle) {
			this.pressureSingle = pressureSingle;
		}

		public void SetPressureMultiple(ushort pressureMultiple) {
			this.pressureMultiple = pressureMultiple;
		}

		public void SetGain(byte gain) {
			this.gain = gain;
		}

		public void SetErrorCorrectionEnabled(bool errorCorrectionEnabled) {
			this.errorCorrectionEnabled = errorCorrectionEnabled;
		}

		public void SetReserved(byte reserved) {
			this.reserved = reserved;
		}

		public void SetScaleX(ushort scaleX) {
			this.scaleX = scaleX;
		}

		public void SetOffsetX(short offsetX) {
			this.offsetX = offsetX;
		}

		public void SetScaleY(ushort scaleY) {
			this.scaleY = scaleY;
		}

		public void SetOffsetY(short offsetY) {
			this.offsetY = offsetY;
		}


	}


}
