/*
 * Wraps one LandXml entity, either a model object to export or an entity found in a file to
 * import, along with the display data the dialogs bind to. The first constructor serves export and
 * sets MdtObject, and the second serves import and sets Locator. Import converts the located
 * entity into a surface, horizontal or vertical alignment file at a given path. Export writes
 * MdtObject through a serializer, and both choose their action by entity type.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Translations;
using Wellemex.App.Editor.ViewModels;
using Wellemex.Wrappers.Alignments;
using Wellemex.Wrappers.Formats.LandXml;
using Wellemex.Wrappers.Surfaces;

namespace Wellemex.App.Editor.LandXml
{
    public class LandXmlItem : ViewModelBase
    {
        /// <summary>
        /// Set by both constructors, but Import reads Locator.Entity instead, so Import needs an
        /// item built from a locator.
        /// </summary>
        private LAND_XML_ENTITY Entity;

        [ReactiveUI.Fody.Helpers.Reactive()]
        public bool IsActive { get; set; } = false;

        public string Type => EntityTypeToString(Entity);

        [ReactiveUI.Fody.Helpers.Reactive()]
        public string Name { get; set; }

        [ReactiveUI.Fody.Helpers.Reactive()]
        public string Output { get; set; }

        public FileDescriptor Extension => ExtensionFromEntityType(Entity);
        
        public XmlItemLocator Locator { get; private set; }

        public object MdtObject { get; private set; }

        public LandXmlItem(string landXmlName, LAND_XML_TYPES type, object mdtObj)
        {
            // Export-side items start active, so the export controller writes every item unless
            // the dialog clears it.
            IsActive = true;
            // LAND_XML_TYPES.All translates to None, for which Type is empty, Extension is null
            // and Export returns false.
            Entity = LandXmlTypes.TranslateEnum(type);
            MdtObject = mdtObj;
            Name = landXmlName;
        }

        public LandXmlItem(XmlItemLocator locator)
        {
            IsActive = true;
            Locator = locator;
            Entity = locator.Entity;
            // An unnamed entity shows its parent's name instead.
            Name = string.IsNullOrEmpty(Locator.Name) ? Locator.ParentName : Locator.Name;
        }

        private string EntityTypeToString(LAND_XML_ENTITY type)
        {
            switch (type)
            {
                case LAND_XML_ENTITY.Surface:
                    return TranslationSource.Instance["Surface"];

                case LAND_XML_ENTITY.Alignment:
                    return TranslationSource.Instance["HorizontalAlignment"];

                case LAND_XML_ENTITY.Profile:
                    return TranslationSource.Instance["VerticalAlignment"];

                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds the filter for the save dialog during import: surfaces use .srf, and alignments
        /// use the extensions from FileExtension.
        /// </summary>
        private FileDescriptor ExtensionFromEntityType(LAND_XML_ENTITY type)
        {
            switch(type)
            {
                case LAND_XML_ENTITY.Surface:
                    return new FileDescriptor
                    {
                        Description = TranslationSource.Instance["Surface"],
                        Extensions = ".srf"
                    };
                case LAND_XML_ENTITY.Alignment:
                    return new FileDescriptor
                    {
                        Description = TranslationSource.Instance["HorizontalAlignment"],
                        Extensions = FileExtension.HorizontalAlignment
                    };
                case LAND_XML_ENTITY.Profile:
                    return new FileDescriptor
                    {
                        Description = TranslationSource.Instance["VerticalAlignment"],
                        Extensions = FileExtension.VerticalAlignment
                    };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true only when the deserializer reports E_Ok. Surfaces are written as SRF,
        /// horizontal alignments as EJE and profiles as RAS.
        /// </summary>
        public bool Import(LandXmlDeserializer deserializer, string path)
        {
            switch(Locator.Entity)
            {
                case LAND_XML_ENTITY.Surface:
                    {
                        return deserializer.DeserializeSurface(Locator, path, Surface.FILE_FORMAT.SRF) == LandXmlDeserializer.ERROR_CODE.E_Ok;
                    }
                case LAND_XML_ENTITY.Alignment:
                    {
                        return deserializer.DeserializeAlignment(Locator, path, Alignment.FILE_FORMATS.EJE) == LandXmlDeserializer.ERROR_CODE.E_Ok;
                    }
                case LAND_XML_ENTITY.Profile:
                    {
                        return deserializer.DeserializeVerticalAlignment(Locator, path, VerticalAlignment.FILE_FORMAT.RAS) == LandXmlDeserializer.ERROR_CODE.E_Ok;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// MdtObject is cast to the type that matches Entity, so a mismatched object throws
        /// InvalidCastException. Alignments and profiles pass Name for both name arguments.
        /// </summary>
        public bool Export(LandXmlSerializer serializer)
        {
            switch(Entity)
            {
                case LAND_XML_ENTITY.Surface:
                    return serializer.SerializeSurface(Name, (Surface)MdtObject);

                case LAND_XML_ENTITY.Alignment:
                    return serializer.SerializeAlignment(Name, Name, (Alignment)MdtObject);

                case LAND_XML_ENTITY.Profile:
                    return serializer.SerializeVerticalAlignment(Name, Name, (VerticalAlignment)MdtObject);
                default:
                    return false;
            }
        }
    }
}
