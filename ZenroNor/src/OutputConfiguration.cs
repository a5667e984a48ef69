using System;
using System.Text;

/// <summary>
/// OutputConfiguration - host command for write and read module configuration.
/// SetPacketsPerSecond - number of report for 1 second. 
/// SaveAsDefault - write module configuration to FLASH memory.
/// LoadFactorySettings - restoring default module configuration from FLASH memory.
/// </summary>
namespace ZenroNor
{
    /// <summary>
    /// OutputConfiguration class contains properties of the ZenroNor(R) USB Sensor Controller for setting and 
    /// reading the ZenroNor(R) USB Sensor Controller’s configuration parameter.
    /// </summary>
    public sealed class OutputConfiguration
    {
        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that sensor report 
        /// is processed by the device HID class driver and sent to application via
        /// the device driver interface as a system generated event.
        /// </summary>
        public const int OutputModeRealtime = 0;

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that sensor report 
        /// is processed by the device HID class driver and sent to application via
        /// the device driver interface as a system generated event. Mode is triggered on Passive Confirmation Timer expiration.
        /// </summary>
        public const int OutputModeOnConfirm = 1;

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that sensor report 
        /// is processed by the device HID class driver and sent to application via
        /// the device driver interface as a system generated event. Mode is triggered by the host command sent by the application.
        /// </summary>
        public const int OutputModeOnHostCommand = 2;

        /// <summary>
        /// Constant for setting OutputConfiguration.CompressionMode property that no compression for sensor report.
        /// </summary>
        public const int CompressionModeLoresUncompressed = 0;

        /// <summary>
        /// Constant for setting OutputConfiguration.CompressionMode property that compression is on for sensor report.
        /// </summary>
        public const int CompressionModeLoresCompressed = 1;

        /// <summary>
        /// Constant for setting OutputConfiguration.CompressionMode property that high resolution is on for sensor report.
        /// </summary>
        public const int CompressionModeHiresUncompressed = 2;

        /// <summary>
        /// Constant for setting OutputConfiguration.CompressionMode property that compression and high resolution are on for sensor report.
        /// </summary>
        public const int CompressionModeHiresCompressed = 3;

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that OEM Output Report Enable if on.
        /// </summary>
        public const long OutputConfigurationOEM = (1 << 0);

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that Extended OEM Output Report Enable if on.
        /// </summary>
        public const long OutputConfigurationOEMExtended = (1 << 1);

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that Mouse Output Report Enable if on.
        /// </summary>
        public const long OutputConfigurationMouse = (1 << 8);

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that Pen Digitizer Output Report Enable if on.
        /// </summary>
        public const long OutputConfigurationPenDigitizer = (1 << 9);

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that Touch Output Report Enable if on.
        /// </summary>
        public const long OutputConfigurationTouch = (1 << 10);

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that Keyboard Output Report Enable if on.
        /// </summary>
        public const long OutputConfigurationKeyboard = (1 << 16);

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that Raw Data Output Report Enable if on.
        /// </summary>
        public const long OutputConfigurationRawData = (1 << 30);

        /// <summary>
        /// Constant for setting OutputConfiguration.OutputReport property that Debug Data Output Report Enable if on.
        /// </summary>
        public const long OutputConfigurationDebugData = (1L << 31);

        /// <summary>
        /// Bit set of OUTPUT_REPORT flags, held as long so that bit positions up to 31 fit.
        /// </summary>
        private long outputReport;
        /// <summary>
        /// Expected to hold one of the OutputMode* values. It is stored unchecked.
        /// </summary>
        private uint outputMode;
        /// <summary>
        /// The compression mode is kept as two flags. Bit 0 of the mode maps to this field, and bit
        /// 1 maps to compressionHiRes.
        /// </summary>
        private Boolean compressionEnable;
        private Boolean compressionHiRes;
        private int packetsPerSecond;
        /// <summary>
        /// One-shot request flags. They can only be set to true through the setters, and only the
        /// constructors can make them false again.
        /// </summary>
        private Boolean saveAsDefault;
        private Boolean loadFactorySettings;

