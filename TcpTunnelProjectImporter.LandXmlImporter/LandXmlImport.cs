/*
 * Lists the importable items of a LandXml file and converts a chosen one into an alignment file.
 * InternalGetData turns each entity found by the deserializer into an EntityData, keeps its
 * locator in ImporterMetadata, and then adds four entries named after the file, all marked
 * unsupported. Import later casts that metadata back to a locator. It writes horizontal alignments
 * as TXT_II and vertical ones as TXT, and returns false for any other type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wellemex.Wrappers.Alignments;
using Wellemex.Wrappers.Formats.LandXml;
using TcpTunnelManager.Core.Formats;

namespace TcpTunnelProjectImporter.LandXmlImporter
{
    public class LandXmlImport : ImportFormatBase
    {
        public override string FormatFileExtension => ".xml";

        public override string FormatFileDescription => "LandXml (.xml)";

        /// <summary>
        /// Alignments become horizontal and profiles vertical; every other entity kind maps to
        /// UNKNOWN, which MapXmlItemLocator then flags as unsupported.
        /// </summary>
        ENTITY_TYPE MapXmlItemType(LAND_XML_ENTITY type)
        {
            switch (type)
            {
                case LAND_XML_ENTITY.Alignment: return ENTITY_TYPE.HORZ_ALIGN;
                case LAND_XML_ENTITY.Profile: return ENTITY_TYPE.VERT_ALIGN;
                default: return ENTITY_TYPE.UNKNOWN;
            }
        }

        /// <summary>
        /// When the locator's own name is null or empty, its ParentName is used instead, so a
        /// nameless profile is listed under its parent's name.
        /// </summary>
        EntityData MapXmlItemLocator(XmlItemLocator locator)
        {
            return new EntityData()
            {
                Type = MapXmlItemType(locator.Entity),
                Unsupported = MapXmlItemType(locator.Entity) == ENTITY_TYPE.UNKNOWN,
                Name = string.IsNullOrEmpty(locator.Name)
                    ? locator.ParentName
                    : locator.Name,
                ImporterMetadata = locator
            };
        }

        protected override List<EntityData> InternalGetData(string filename)
        {
            var locators = new LandXmlDeserializer(filename).FindEntities();
            // A null result gives an empty list, so the four file-named entries are left out as
            // well.
            if (locators == null)
                return new List<EntityData>();

            var result = locators.Select(MapXmlItemLocator).ToList();

            var name = Path.GetFileNameWithoutExtension(filename);
            // These entries take the file name without extension, so "site.xml" gives "site", and
            // they carry no ImporterMetadata.
            var entity = new EntityData() {
                Name = name, Type = ENTITY_TYPE.TUNNEL,
                Unsupported = true
            };
            result.Add(entity);
            entity = new EntityData() {
                Name = name, Type = ENTITY_TYPE.TUNNEL_HW,
                Unsupported = true
            };
            result.Add(entity);
            entity = new EntityData() {
                Name = name, Type = ENTITY_TYPE.SURF,
                Unsupported = true
            };
            result.Add(entity);
            entity = new EntityData() {
                Name = name, Type = ENTITY_TYPE.SURF_FACTORY,
                Unsupported = true
            };
            result.Add(entity);

            return result;
        }

        public override bool Import(string sourcePath, EntityData entity, string targetPath)
        {
            var deserializer = new LandXmlDeserializer(sourcePath);
            // The metadata is the locator that MapXmlItemLocator stored, and the deserializer uses
            // it to find the entity in the source file.
            var metadata = (XmlItemLocator)entity.ImporterMetadata;
            switch (entity.Type)
            {
                case ENTITY_TYPE.HORZ_ALIGN:
                    // Success means the deserializer returned E_Ok; any other error code gives
                    // false.
                    return deserializer.DeserializeAlignment(metadata, targetPath, Alignment.FILE_FORMATS.TXT_II) == LandXmlDeserializer.ERROR_CODE.E_Ok;
                case ENTITY_TYPE.VERT_ALIGN:
                    return deserializer.DeserializeVerticalAlignment(metadata, targetPath, VerticalAlignment.FILE_FORMAT.TXT) == LandXmlDeserializer.ERROR_CODE.E_Ok;
                default: return false;
            }
        }
    }
}
