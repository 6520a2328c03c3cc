/*
 * Reports which kinds of road data a .txl file holds and converts a chosen kind into a target
 * file. InternalGetData lists the entities found in the file, each named after the file, and
 * Import converts one of those entities by its type through TxlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TcpTunnelManager.Core.Formats;

namespace TcpTunnelProjectImporter.TxlImporter
{
    public class TxlImport : ImportFormatBase
    {
        public override string FormatFileExtension { get { return ".txl"; } }

        public override string FormatFileDescription { get { return "Trimble xml (.txl)"; } }

        /// <summary>
        /// Every listed entity takes the file name without its extension, so a file at
        /// "data/road.txl" yields entries named "road". The two geometry entries are added whatever
        /// the file holds, so the list always has at least two entries.
        /// </summary>
        protected override List<EntityData> InternalGetData(string path)
        {
            // Create result list.
            var result = new List<EntityData>();

            // Get file name.
            var name = Path.GetFileNameWithoutExtension(path);

            // Check alignment.
            if (Wellemex.Wrappers.Formats.TxlSerializer.HasAlignment(path))
                result.Add(new EntityData { Name = name, Type = ENTITY_TYPE.ALIGNMENT });

            // Check vertical alignment.
            if (Wellemex.Wrappers.Formats.TxlSerializer.HasVerticalAlignment(path))
                result.Add(new EntityData { Name = name, Type = ENTITY_TYPE.PROFILE });

            // Check assignments.
            if (Wellemex.Wrappers.Formats.TxlSerializer.HasAssignments(path))
                result.Add(new EntityData { Name = name, Type = ENTITY_TYPE.COORDINATE_OFFSET });

            // Check sections.
            if (Wellemex.Wrappers.Formats.TxlSerializer.HasSections(path))
                result.Add(new EntityData { Name = name, Type = ENTITY_TYPE.SECTIONS });

            // Add horizontal geometry as unsupported.
            result.Add(new EntityData { Name = name, Type = ENTITY_TYPE.HORIZONTAL_GEOMETRY, Unsupported = true });

            // Add vertical geometry as unsupported.
            result.Add(new EntityData { Name = name, Type = ENTITY_TYPE.VERTICAL_GEOMETRY, Unsupported = true });

            // Return result.
            return result;
        }

        /// <summary>
        /// Returns the serializer's result as the success flag; alignments and profiles are written
        /// in the TCP file format.
        /// </summary>
        public override bool Import(string sourcePath, EntityData entity, string targetPath)
        {
            switch (entity.Type)
            {
                case ENTITY_TYPE.ALIGNMENT:
                    return Wellemex.Wrappers.Formats.TxlSerializer.DeserializeAlignment(sourcePath, targetPath, Wellemex.Wrappers.Alignments.Alignment.FILE_FORMATS.TCP);
                case ENTITY_TYPE.PROFILE:
                    return Wellemex.Wrappers.Formats.TxlSerializer.DeserializeVerticalAlignment(sourcePath, targetPath, Wellemex.Wrappers.Alignments.VerticalAlignment.FILE_FORMAT.TCP);
                case ENTITY_TYPE.SECTIONS:
                    return Wellemex.Wrappers.Formats.TxlSerializer.DeserializeSections(sourcePath, targetPath);
                case ENTITY_TYPE.COORDINATE_OFFSET:
                    return Wellemex.Wrappers.Formats.TxlSerializer.DeserializeAssignments(sourcePath, targetPath);
                // Any other type, including the horizontal and vertical geometry entries listed as
                // unsupported, is not imported and yields false.
                default:
                    return false;
            }
        }
    }
}
