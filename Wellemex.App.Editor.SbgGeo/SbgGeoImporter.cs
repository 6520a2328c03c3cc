/*
 * Routes an import request by geometry kind to the matching converter in the wrappers layer,
 * passing the input and output file paths through unchanged and returning that converter's success
 * flag.
 */
using Wellemex.App.Translations;
using WrapperFormats = Wellemex.Wrappers.Formats;

namespace Wellemex.App.Editor.SbgGeo
{
    public static class SbgGeoImporter
    {
        public static bool Import(SbgGeoTypes typeToImport, string inputFile, string outputFile)
        {
            switch (typeToImport)
            {
                case SbgGeoTypes.HorizontalAlignment:
                    return WrapperFormats.SbgGeoImporter.ImportHorizontalAlignment(inputFile, outputFile);
                case SbgGeoTypes.VerticalAlignment:
                    return WrapperFormats.SbgGeoImporter.ImportVerticalAlignment(inputFile, outputFile);
                case SbgGeoTypes.TunnelTemplate:
                    // Tunnel templates take two extra arguments, given here as false and null.
                    return WrapperFormats.SbgGeoImporter.ImportTunnelTemplates(inputFile, outputFile, false, null);
                default:
                    return false;
            }
        }
    }
}
