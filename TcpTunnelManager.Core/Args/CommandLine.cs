using System.Collections.Generic;
using System.Globalization;
using Wellemex.App.Editor;
using Wellemex.App.Editor.Args;
using TcpTunnelManager.Translations;

namespace TcpTunnelManager.Core.Args
{
    /// <summary>
    /// Reads a program's command line against its option table.
    /// </summary>
    public static class CommandLine
    {
        /// <summary>
        /// Sets the translation culture when the language option is given and returns the
        /// positional arguments.
        /// </summary>
        public static string[] Read(string[] args, IList<CliOption> options, int languageIndex)
        {
            var positional = ArgParser.Parse(args, options);
            var language = options[languageIndex];
            if (language.Defined)
            {
                TranslationSource.Instance.CurrentCulture = new CultureInfo(language.Value);
            }
            return positional;
        }
    }
}
