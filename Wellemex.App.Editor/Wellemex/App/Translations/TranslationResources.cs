namespace Wellemex.App.Translations
{
    /// <summary>
    /// Typed access to the keys of Resources.resx that the context menus name; each gives the text in
    /// the current language.
    /// </summary>
    public static class TranslationResources
    {
        /// <summary>
        /// Each property looks up the key equal to its own name through nameof, so renaming a
        /// property changes the key read, and the resx key must be renamed with it.
        /// </summary>
        public static string Edition => TranslationSource.Instance[nameof(Edition)];
        public static string DrawPolyline => TranslationSource.Instance[nameof(DrawPolyline)];
        public static string Edit => TranslationSource.Instance[nameof(Edit)];
        public static string QuickEdit => TranslationSource.Instance[nameof(QuickEdit)];
        public static string Insert => TranslationSource.Instance[nameof(Insert)];
        public static string Remove => TranslationSource.Instance[nameof(Remove)];
        public static string VertexRemoveRange => TranslationSource.Instance[nameof(VertexRemoveRange)];
        public static string VertexRemoveWindow => TranslationSource.Instance[nameof(VertexRemoveWindow)];
        public static string MergePolylines => TranslationSource.Instance[nameof(MergePolylines)];
        public static string EraseEntity => TranslationSource.Instance[nameof(EraseEntity)];
        public static string Measure => TranslationSource.Instance[nameof(Measure)];
        public static string RemoveMeasures => TranslationSource.Instance[nameof(RemoveMeasures)];
        public static string RemoveMeassure => TranslationSource.Instance[nameof(RemoveMeassure)];
        public static string Enter => TranslationSource.Instance[nameof(Enter)];
        public static string Escape => TranslationSource.Instance[nameof(Escape)];
    }
}
