/*
 * Holds a device mode and a device id as single bytes, with getters, setters and a debug string.
 * Values are stored as given with no checks.
 */
using System;
using System.Linq;
using System.Text;

namespace ZenroNor
{
    public class Configuration
    {
        private byte deviceMode;
        private byte deviceId;

        public Configuration(byte deviceMode, byte deviceId)
        {
            this.deviceMode = deviceMode;
            this.deviceId = deviceId;
        }

        ///
         /// Returns a String containing diagnostic information about this class.
     ///
    /// @return debug information

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Configuration:\n");
            // StringBuilder appends each byte as its decimal number, so 255 prints as "255" rather
            // than as a character or in hex. The getters are used here rather than the fields.
            sb.Append(" deviceMode: ").Append(GetDeviceMode()).Append('\n');
            sb.Append(" deviceId: ").Append(GetDeviceId()).Append('\n');

            return sb.ToString();
        }

        /// <returns>Returns the deviceMode.</returns>
        public byte GetDeviceMode()
        {
            return deviceMode;
        }

        /// <returns>Returns the deviceId.</returns>
        public byte GetDeviceId()
        {
            return deviceId;
        }

        public void SetDeviceMode(byte deviceMode)
        {
            this.deviceMode = deviceMode;
        }

        public void SetDeviceId(byte deviceId)
        {
            this.deviceId = deviceId;
        }
    }
}
