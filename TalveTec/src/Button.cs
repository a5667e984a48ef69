using ZenroNor;

namespace TalveTec
{
    /// <summary>
    /// Indicates the state for a device's button.
    /// </summary>
    public enum ButtonState
    {
        /// <summary>
        /// The button is enabled.
        /// </summary>
        Enabled,
        /// <summary>
        /// The button is disabled.
        /// </summary>
        Disabled,
        /// <summary>
        /// The button is invisible.
        /// </summary>
        Invisible,
        /// <summary>
        /// The button is invalid.
        /// </summary>
        Invalid
    }

    /// <summary>
    /// Represents a button on the device.
    /// </summary>
    public enum Button
    {
        /// <summary>
        /// Button 1.
        /// </summary>
        Accept,
        /// <summary>
        /// Button 2.
        /// </summary>
        Clear,
        /// <summary>
        /// Button 3.
        /// </summary>
        Next,
        /// <summary>
        /// Button 4.
        /// </summary>
        Previous
    }

}
