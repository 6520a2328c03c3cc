/*
 * Holds the file extension used for LandXml files.
 */
namespace Wellemex.App.Editor.LandXml
{
    public static class LandXmlConstants
    {
        public const string FileExtension = ".xml";
    }
}
