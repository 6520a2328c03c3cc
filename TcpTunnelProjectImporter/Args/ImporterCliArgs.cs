/*
 * Describes the importer's command-line options as a list of CliOption entries, and
 * OptionPositions gives each option's index in that list.
 */
using System.Collections.Generic;
using TcpTunnelManager.Core.Args;

namespace TcpTunnelProjectImporter.Args
{

    static class ImporterCliArgs
    {

        private const string LangFlag = "lang";
        private const string LangOption = "language";
        /// <summary>
        /// A new list is built on every read, so changing the returned list does not affect later
        /// reads.
        /// </summary>
        public static IList<CliOption> Options
        {
            get
            {
                return new List<CliOption>() // WARNING - Order must be consistent with OptionPositions below!
                {
                    new CliOption(LangFlag, LangOption, true, true)
                };
            }
        }

        public static class OptionPositions
        {
            /// <summary>
            /// Index of the language option in Options; it must match that option's place in the
            /// list.
            /// </summary>
            public const int Lang = 0;
        }

    }

}
