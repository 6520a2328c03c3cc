/*
 * Holds the file extensions, each with its leading dot, that TypeEditorService pairs with
 * translated descriptions to build the open and save filters of each editor.
 */
namespace Wellemex.App.Editor.Contracts
{
    public static class FileExtension
    {
        // Both
        public const string Profile = ".lon";

        // Transversal
        public const string CrossSection = ".tra";
        public const string SkewedCrossSection = ".tri";
        public const string BinaryCrossSection = ".trb";
        public const string ProfileCloud = ".lns";
        public const string CrossSectionCloud = ".trs";
        
        // BIM
        public const string HorizontalAlignment = ".eje";
        public const string VerticalAlignment = ".ras";
        public const string SuperElevation = ".per";
        public const string LandXml = ".xml";
        public const string SbgGeoAlignment = ".l3d";
        public const string SbgGeoTunnelTemplate = ".tun";

        // Visor
        public const string Dxf = ".dxf";
        public const string Jpg = ".jpg";
        public const string Pdf = ".pdf";
        /// <summary>
        /// Lns and Trs repeat the values of ProfileCloud and CrossSectionCloud, so filters built
        /// from either name of a pair match the same files.
        /// </summary>
        public const string Lns = ".lns";
        public const string Trs = ".trs";
        public const string Pun = ".pun";
    }
}