        /// <summary>
        /// Creating the OutputConfiguration class with the specified properties.
        /// </summary>
        public OutputConfiguration(long outputReport, uint outputMode, uint compressionMode,
                               int packetsPerSecond, Boolean saveAsDefault, Boolean loadFactorySettings)
        {
            this.outputReport = outputReport;
            this.outputMode = outputMode;
            // True only when bit 0 is set.
            this.compressionEnable = ((compressionMode & CompressionModeLoresCompressed) == CompressionModeLoresCompressed);
            // True only when bit 1 is set.
            this.compressionHiRes = ((compressionMode & CompressionModeHiresUncompressed) == CompressionModeHiresUncompressed);
            this.packetsPerSecond = packetsPerSecond;
            this.saveAsDefault = saveAsDefault;
            this.loadFactorySettings = loadFactorySettings;
        }

        /// <summary>
        /// Creating the OutputConfiguration class with the specified OutputConfiguration properties.
        /// </summary>
        public OutputConfiguration(OutputConfiguration org)
        {
            this.outputReport = org.outputReport;
            this.outputMode = org.outputMode;
            this.compressionEnable = org.compressionEnable;
            this.compressionHiRes = org.compressionHiRes;
            this.packetsPerSecond = org.packetsPerSecond;
            this.saveAsDefault = org.saveAsDefault;
            this.loadFactorySettings = org.loadFactorySettings;
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("OutputConfiguration:\n");
            // Printed in hexadecimal so that individual enable bits can be read directly. For
            // example, touch plus mouse shows as 0x500.
            sb.Append("           outputReport: ").Append("0x").Append(GetOutputReport().ToString("X")).Append('\n');
            sb.Append("             outputMode: ").Append(GetOutputMode()).Append('\n');
            sb.Append("     compresseionEnable: ").Append(IsCompressionEnabled()).Append('\n');
            sb.Append("       compressionHiRes: ").Append(IsCompressionHiRes()).Append('\n');
            sb.Append("       packetsPerSecond: ").Append(GetPacketsPerSecond()).Append('\n');
            sb.Append("          saveAsDefault: ").Append(GetSaveAsDefault()).Append('\n');
            sb.Append("    loadFactorySettings: ").Append(GetLoadFactorySettings()).Append('\n');
            return sb.ToString();
        }

        /// <summary>
        /// Gets the Output_Report_Enable field, this indicates which 
        /// sensor reports are to be generated by the ScPro USB module. By default, 
        /// all sensor report generation is disabled.
        /// The possible values are:
        ///     * Mouse Output Report Enable (OutputConfigurationMouse)
        ///     * Keyboard Output Report Enable (OutputConfigurationKeyboard)
        ///     * Touch Output Report Enable (OutputConfigurationTouch)
        ///     * Pen Digitizer Output Report Enable (OutputConfigurationPenDigitizer)
        ///     * OEM Output Report Enable (OutputConfigurationOEM)
        ///     * Extended OEM Output Report Enable (OutputConfigurationOEMExtended)
        ///     * Debug Data Output Report Enable (OutputConfigurationDebugData)
        ///     * Raw Data Output Report Enable (OutputConfigurationRawData)
        /// </summary>
        /// <returns>enabled report constant</returns>
        public long GetOutputReport()
        {
            return outputReport;
        }

        /// <summary>
        /// Sets the Output_Report_Enable field, this indicates which 
        /// sensor reports are to be generated by the ScPro USB module. By default, 
        /// all sensor report generation is disabled.
        /// The possible values are:
        ///     * Mouse Output Report Enable (OutputConfigurationMouse)
        ///     * Keyboard Output Report Enable (OutputConfigurationKeyboard)
        ///     * Touch Output Report Enable (OutputConfigurationTouch)
        ///     * Pen Digitizer Output Report Enable (OutputConfigurationPenDigitizer)
        ///     * OEM Output Report Enable (OutputConfigurationOEM)
        ///     * Extended OEM Output Report Enable (OutputConfigurationOEMExtended)
        ///     * Debug Data Output Report Enable (OutputConfigurationDebugData)
        ///     * Raw Data Output Report Enable (OutputConfigurationRawData)
        /// </summary>
        /// <param name="outputReport">is reports to be enabled.</param>
        public void SetOutputReport(long outputReport)
        {
            this.outputReport = outputReport;
        }

