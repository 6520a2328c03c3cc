using System;
using System.Collections.Generic;
using System.Linq;

namespace TcpTunnelManager.Core.Formats
{
    /// <summary>
    /// The import formats the program registered at start.
    /// </summary>
    public static class FormatDatabase
    {
        private static readonly List<IImportFormat> formats = new List<IImportFormat>();

        public static void Register(IImportFormat format)
        {
            formats.Add(format);
        }

        /// <summary>
        /// File dialog filter, one "description|*.ext" pair per format; empty when none is registered.
        /// </summary>
        public static string ImportableFileFilters()
        {
            return string.Join("|", formats.Select(f => f.FormatFileDescription + "|*" + f.FormatFileExtension));
        }

        public static IImportFormat GetImporterForExtension(string ext)
        {
            return formats.FirstOrDefault(f => string.Equals(f.FormatFileExtension, ext, StringComparison.OrdinalIgnoreCase));
        }
    }
}
