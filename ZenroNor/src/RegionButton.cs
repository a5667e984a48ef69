/*
 * Describes a button region. On top of the shared region fields it holds the owning screen number,
 * four flags for enablement and what happens on selection, a flag choosing between a fixed caption
 * and resource numbers for the normal and selected looks, and a reserved value. The long
 * constructor passes its first twenty-one arguments unchanged to the base constructor and stores
 * the rest, while the parameterless one keeps the defaults declared on the fields. ToString
 * extends the base dump with a Button section read through the class's own getters.
 */
using System;
using System.Drawing;
using System.Text;

namespace ZenroNor
{
    /***********************************************
     * Defines the region associated with a button. Extends the base region class
     */
    public sealed class RegionButton : Region
    {
        // Basic attributes of the button
        private int buttonParent = 2;                   // which screen the button belongs to
        /// <summary>
        /// Without the long constructor a button starts on screen 2, enabled, highlighting,
        /// clearing and confirming on select, captioned 'Button', with both resource numbers 0 and
        /// resource use off.
        /// </summary>
        private bool enable = true;                     // whether the button is enabled or not
        private bool highlightOnSelect = true;          // whether it highlights when selected / pressed
        private bool clearOnSelect = true;              // whether it clears or not when selected/pressed
        private bool confirmOnSelect = true;            // whether it confirms when selected/pressed
        private bool useResource;                       // whether it should use a resource for display (text / graphic)
        private int buttonReserved;

        // button text and resource numbers
        private String caption = "Button";                    // button caption, if it uses a static caption
        private int resourceNumberNormal;               // the resource displayed when the button is not highlighted
        private int resourceNumberSelected;             // the resource displayed when the button is highlighted

        /// <summary>
        /// The parameter named parent fills buttonParent. The button values follow the color bytes
        /// in the order parent, enable, highlight, clear, confirm, useResource, reserved, caption,
        /// then the two resource numbers.
        /// </summary>
        public RegionButton(byte number, bool acceptTouch, bool decode, bool visible, bool inUse, bool hasFrame,
            bool outputToHost, bool reserved1, uint reserved2, ushort x1, ushort x2, ushort y1, ushort y2, 
            byte foreAlpha, byte foreRed, byte foreGreen, byte foreBlue, byte backAlpha, byte backRed, byte backGreen, byte backBlue,
            int parent, bool enable, bool highlightOnSelect, bool clearOnSelect, bool confirmOnSelect,
            bool useResource, int buttonReserved, String caption, int resourceNumberNormal, int resourceNumberSelected)
            : base(number, acceptTouch, decode, visible, inUse, hasFrame, outputToHost, reserved1, reserved2, x1, x2, y1, y2, foreAlpha, foreRed, foreGreen, foreBlue, backAlpha, backRed, backGreen, backBlue)
        {
            this.buttonParent = parent;
            this.enable = enable;
            this.highlightOnSelect = highlightOnSelect;
            this.clearOnSelect = clearOnSelect;
            this.confirmOnSelect = confirmOnSelect;
            this.useResource = useResource;
            this.buttonReserved = buttonReserved;
            
            // caption is stored as given, so a null caption is kept and later prints as an empty
            // value in ToString.
            this.caption = caption;
            this.resourceNumberNormal = resourceNumberNormal;
            this.resourceNumberSelected = resourceNumberSelected;
        }

        /// <summary>
        /// Implicitly runs the protected parameterless base constructor, so the base fields also
        /// keep their defaults.
        /// </summary>
        public RegionButton()
        {
        }

        /// <summary>
        /// The button block is appended after the base dump; useResource is printed ahead of
        /// confirmOnSelect rather than in the order the fields are declared.
        /// </summary>
        public override String ToString()
        {
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("          Button: \n");
            sb.Append("                parent: ").Append(GetParent()).Append("\n");
            sb.Append("                enable: ").Append(IsEnabled()).Append("\n");
            sb.Append("     highlightOnSelect: ").Append(WillHighlightOnSelect()).Append("\n");
            sb.Append("         clearOnSelect: ").Append(WillClearOnSelect()).Append("\n");
            sb.Append("           useResource: ").Append(GetUseResource()).Append("\n");
            sb.Append("       confirmOnSelect: ").Append(WillConfirmOnSelect()).Append("\n");
            sb.Append("              reserved: ").Append(GetButtonReserved()).Append("\n");
            sb.Append("               caption: ").Append(GetCaption()).Append("\n");
            sb.Append("  resourceNumberNormal: ").Append(GetResourceNumberNormal()).Append("\n");
            sb.Append("resourceNumberSelected: ").Append(GetResourceNumberSelected()).Append("\n");

            return sb.ToString();
        }

        /// <summary>
        /// GetParent and SetParent belong to this class only, not to Region, so code holding a
        /// Region reference must cast to RegionButton to reach them.
        /// </summary>
        public int GetParent()
        {
            return buttonParent;
        }

        public void SetParent(int parent)
        {
            this.buttonParent = parent;
        }

        public bool IsEnabled()
        {
            return enable;
        }

        public void SetEnabled(bool enable)
        {
            this.enable = enable;
        }

        public bool WillHighlightOnSelect()
        {
            return highlightOnSelect;
        }

        public void SetHighlightOnSelect(bool highlightOnSelect)
        {
            this.highlightOnSelect = highlightOnSelect;
        }

        public bool WillClearOnSelect()
        {
            return clearOnSelect;
        }

        public void SetClearOnSelect(bool clearOnSelect)
        {
            this.clearOnSelect = clearOnSelect;
        }

        public bool WillConfirmOnSelect()
        {
            return confirmOnSelect;
        }

        public void SetConfirmOnSelect(bool confirmOnSelect)
        {
            this.confirmOnSelect = confirmOnSelect;
        }

        public bool GetUseResource()
        {
            return useResource;
        }

        public void SetUseResource(bool useResource)
        {
            this.useResource = useResource;
        }

        /// <summary>
        /// Returns the stored reference as is, which is null if a null caption was passed in.
        /// </summary>
        public String GetCaption()
        {
            return caption;
        }

        public void SetCaption(String caption)
        {
            this.caption = caption;
        }

        public int GetResourceNumberNormal()
        {
            return resourceNumberNormal;
        }

        public void SetResourceNumberNormal(int resourceNumberNormal)
        {
            this.resourceNumberNormal = resourceNumberNormal;
        }

        public int GetResourceNumberSelected()
        {
            return resourceNumberSelected;
        }

        public void SetResourceNumberSelected(int resourceNumberSelected)
        {
            this.resourceNumberSelected = resourceNumberSelected;
        }

        /// <summary>
        /// This is the button's own reserved int, separate from the base reserved1 flag and
        /// reserved2 word.
        /// </summary>
        public int GetButtonReserved()
        {
            return buttonReserved;
        }

        public void SetButtonReserved(int buttonReserved)
        {
            this.buttonReserved = buttonReserved;
        }
    }
}
