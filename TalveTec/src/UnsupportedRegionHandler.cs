/*
 * Region handler for devices without region support: fixed 240×64 size, no-op region and capture
 * calls, in-memory button states, and raw buttons 3 and 4 mapped to accept and clear.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TalveTec
{
    internal class UnsupportedRegionHandler : AbstractRegionHandler
    {
        public override ZenroNor.Device Device { get; set; }
        public override int DeviceWidth => 240;

        public override int DeviceHeight => 64;

        public override void ApplyRegions()
        {
        }

        public override void EnableCapture(bool enabled)
        {
        }

        public override Rectangle? GetButtonPosition(Button button)
        {
            // Same for every button: a 1×1 rectangle at negative coordinates, outside the 240×64
            // area.
            return new Rectangle(-10, -10, 1, 1);
        }

        public override void SetButtonState(Button button, ButtonState state)
        {
            buttonStates[button] = state;
        }

        private readonly Dictionary<Button, ButtonState> buttonStates = new Dictionary<Button, ButtonState>();

        public override ButtonState GetButtonState(Button button)
        {
            // A button never passed to SetButtonState has no entry, so the indexer throws
            // KeyNotFoundException.
            return buttonStates[button];
        }

        public override void HandleButtonPress(int button)
        {
            // Raw number 3 triggers accept and 4 triggers clear; any other number does nothing.
            if (button == 3)
            {
                Parent.OnAccept();
            }
            else if (button == 4)
            {
                Parent.OnClear();
            }
        }

        public override void RestoreDefaultRegions()
        {
        }
    }
}
