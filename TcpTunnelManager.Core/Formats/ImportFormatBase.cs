using System.Collections.Generic;

namespace TcpTunnelManager.Core.Formats
{
    /// <summary>
    /// Base of the import formats: a file that cannot be read lists no entities.
    /// </summary>
    public abstract class ImportFormatBase : IImportFormat
    {
        public abstract string FormatFileExtension { get; }
        public abstract string FormatFileDescription { get; }

        protected abstract List<EntityData> InternalGetData(string filename);

        public abstract bool Import(string sourcePath, EntityData entity, string targetPath);

        public IEnumerable<EntityData> GetData(string filename)
        {
            try
            {
                return InternalGetData(filename) ?? new List<EntityData>();
            }
            catch
            {
                return new List<EntityData>();
            }
        }
    }
}
