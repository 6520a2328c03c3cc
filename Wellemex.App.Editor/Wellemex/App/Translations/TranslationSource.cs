namespace Wellemex.App.Translations
{
    /// <summary>
    /// The editor's name for the one translation source class of TcpTunnelManager.Translations,
    /// which the editor compiles over its own Resources*.resx; Instance, the indexer and
    /// CurrentCulture are that class's.
    /// </summary>
    public class TranslationSource : TcpTunnelManager.Translations.TranslationSource
    {
    }
}
