/*
 * Maps the public LandXml type selector onto the wrapper's entity enum and defines the file
 * descriptor for LandXml open dialogs.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.Wrappers.Formats.LandXml;

namespace Wellemex.App.Editor.LandXml
{
    public enum LAND_XML_TYPES
    {
        All,
        Alignment,
        VerticalAlignment,
        Surface
    }

    internal static class LandXmlTypes
    {
        /// <summary>
        /// VerticalAlignment becomes Profile, while All and any other value become None, which is
        /// why callers test for All before filtering.
        /// </summary>
        public static LAND_XML_ENTITY TranslateEnum(LAND_XML_TYPES type)
        {
            switch(type)
            {
                case LAND_XML_TYPES.Alignment:
                    return LAND_XML_ENTITY.Alignment;

                case LAND_XML_TYPES.VerticalAlignment:
                    return LAND_XML_ENTITY.Profile;

                case LAND_XML_TYPES.Surface:
                    return LAND_XML_ENTITY.Surface;

                default:
                    return LAND_XML_ENTITY.None;
            }
        }

        public static readonly FileDescriptor LandXmlFileDescriptor = new FileDescriptor
        {
            Description = "LandXml",
            Extensions = LandXmlConstants.FileExtension
        };
    }
}
