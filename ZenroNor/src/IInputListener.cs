/*
 * Callbacks for each kind of input event: coordinates, debug coordinates, strip swipes, ADC scan
 * and channel values, and buttons.
 */
namespace ZenroNor {

	public interface IInputListener {

		void ReceiveCoordinateEvent(Coordinate c);

		void ReceiveDebugCoordinateEvent(DebugCoordinate c);
		
		void ReceiveMagneticStripEvent(MagneticCardSwipe c);

		void ReceiveADCScanValues(ADCScanValues c);

		void ReceiveADCChannelValues(ADCChannelValues c);

		void ReceiveButtonEvent(ButtonEvent c);
	}
}