        /// <summary>
        /// Gets the Output_Mode field, this indicates how sensor reports are to be 
        /// generated by the ScPro USB module. By default, all sensor reports are 
        /// output in real-time mode.
        /// The possible values are:
        ///     * Real-Time Report Mode (OutputModeRealtime) - outputs a sensor report at a rate of Touch_Report_Resolution, to be repeated while 
        /// the sensor is pressed. Packets per second (PPS) value MUST be programmed to a value
        /// greater than 0, or the unit MUST respond with a Response to Invalid Command Request.
        ///     * Optional Host Command Triggered Mode (OutputModeOnHostCommand) - outputs a sensor report in response to a Touch Report Request 
        /// Command packet received from the host. Packets per second (PPS) value 
        /// MUST be programmed to a value greater than 0, or the unit MUST respond 
        /// with a Response to Invalid Command Request.
        ///     * On Passive Confirmation Mode (OutputModeOnConfirm) - executes a Touch Report Request command every time a Passive Confirm Period 
        /// timer reaches zero. Host must program this period on the PenParameters.ErrCorrectCount property.
        /// </summary>
        /// <returns>is Report Mode constant</returns>
        public uint GetOutputMode()
        {
            return this.outputMode;
        }

        /// <summary>
        /// Sets the Output_Mode field, this indicates how sensor reports are to be 
        /// generated by the ScPro USB module. By default, all sensor reports are 
        /// output in real-time mode.
        /// The possible values are:
        ///     * Real-Time Report Mode (OutputModeRealtime) - outputs a sensor report at a rate of Touch_Report_Resolution, to be repeated while 
        /// the sensor is pressed. Packets per second (PPS) value MUST be programmed to a value
        /// greater than 0, or the unit MUST respond with a Response to Invalid Command Request.
        ///     * Optional Host Command Triggered Mode (OutputModeOnHostCommand) - outputs a sensor report in response to a Touch Report Request 
        /// Command packet received from the host. Packets per second (PPS) value 
        /// MUST be programmed to a value greater than 0, or the unit MUST respond 
        /// with a Response to Invalid Command Request.
        ///     * On Passive Confirmation Mode (OutputModeOnConfirm) - executes a Touch Report Request command every time a Passive Confirm Period 
        /// timer reaches zero. Host must program this period on the PenParameters.ErrCorrectCount property.
        /// </summary>
        /// <param name="outputMode">is Report Mode constant</param>
        public void SetOutputMode(uint outputMode)
        {
            this.outputMode = outputMode;
        }

        /// <summary>
        /// Gets the Compression_Enable field, if the compressiton for sensor report is enable - value true.
        /// </summary>
        /// <returns>compression mode</returns>
        public Boolean IsCompressionEnabled()
        {
            return compressionEnable;
        }

        /// <summary>
        /// Sets the Compression_Enable field, if the compressiton for sensor report is enable - value true.
        /// </summary>
        /// <param name="compressionEnabled">compression is enable</param>
        public void SetCompressionEnabled(Boolean compressionEnabled)
        {
            this.compressionEnable = compressionEnabled;
        }

        /// <summary>
        /// Gets the Compression_HIRES field, if the high resolution for sensor report is enable - value true.
        /// </summary>
        /// <returns>compression hi res</returns>
        public Boolean IsCompressionHiRes()
        {
            return compressionHiRes;
        }

        /// <summary>
        /// Sets the Compression_HIRES field, if the high resolution for sensor report is enable - value true.
        /// </summary>
        /// <param name="compHiRes">sensor report is high resolution</param>
        public void SetCompressionHiRes(Boolean compHiRes)
        {
            this.compressionHiRes = compHiRes;
        }

        /// <summary>
        /// Gets the Compression Mode field.
        /// CompressionMode consist from next values: CompressionModeLoresUncompressed, CompressionModeLoresCompressed,
        /// CompressionModeHiresUncompressed, CompressionModeHiresCompressed.
        /// </summary>
        /// <returns>compression mode</returns>
        public int GetCompressionMode()
        {
            // Rebuilds the mode from the two flags, so a value of 0 to 3 round-trips through
            // SetCompressionMode and bits above bit 1 never do. For example, compression off with
            // high resolution on returns 2.
            return (this.IsCompressionEnabled() ? CompressionModeLoresCompressed : CompressionModeLoresUncompressed) |
                    (this.IsCompressionHiRes() ? CompressionModeHiresUncompressed : 0);
        }

        /// <summary>
        /// Sets the Compression Mode field.
        /// CompressionMode consist from next values: CompressionModeLoresUncompressed, CompressionModeLoresCompressed,
        /// CompressionModeHiresUncompressed, CompressionModeHiresCompressed.
        /// </summary>
        /// <param name="mode">compression mode</param>
        public void SetCompressionMode(int mode)
        {
            // Same bit split as the constructor. Both flags are always overwritten, so passing 0
            // clears compression and high resolution.
            this.compressionEnable = ((mode & CompressionModeLoresCompressed) == CompressionModeLoresCompressed);
            this.compressionHiRes = ((mode & CompressionModeHiresUncompressed) == CompressionModeHiresUncompressed);
        }

