/*
 * Describes one resource entry by number, type and size, and declares the enums for save choices,
 * justification and resource type; RegionGraphic uses the justification enum. The constructor
 * keeps TEXT or GRAPHIC and maps any other type to INVALID.
 */
namespace ZenroNor
{
    public class ResourceInfo
    {
        /**
         * Different return types for ScreenRegionSaveChanges()
         */
        public enum ScreenRegionSaveChanges
        {
            DISCARD_CHANGES = 0x00,
            SAVE_CHANGES = 0x01,
            FACTORY_RESET = 0x5A,
        }

        /**
         * Justifications
         */
        public enum Justification
        {
            /// <summary>
            /// LEFT/TOP and RIGHT/BOTTOM are aliases with equal values, so a comparison cannot tell
            /// a horizontal value from a vertical one.
            /// </summary>
            LEFT = 0x00,
            TOP = 0x00,
            RIGHT = 0x01,
            BOTTOM = 0x01,
            CENTER = 0x08
        }

        /**
         * Resource Types
         */
        public enum Type
        {
            TEXT = 0x00,
            GRAPHIC = 0x01,
            INVALID = 0xFF
        }

        private byte resourceNumber;
        private ResourceInfo.Type resourceType;
        private int resourceSize;

        public ResourceInfo(byte resourceNumber, ResourceInfo.Type resourceType, int resourceSize)
        {
            this.resourceNumber = resourceNumber;

            // For example, a cast value (Type)0x05 is stored as INVALID, and an INVALID argument
            // stays INVALID.
            this.resourceType = resourceType == ResourceInfo.Type.TEXT || resourceType == ResourceInfo.Type.GRAPHIC ? resourceType : ResourceInfo.Type.INVALID;

            this.resourceSize = resourceSize;
        }

        public byte getResourceNumber()
        {
            return resourceNumber;
        }

        public ResourceInfo.Type getResourceType()
        {
            return resourceType;
        }

        public int getResourceSize()
        {
            return resourceSize;
        }
    }
}
