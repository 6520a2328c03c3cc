using Wellemex.App.Editor.Contracts;
using Wellemex.App.Translations;

namespace Wellemex.Cad.CadHelper
{
    /// <summary>
    /// Which kind of entity a file extension holds, as a display name in the current language.
    /// </summary>
    public static class EntityFormatAssociations
    {
        /// <summary>
        /// ".eje" gives the horizontal alignment's name, and so on; an unknown extension is given
        /// back without its dot.
        /// </summary>
        public static string GetEntityTypeName(string extension)
        {
            switch (extension?.ToLowerInvariant())
            {
                case FileExtension.HorizontalAlignment:
                case FileExtension.SbgGeoAlignment:
                    return TranslationSource.Instance["HorizontalAlignment"];
                case FileExtension.VerticalAlignment:
                    return TranslationSource.Instance["VerticalAlignment"];
                case FileExtension.SuperElevation:
                    return TranslationSource.Instance["SuperElevation"];
                case FileExtension.Profile:
                    return TranslationSource.Instance["Profile"];
                case FileExtension.CrossSection:
                case FileExtension.SkewedCrossSection:
                case FileExtension.BinaryCrossSection:
                    return TranslationSource.Instance["CrossSection"];
                case FileExtension.ProfileCloud:
                    return TranslationSource.Instance["PointsProfile"];
                case FileExtension.CrossSectionCloud:
                    return TranslationSource.Instance["PointsCrossSection"];
                default:
                    return extension?.TrimStart('.') ?? string.Empty;
            }
        }
    }
}
