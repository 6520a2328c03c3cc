namespace Wellemex.Wrappers.Formats.LandXml {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Wellemex.Wrappers.Alignments;
	using Wellemex.Wrappers.Surfaces;

	/// <summary>
	/// Kind of a LandXML entity, the first int of a native locator.
	/// </summary>
	public enum LAND_XML_ENTITY : int {
		None = 0,
		Surface = 1,
		Alignment = 2,
		Profile = 3,
	}

	public partial class XmlItemLocator {
		public LAND_XML_ENTITY Entity {
			get { return Parent; }
		}

		/// <summary>
		/// The entity's name; a profile may have none.
		/// </summary>
		public unsafe string Name {
			get { return Wellemex.Wrappers.Formats.LandXml.Module1.XmlItemLocator_Name((Wellemex.Formats.LandXml.XmlItemLocator*)_NativePtr.ToPointer()); }
		}

		/// <summary>
		/// Name of the element holding the entity: the alignment of a profile, the collection of an
		/// alignment or surface.
		/// </summary>
		public unsafe string ParentName {
			get { return Wellemex.Wrappers.Formats.LandXml.Module1.XmlItemLocator_ParentName((Wellemex.Formats.LandXml.XmlItemLocator*)_NativePtr.ToPointer()); }
		}
	}

	/// <summary>
	/// File-based form: reads the LandXML file at the given path and writes located entities to
	/// files in the editor's formats. A locator stays usable with another deserializer of the same file.
	/// </summary>
	public partial class LandXmlDeserializer {
		public unsafe LandXmlDeserializer(string path) {
			_NativePtr = new IntPtr(Wellemex.Wrappers.Formats.LandXml.Module1.LandXmlDeserializer_Create(path));
		}

		/// <summary>
		/// The surfaces, alignments and profiles of the file in document order; null when there are none
		/// or the file cannot be read.
		/// </summary>
		public unsafe IEnumerable<XmlItemLocator> FindEntities() {
			var locators = Wellemex.Wrappers.Formats.LandXml.Module1.FindEntities((Wellemex.Formats.LandXml.LandXmlDeserializer*)_NativePtr.ToPointer());
			if (locators.Count == 0) {
				return null;
			}
			return locators.Select(locator => new XmlItemLocator(locator)).ToList();
		}

		public unsafe LandXmlDeserializer.ERROR_CODE DeserializeSurface(XmlItemLocator surfaceLocator, string path, Surface.FILE_FORMAT format) {
			return (LandXmlDeserializer.ERROR_CODE)Wellemex.Wrappers.Formats.LandXml.Module1.DeserializeSurfaceToFile((Wellemex.Formats.LandXml.LandXmlDeserializer*)_NativePtr.ToPointer(), Locator(surfaceLocator), path, (int)format);
		}

		public unsafe LandXmlDeserializer.ERROR_CODE DeserializeAlignment(XmlItemLocator alignLocator, string path, Alignment.FILE_FORMATS format) {
			return (LandXmlDeserializer.ERROR_CODE)Wellemex.Wrappers.Formats.LandXml.Module1.DeserializeAlignmentToFile((Wellemex.Formats.LandXml.LandXmlDeserializer*)_NativePtr.ToPointer(), Locator(alignLocator), path, (int)format);
		}

		public unsafe LandXmlDeserializer.ERROR_CODE DeserializeVerticalAlignment(XmlItemLocator alignLocator, string path, VerticalAlignment.FILE_FORMAT format) {
			return (LandXmlDeserializer.ERROR_CODE)Wellemex.Wrappers.Formats.LandXml.Module1.DeserializeVerticalAlignmentToFile((Wellemex.Formats.LandXml.LandXmlDeserializer*)_NativePtr.ToPointer(), Locator(alignLocator), path, (int)format);
		}

		static unsafe Wellemex.Formats.LandXml.XmlItemLocator* Locator(XmlItemLocator locator) {
			return locator == null ? null : (Wellemex.Formats.LandXml.XmlItemLocator*)locator.GetNativePtr().ToPointer();
		}
	}
}
