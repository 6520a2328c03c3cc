namespace Wellemex.App.Translations
{
    /// <summary>
    /// Translation keys named as constants.
    /// </summary>
    public static class Texts
    {
        public const string ResolutionNotSupported = nameof(ResolutionNotSupported);
        public const string CouldntWriteFile = nameof(CouldntWriteFile);
    }
}
