using System.Text;
using System;

namespace ZenroNor
{
    /// <summary>
    /// A class contains properties for setting and reading the ZenroNor(R)
    /// USB Sensor Controller’s configuration parameter.
    ///
    /// magCardOutput - Determines if, and how, raw capture devices send information from any
    /// magnetic cards presented to the device. Since normal host boards do not interrogate the status of raw capture devices as do
    /// some mainframes, by default the device presents data exactly as received.
    /// saveAsDefault - Determines whether all currently configured OutputConfiguration, PenParameters and 
    /// PeripheralConfiguration values are written to FLASH memory. If a soft-reset or hardware 
    /// power-on has occurred since the last non-zero Save_As_Default, 
    /// the device MUST respond with a Response to Invalid Command Request command.
    /// If the Load_Factory_Setting bit is set, the device MUST respond with a Response 
    /// to Invalid Command Request command.
    /// 
    /// LoadFactorySettings - determines whether all configured OutputConfiguration, PenParameters and 
    /// PeripheralConfiguration values in the device are overwritten by factory default values.
    /// The device MUST perform a soft reset upon execution of this command. 
    /// Also, this value is zero at read.
    /// </summary>
    public sealed class PeripheralConfiguration
    {
        /// <summary>
        /// Constant for setting MagCardOutput property that OEM Format is on.
        /// </summary>
        public const int MagCardConfigurationOEMExtended = (1 << 0);

        /// <summary>
        /// Constant for setting MagCardOutput property that keyboard is on.
        /// </summary>
        public const int MagCardConfigurationKeyboard = (1 << 2);

        /// <summary>
        /// Constant for setting MagCardOutput property that keyboard and preamble are on.
        /// </summary>
        public const int MagCardConfigurationKeyboardPreamble = (1 << 3);

        /// <summary>
        /// Stored as given. Bits other than 0, 2 and 3 are kept but never shown by ToString.
        /// </summary>
        private int magCardOutput;
        /// <summary>
        /// One-shot request flags, as in OutputConfiguration. The setters can only turn them on.
        /// </summary>
        private Boolean saveAsDefault;
        private Boolean loadFactorySettings;

        /// <summary>
        /// Creating the class PeripheralConfiguration with repective properties.
        /// </summary>
        public PeripheralConfiguration(int magCardOutput, Boolean saveAsDefault, Boolean loadFactorySettings)
        {
            this.magCardOutput = magCardOutput;
            this.saveAsDefault = saveAsDefault;
            this.loadFactorySettings = loadFactorySettings;
        }

        /// <summary>
        /// Creating the class PeripheralConfiguration with the properties of the the input PeripheralConfiguration variable.
        /// </summary>
        public PeripheralConfiguration(PeripheralConfiguration org)
        {
            this.magCardOutput = org.magCardOutput;
            this.saveAsDefault = org.saveAsDefault;
            this.loadFactorySettings = org.loadFactorySettings;
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Peripheral Configuration:\n");
            sb.Append("           magCardOutput: ");
            sb.Append(GetOutputs()).Append('\n');
            sb.Append("           saveAsDefault: ").Append(GetSaveAsDefault()).Append('\n');
            sb.Append("     loadFactorySettings: ").Append(GetLoadFactorySettings()).Append('\n');
            return sb.ToString();
        }

        /// <summary>
        /// Builds a readable list of the enabled mag card outputs. It returns an empty string when
        /// neither bit 0 nor bit 2 is set.
        /// </summary>
        private String GetOutputs()
        {
            // Set after the first entry is written, so the comma only appears between two entries.
            Boolean addSeparator = false;

            StringBuilder outputs = new StringBuilder();
            if ((GetMagCardOutput() & MagCardConfigurationOEMExtended) == MagCardConfigurationOEMExtended)
            {
                outputs.Append("OEM Format");
                addSeparator = true;
            }
            // The preamble bit is reported only as part of keyboard output. For example, 8 alone
            // prints nothing and 12 prints "Keyboard with Preamble".
            if ((GetMagCardOutput() & MagCardConfigurationKeyboard) == MagCardConfigurationKeyboard)
            {
                if (addSeparator)
                    outputs.Append(", ");
                outputs.Append("Keyboard");
                // Checked only inside the keyboard branch. For example, 13 gives "OEM Format,
                // Keyboard with Preamble" and 5 gives "OEM Format, Keyboard without Preamble".
                if ((GetMagCardOutput() & MagCardConfigurationKeyboardPreamble) == MagCardConfigurationKeyboardPreamble)
                    outputs.Append(" with Preamble");
                else
                    outputs.Append(" without Preamble");
            }
            return outputs.ToString();
        }

        /// <summary>
        /// Gets the magCardOutput property - determines if, and how, raw capture devices send information from any
        /// magnetic cards presented to the device. Since normal host boards do not interrogate the status of raw capture devices as do
        /// some mainframes, by default the device presents data exactly as received.
        /// The possible values are:
        ///     * OEM Format (MagCardConfigurationOEMExtended)
        ///     * Keyboard without Preamble (MagCardConfigurationKeyboard)
        ///     * Keyboard with Preamble (MagCardConfigurationKeyboardPreamble)
        /// </summary>
        /// <returns>the magnetic card output value</returns>
        public int GetMagCardOutput()
        {
            return magCardOutput;
        }

        /// <summary>
        /// Sets the magCardOutput property - determines if, and how, raw capture devices send information from any
        /// magnetic cards presented to the device. Since normal host boards do not interrogate the status of raw capture devices as do
        /// some mainframes, by default the device presents data exactly as received.
        /// The possible values are:
        ///     * OEM Format (MagCardConfigurationOEMExtended)
        ///     * Keyboard without Preamble (MagCardConfigurationKeyboard)
        ///     * Keyboard with Preamble (MagCardConfigurationKeyboardPreamble)
        /// </summary>
        /// <param name="magCardOutput">the new value</param>
        public void SetMagCardOutput(int magCardOutput)
        {
            this.magCardOutput = magCardOutput;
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
            // There is no way to clear this flag here. A new instance is needed to drop the
            // request.
            this.saveAsDefault = true;
        }

        /// <summary>
        /// Gets the loadFactorySetting property - determines whether all configured OutputConfiguration, PenParameters and 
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
        /// Sets the loadFactorySetting property - determines whether all configured OutputConfiguration, PenParameters and 
        /// PeripheralConfiguration values in the device are overwritten by factory default values.
        /// The device MUST perform a soft reset upon execution of this command. 
        /// Also, this value is zero at read.
        /// Since it is a write-only parameter, the value set is always true.
        /// By default Load_Factory_Setting value is false.
        /// </summary>
        public void SetLoadFactorySettings()
        {
            // Always sets true. A false value can only come from a constructor.
            this.loadFactorySettings = true;
        }
    }
}
