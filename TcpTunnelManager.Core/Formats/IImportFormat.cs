using System.Collections.Generic;

namespace TcpTunnelManager.Core.Formats
{
    /// <summary>
    /// A source file format the importer reads: lists the entities of a file and imports one of them.
    /// </summary>
    public interface IImportFormat
    {
        string FormatFileExtension { get; }
        string FormatFileDescription { get; }
        IEnumerable<EntityData> GetData(string filename);
        bool Import(string sourcePath, EntityData entity, string targetPath);
    }
}