        /// <summary>
        /// Gets the Packets_Per_Second value. 
        /// PPS value determines the controller cycle time. PPS must be programmed as a decimal value 
        /// between 0 and 1000 to achieve a "raw" frequency bound between 1000 Hz (1514 Hz for a 96000 MIPS device) 
        /// and 1.0 Hz (1.0 Hz for either device). The sample cycle time equals (1000 ms/ms raw frequency) 
        /// multiplied by (PPS value/1000 ms).JK500 module supports up to 500Hz “raw” frequency. If host attempts 
        /// to program greater than 500 Hz, the firmware will default to maximum frequency.
        /// </summary>
        /// <returns>packets per second</returns>
        public int GetPacketsPerSecond()
        {
            return packetsPerSecond;
        }

        /// <summary>
        /// Sets the Packets_Per_Second value. 
        /// PPS value determines the controller cycle time. PPS must be programmed as a decimal value 
        /// between 0 and 1000 to achieve a "raw" frequency bound between 1000 Hz (1514 Hz for a 96000 MIPS device) 
        /// and 1.0 Hz (1.0 Hz for either device). The sample cycle time equals (1000 ms/ms raw frequency) 
        /// multiplied by (PPS value/1000 ms).JK500 module supports up to 500Hz “raw” frequency. If host attempts 
        /// to program greater than 500 Hz, the firmware will default to maximum frequency.
        /// </summary>
        /// <param name="packetsPerSecond"> - the new value</param>
        public void SetPacketsPerSecond(int packetsPerSecond)
        {
            // Stored unchecked. The range and the zero rule described above are left for the
            // device to enforce.
            this.packetsPerSecond = packetsPerSecond;
        }

        /// <summary>
        /// Gets Save_As_Default value.
        /// Determines whether all currently configured OutputConfiguration, PenParameters and 
        /// PeripheralConfiguration values are written to FLASH memory. If a soft-reset or hardware 
        /// power-on has occurred since the last non-zero Save_As_Default, 
        /// the device MUST respond with a Response to Invalid Command Request command.
        /// If the Load_Factory_Setting bit is set, the device MUST respond with a Response 
        /// to Invalid Command Request command.
        /// Save_As_Default value is false by default.
        /// </summary>
        /// <returns>save as default flag</returns>
        public Boolean GetSaveAsDefault()
        {
            return saveAsDefault;
        }

        /// <summary>
        /// Sets Save_As_Default value.
        /// Determines whether all currently configured OutputConfiguration, PenParameters and 
        /// PeripheralConfiguration values are written to FLASH memory. If a soft-reset or hardware 
        /// power-on has occurred since the last non-zero Save_As_Default, 
        /// the device MUST respond with a Response to Invalid Command Request command.
        /// If the Load_Factory_Setting bit is set, the device MUST respond with a Response 
        /// to Invalid Command Request command.
        /// Save_As_Default value is false by default.
        /// </summary>
        public void SetSaveAsDefault()
        {
            // There is no way to clear this flag here. Build a new instance to drop a pending save
            // request.
            this.saveAsDefault = true;
        }

        /// <summary>
        /// Gets Load_Factory_Setting value.
        /// Determines whether all configured OutputConfiguration, PenParameters and 
        /// PeripheralConfiguration values in the device are overwritten by factory default values.
        /// The device MUST perform a soft reset upon execution of this command. 
        /// Also, this value is zero at read.
        /// By default Load_Factory_Setting value is false.
        /// </summary>
        /// <returns>load factory settings flag</returns>
        public Boolean GetLoadFactorySettings()
        {
            return loadFactorySettings;
        }

        /// <summary>
        /// Sets Load_Factory_Setting value.
        /// Determines whether all configured OutputConfiguration, PenParameters and 
        /// PeripheralConfiguration values in the device are overwritten by factory default values.
        /// The device MUST perform a soft reset upon execution of this command.
        /// By default Load_Factory_Setting value is false.
        /// </summary>
        public void SetLoadFactorySettings()
        {
            // There is no way to clear this flag here. A copy made with the copy constructor also
            // keeps it set.
            this.loadFactorySettings = true;
        }
    }
}
