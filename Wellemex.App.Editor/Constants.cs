/*
 * Fixed layer names shared across the editor; only the measure layer name is translated.
 */
using Wellemex.App.Translations;

namespace Wellemex.App.Editor
{
    public static class Constants
    {
        public const string PointsLayerName = "PNT";

        /// <summary>
        /// Read once when the class is initialized, in the language the translation source has at
        /// that moment.
        /// </summary>
        public static readonly string MeasureLayerName = TranslationSource.Instance["Measures"];

        public static readonly string UserLayerName = "User";

    }
}
