/*
 * Checks the importer's command-line handling. A language option switches the shared
 * TranslationSource culture, and arguments that are not options come back as the positional
 * remainder. Each dependency comes from its own assembly through an extern alias, core or
 * translations.
 */
extern alias core;
extern alias translations;
using core::TcpTunnelManager.Core.Args;
using translations::TcpTunnelManager.Translations;
using TcpTunnelProjectImporter.Args;
using Xunit;

namespace Wellemex.Tests.Importer
{
    public class ImporterCommandLineTests
    {
        [Fact]
        public void LanguageSetsTheCultureAndTheProjectPathIsPositional()
        {
            // As App.OnStartup reads e.Args.
            try
            {
                // Read returns the arguments left after the options; OptionPositions.Lang names
                // which option sets the language.
                var rest = CommandLine.Read(new[] { "--language", "es", "/tmp/P/Tunnel.prj" }, ImporterCliArgs.Options, ImporterCliArgs.OptionPositions.Lang);

                Assert.Equal(new[] { "/tmp/P/Tunnel.prj" }, rest);
                Assert.Equal("es", TranslationSource.Instance.CurrentCulture.Name);
                // The key resolves in Spanish immediately after parsing.
                Assert.Equal("Importar", TranslationSource.Instance["Import"]);
            }
            finally
            {
                // The translation source is shared, so its culture is reset to null even when an
                // assertion fails.
                TranslationSource.Instance.CurrentCulture = null;
            }
        }
    }
}
