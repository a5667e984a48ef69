using System;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// The PenParameters class describes the behavior of the sensor and
    /// controller with respect to filtering and noise rejection.
    /// </summary>
    public sealed class PenParameters
    {
        private int proximity;
        private int autoPenThreshold;
        private int autoTouchThreshold;
        /// <summary>
        /// Byte fields limit values to 0 to 255. In the debounce fields, 255 has the
        /// extended-debounce meaning described on their getters.
        /// </summary>
        private byte adcAverage;
        private byte coordinateAverage;
        private int offsetInterval;
        private byte debouncePreDown;
        private byte debouncePostDown;
        private byte debouncePreUp;
        private byte debouncePostUp;
        private bool errorCorrectionEnabled;
        /// <summary>
        /// The reserved fields are kept so that values read from the device can be passed back
        /// unchanged. The widths noted on their accessors are not enforced, so any byte value is
        /// accepted.
        /// </summary>
        private byte reserved1;
        private bool offsetCorrectionEnabled;
        private byte reserved2;
        private bool tipInverted;
        private byte reserved3;
        private int interruptRate;

        /// <summary>
        /// Creating the class PenParameters with appropriate properties.
        /// </summary>
        public PenParameters(int proximity, int autoPenThreshold, int autoTouchThreshold,
                             byte adcAverage, byte coordinateAverage, int offsetInterval,
                             byte debouncePreDown, byte debouncePostDown, byte debouncePreUp, byte debouncePostUp,
                             bool errorCorrectionEnable, byte reserved1,
                             bool offsetCorrectionEnable, byte reserved2,
                             bool tipInverted, byte reserved3,
                             int interruptRate)
        {
            this.proximity = proximity;
            this.autoPenThreshold = autoPenThreshold;
            this.autoTouchThreshold = autoTouchThreshold;
            this.adcAverage = adcAverage;
            this.coordinateAverage = coordinateAverage;
            this.offsetInterval = offsetInterval;
            this.debouncePreDown = debouncePreDown;
            this.debouncePostDown = debouncePostDown;
            this.debouncePreUp = debouncePreUp;
            this.debouncePostUp = debouncePostUp;
            this.errorCorrectionEnabled = errorCorrectionEnable;
            this.reserved1 = reserved1;
            this.offsetCorrectionEnabled = offsetCorrectionEnable;
            this.reserved2 = reserved2;
            this.tipInverted = tipInverted;
            this.reserved3 = reserved3;
            this.interruptRate = interruptRate;
        }


        /// <summary>
        /// Lists every field, reserved ones included, in field order.
        /// </summary>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PenParameters:\n");
            sb.Append("              proximity: ").Append(GetProximity()).Append('\n');
            sb.Append("       autoPenThreshold: ").Append(GetAutoPenThreshold()).Append('\n');
            sb.Append("     autoTouchThreshold: ").Append(GetAutoTouchThreshold()).Append('\n');
            sb.Append("             adcAverage: ").Append(GetAdcAverage()).Append('\n');
            sb.Append("      coordinateAverage: ").Append(GetCoordinateAverage()).Append('\n');
            sb.Append("         offsetInterval: ").Append(GetOffsetInterval()).Append('\n');
            sb.Append("        debouncePreDown: ").Append(GetDebouncePreDown()).Append('\n');
            sb.Append("       debouncePostDown: ").Append(GetDebouncePostDown()).Append('\n');
            sb.Append("          debouncePreUp: ").Append(GetDebouncePreUp()).Append('\n');
            sb.Append("         debouncePostUp: ").Append(GetDebouncePostUp()).Append('\n');
            sb.Append(" errorCorrectionEnabled: ").Append(IsErrorCorrectionEnabled()).Append('\n');
            sb.Append("              reserved1: ").Append(GetReserved1()).Append('\n');
            sb.Append("offsetCorrectionEnabled: ").Append(IsOffsetCorrectionEnabled()).Append('\n');
            sb.Append("              reserved2: ").Append(GetReserved2()).Append('\n');
            sb.Append("            tipInverted: ").Append(IsTipInverted()).Append('\n');
            sb.Append("              reserved3: ").Append(GetReserved3()).Append('\n');
            sb.Append("          interruptRate: ").Append(GetInterruptRate()).Append('\n');
            return sb.ToString();
        }

        /// <summary>
        /// Gets the Proximity field.
        /// </summary>
        /// <returns>the proximity value</returns>
        public int GetProximity()
        {
            return proximity;
        }

        /// <summary>
        /// Gets the Auto_Pen_Proximity field.
        /// </summary>
        /// <returns>the auto pen threshold</returns>
        public int GetAutoPenThreshold()
        {
            return autoPenThreshold;
        }

        /// <summary>
        /// Gets the Auto_Touch_Proximity field.
        /// </summary>
        /// <returns>the auto touch threshold</returns>
        public int GetAutoTouchThreshold()
        {
            return autoTouchThreshold;
        }

        /// <summary>
        /// Gets the ADC_Averaging field.
        /// Valid values for this parameter can be OR-ed. The supported channel averaging bits are:
        /// ADCAVERAGE_X, ADCAVERAGE_Y, ADCAVERAGE_P.
        /// </summary>
        /// <returns>the ADC averaging value</returns>
        public byte GetAdcAverage()
        {
            return adcAverage;
        }

        /// <summary>
        /// Gets the Coordinate_Averaging field.
        /// </summary>
        /// <returns>the coordinate averaging value</returns>
        public byte GetCoordinateAverage()
        {
            return coordinateAverage;
        }

        /// <summary>
        /// Gets the Offset_Interval field.
        /// Determines the number of sample cycles that must occur between execution 
        /// of the ScPro USB module’s automatic Analog-to-Digital auto-offset correction algorithm. 
        /// This correction algorithm only applies to 4-wire Resistive sensors.
        /// </summary>
        /// <returns>the offset interval</returns>
        public int GetOffsetInterval()
        {
            return offsetInterval;
        }

        /// <summary>
        /// Gets the Debounce_Pre_Down field.
        /// Determines the required state stability before tip-switch is reported as ON/TRUE in the 
        /// sensor report and when button currentState (GPIO) are reported. Units of time are 1.0 μs per count, 
        /// 255 symbolizes an extended debounce until either pen proximity (for Tip Switch reports) 
        /// or button state changes.Changing either the PostDown or PenProximity counts will automatically 
        /// reset the Debounce counts to the new value of PostDown.If the host encounters a state mismatch (for example, 
        /// the tip-switch shows down over proximity but is otherwise not touching)the host should respond with a PC reset command.
        /// </summary>
        /// <returns>the debounce pre down value</returns>
        public byte GetDebouncePreDown()
        {
            return debouncePreDown;
        }

        /// <summary>
        /// Gets the Debounce_Post_Down field.
        /// Determines required state stability after tip-switch is reported as ON/TRUE in the 
        /// sensor report and when button currentState (GPIO) are reported. Units of time are 1.0 μs per count, 
        /// 255 symbolizes an extended debounce until either pen proximity (for Tip Switch reports) 
        /// or button state changes.Changing either the PostDown or PenProximity counts will automatically 
        /// reset the Debounce counts to the new value of PostDown.If the host encounters a state mismatch (for example, 
        /// the tip-switch shows down over proximity but is otherwise not touching)the host should respond with a PC reset command.
        /// </summary>
        /// <returns>the debounce post down value</returns>
        public byte GetDebouncePostDown()
        {
            return debouncePostDown;
        }

        /// <summary>
        /// Gets the Debounce_Pre_Up field.
        /// Determines the required state stability before tip-switch is reported as OFF/FALSE in the 
        /// sensor report and when button currentState (GPIO) are reported. Units of time are 0.2 μs per count. 
        /// 255 symbolizes an extended debounce until either pen proximity (for Tip Switch reports) 
        /// or button state changes.Changing either the PostDown or PenProximity counts will automatically 
        /// reset the Debounce counts to the new value of PostDown.If the host encounters a state mismatch (for example, 
        /// the tip-switch shows down over proximity but is otherwise not touching)the host should respond with a PC reset command.
        /// </summary>
        /// <returns>the debounce pre up value</returns>
        public byte GetDebouncePreUp()
        {
            return debouncePreUp;
        }

        /// <summary>
        /// Gets the Debounce_Post_Up field.
        /// Determines required state stability after tip-switch is reported as ON/TRUE in the 
        /// sensor report and when button currentState (GPIO) are reported. Units of time are 200 μs per count. 
        /// 255 symbolizes an extended debounce until either pen proximity (for Tip Switch reports) 
        /// or button state changes.Changing either the PostDown or PenProximity counts will automatically 
        /// reset the Debounce counts to the new value of PostDown.If the host encounters a state mismatch (for example, 
        /// the tip-switch shows down over proximity but is otherwise not touching)the host should respond with a PC reset command.
        /// </summary>
        /// <returns>the debounce post up value</returns>
        public byte GetDebouncePostUp()
        {
            return debouncePostUp;
        }

        /// <summary>
        /// Gets the Error_Correction_Enable field.
        /// </summary>
        /// <returns>true if error correction is enabled</returns>
        public bool IsErrorCorrectionEnabled()
        {
            return errorCorrectionEnabled;
        }

        /// <summary>
        /// Gets the reserved1 field. The value size is 3 bits.
        /// </summary>
        /// <returns>the reserved1 value</returns>
        public byte GetReserved1()
        {
            return reserved1;
        }

        /// <summary>
        /// Gets the Offset_Correction_Enable field.
        /// </summary>
        /// <returns>true if offset correction is enabled</returns>
        public bool IsOffsetCorrectionEnabled()
        {
            return offsetCorrectionEnabled;
        }

        /// <summary>
        /// Gets the reserved2 field. The value size is 7 bits.
        /// </summary>
        /// <returns>the reserved2 value</returns>
        public byte GetReserved2()
        {
            return reserved2;
        }

        /// <summary>
        /// Gets the Tip_Inverted field.
        /// </summary>
        /// <returns>true if the tip is inverted</returns>
        public bool IsTipInverted()
        {
            return tipInverted;
        }

        /// <summary>
        /// Gets the Interrupt_Rate field.
        /// </summary>
        /// <returns>the interrupt rate</returns>
        public int GetInterruptRate()
        {
            return interruptRate;
        }

        /// <summary>
        /// Gets the reserved3 field. The value size is 8 bits.
        /// </summary>
        /// <returns>the reserved3 value</returns>
        public byte GetReserved3()
        {
            return reserved3;
        }

        /// <summary>
        /// Sets the Proximity field.
        /// </summary>
        /// <param name="proximity">the new value</param>
        public void SetProximity(int proximity)
        {
            this.proximity = proximity;
        }

        /// <summary>
        /// Sets the Auto_Pen_Threshold field.
        /// </summary>
        /// <param name="autoPenThreshold">the new value</param>
        public void SetAutoPenThreshold(int autoPenThreshold)
        {
            this.autoPenThreshold = autoPenThreshold;
        }

        /// <summary>
        /// Sets the Auto_Touch_Threshold field.
        /// </summary>
        /// <param name="autoTouchThreshold">the new value</param>
        public void SetAutoTouchThreshold(int autoTouchThreshold)
        {
            this.autoTouchThreshold = autoTouchThreshold;
        }

        /// <summary>
        /// Sets the ADC_Averageing field.
        /// </summary>
        /// <param name="adcAverage">the new value</param>
        public void SetAdcAverage(byte adcAverage)
        {
            this.adcAverage = adcAverage;
        }

        /// <summary>
        /// Sets the Coordinate_Averageing field.
        /// </summary>
        /// <param name="coordinateAverage">the new value</param>
        public void SetCoordinateAverage(byte coordinateAverage)
        {
            this.coordinateAverage = coordinateAverage;
        }

        /// <summary>
        /// Sets the Offset_Interval field.
        /// </summary>
        /// <param name="offsetInterval">the new value</param>
        public void SetOffsetInterval(int offsetInterval)
        {
            this.offsetInterval = offsetInterval;
        }

        /// <summary>
        /// Sets the Debounce_Pre_Down field.
        /// </summary>
        /// <param name="debouncePreDown">the new value</param>
        public void SetDebouncePreDown(byte debouncePreDown)
        {
            this.debouncePreDown = debouncePreDown;
        }

        /// <summary>
        /// Sets the debouncePostDown field.
        /// </summary>
        /// <param name="debouncePostDown">the new value</param>
        public void SetDebouncePostDown(byte debouncePostDown)
        {
            this.debouncePostDown = debouncePostDown;
        }

        /// <summary>
        /// Sets the debouncePreUp field.
        /// </summary>
        /// <param name="debouncePreUp">the new value</param>
        public void SetDebouncePreUp(byte debouncePreUp)
        {
            this.debouncePreUp = debouncePreUp;
        }

        /// <summary>
        /// Sets the debouncePostUp field.
        /// </summary>
        /// <param name="debouncePostUp">the new value</param>
        public void SetDebouncePostUp(byte debouncePostUp)
        {
            this.debouncePostUp = debouncePostUp;
        }

        /// <summary>
        /// Sets the errorCorrectionEnable field.
        /// </summary>
        /// <param name="errorCorrectionEnabled">the new field value</param>
        public void SetErrorCorrectionEnabled(Boolean errorCorrectionEnabled)
        {
            this.errorCorrectionEnabled = errorCorrectionEnabled;
        }

        /// <summary>
        /// Sets reserved1 field (size is 3 bits).
        /// </summary>
        /// <param name="reserved1">the new field value</param>
        public void SetReserved1(byte reserved1)
        {
            this.reserved1 = reserved1;
        }

        /// <summary>
        /// Sets the offsetCorrectionEnable field.
        /// </summary>
        /// <param name="offsetCorrectionEnabled">the new field value</param>
        public void SetOffsetCorrectionEnabled(Boolean offsetCorrectionEnabled)
        {
            this.offsetCorrectionEnabled = offsetCorrectionEnabled;
        }

        /// <summary>
        /// Sets reserved2 field (size is 7 bits).
        /// </summary>
        /// <param name="reserved2">the new field value</param> 
        public void SetReserved2(byte reserved2)
        {
            this.reserved2 = reserved2;
        }

        /// <summary>
        /// Sets the tipInverted field.
        /// </summary>
        /// <param name="tipInverted">the new field value</param>
        public void SetTipInverted(Boolean tipInverted)
        {
            this.tipInverted = tipInverted;
        }

        /// <summary>
        /// Sets reserved3 field (size is 8 bits).
        /// </summary>
        /// <param name="reserved3">the new field value</param>
        public void SetReserved3(byte reserved3)
        {
            this.reserved3 = reserved3;
        }

        /// <summary>
        /// Sets the Interrupt_Rate field.
        /// </summary>
        /// <param name="interruptRate">the new field value</param>
        public void SetInterruptRate(int interruptRate)
        {
            this.interruptRate = interruptRate;
        }
    }
}
