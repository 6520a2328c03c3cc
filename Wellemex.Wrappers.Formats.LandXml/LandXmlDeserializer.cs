/*
 * Managed wrappers hold pointers to a native LandXML item locator and a native deserializer, and
 * forward calls to native functions in Module1. A caller passes an XmlItemLocator and a wrapped
 * Surface, Alignment or VerticalAlignment to a Deserialize method. That method unwraps each native
 * pointer, calls the matching native function and casts its int result to ERROR_CODE. Both classes
 * free native memory only through Dispose(true), so callers must call Dispose.
 */
namespace Wellemex.Wrappers.Formats.LandXml {
	using System;
	using System.Runtime.InteropServices;

	using Wellemex.Wrappers.Alignments;
	using Wellemex.Wrappers.Surfaces;

	public partial class XmlItemLocator : IDisposable {
		/// <summary>
		/// Pointer passed to the constructor; Dispose frees the memory it points to through
		/// Module1.delete.
		/// </summary>
		private IntPtr _NativePtr;

		public unsafe LAND_XML_ENTITY Parent {
			get {
				// Reads the first int at the native address as the entity kind, so the pointer
				// must still be valid and not yet disposed.
				return (LAND_XML_ENTITY)(*(int*)(_NativePtr.ToPointer()));
			}
		}

		public IntPtr GetNativePtr() {
			return _NativePtr;
		}

		/// <summary>
		/// Stores the pointer without copying the native object; disposing this wrapper deletes
		/// that object.
		/// </summary>
		public XmlItemLocator(IntPtr nativeLocator) {
			_NativePtr = nativeLocator;
		}

		private unsafe void DeleteNative() {
			Wellemex.Wrappers.Formats.LandXml.Module1.delete(_NativePtr.ToPointer(), 2056ul);
		}

		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing) {
			if ((disposing)) {
				Wellemex.Wrappers.Formats.LandXml.Module1.delete(_NativePtr.ToPointer(), 2056ul);
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class LandXmlDeserializer : IDisposable {
		/// <summary>
		/// Values mirror the native result codes: 1 means success (E_Ok is an alias), 0 is a
		/// generic failure and each negative value names a specific error.
		/// </summary>
		public enum ERROR_CODE : int {
			SUCCESS = 1,
			E_Ok = SUCCESS,
			FAILED = 0,
			PARSE_ERROR = -1,
			IMPORT_FAILED = -2,
			MULTIPLE_ROTATIONS = -3,
			MULTIPLE_ROTATION_CENTERS = -4,
			FILE_WRITE_ERROR = -5,
			NO_ENTITIES_FOUND = -6,
		}

		protected IntPtr _NativePtr;

		public IntPtr GetNativePtr() {
			return _NativePtr;
		}

		private unsafe void ReleaseNative() {
			Wellemex.Formats.LandXml.LandXmlDeserializer* nativeDeserializer = (Wellemex.Formats.LandXml.LandXmlDeserializer*)(_NativePtr.ToPointer());
			// A null native pointer skips both calls, so releasing an empty wrapper does nothing.
			if (nativeDeserializer != null) {
				// Destroy runs before delete so the native object is torn down before its memory
				// is freed.
				Wellemex.Wrappers.Formats.LandXml.Module1.LandXmlDeserializer_Destroy(nativeDeserializer);
				Wellemex.Wrappers.Formats.LandXml.Module1.delete(nativeDeserializer, 8ul);
			}
		}

		public unsafe LandXmlDeserializer.ERROR_CODE DeserializeSurface(Wellemex.Wrappers.Formats.LandXml.XmlItemLocator surfaceLocator, ref Surface surface) {
			// A null surface returns FAILED before any native pointer is read.
			if (object.ReferenceEquals(surface, null)) {
				return ERROR_CODE.FAILED;
			}
			void* nativeDeserializer = _NativePtr.ToPointer();
			Wellemex.Formats.LandXml.XmlItemLocator* nativeLocator;
			Wellemex.Surfaces.Surface* nativeSurface;
			IntPtr locatorPtr;

			IntPtr surfacePtr = surface.GetNativePtr();
			nativeSurface = (Wellemex.Surfaces.Surface*)(surfacePtr.ToPointer());
			locatorPtr = surfaceLocator.GetNativePtr();
			nativeLocator = (Wellemex.Formats.LandXml.XmlItemLocator*)(locatorPtr.ToPointer());
			// The native int is cast directly, so a code outside the listed members comes back as
			// an unnamed enum value.
			return (LandXmlDeserializer.ERROR_CODE)Wellemex.Wrappers.Formats.LandXml.Module1.DeserializeSurface((Wellemex.Formats.LandXml.LandXmlDeserializer*)nativeDeserializer, nativeLocator, nativeSurface);
		}

		public unsafe LandXmlDeserializer.ERROR_CODE DeserializeAlignment(Wellemex.Wrappers.Formats.LandXml.XmlItemLocator alignLocator, Alignment align) {
			void* nativeDeserializer = _NativePtr.ToPointer();
			Wellemex.Alignments.Alignment* nativeAlign;
			IntPtr locatorPtr;

			IntPtr alignPtr = align.GetNativePtr();
			nativeAlign = (Wellemex.Alignments.Alignment*)(alignPtr.ToPointer());
			locatorPtr = alignLocator.GetNativePtr();
			return (LandXmlDeserializer.ERROR_CODE)Wellemex.Wrappers.Formats.LandXml.Module1.DeserializeAlignment((Wellemex.Formats.LandXml.LandXmlDeserializer*)nativeDeserializer, (Wellemex.Formats.LandXml.XmlItemLocator*)(locatorPtr.ToPointer()), nativeAlign);
		}

		public unsafe LandXmlDeserializer.ERROR_CODE DeserializeVerticalAlignment(Wellemex.Wrappers.Formats.LandXml.XmlItemLocator alignLocator, VerticalAlignment valign) {
			void* nativeDeserializer = _NativePtr.ToPointer();
			Wellemex.Alignments.VerticalAlignment* nativeValign;
			IntPtr locatorPtr;

			IntPtr valignPtr = valign.GetNativePtr();
			nativeValign = (Wellemex.Alignments.VerticalAlignment*)(valignPtr.ToPointer());
			locatorPtr = alignLocator.GetNativePtr();
			return (LandXmlDeserializer.ERROR_CODE)Wellemex.Wrappers.Formats.LandXml.Module1.DeserializeVerticalAlignment((Wellemex.Formats.LandXml.LandXmlDeserializer*)nativeDeserializer, (Wellemex.Formats.LandXml.XmlItemLocator*)(locatorPtr.ToPointer()), nativeValign);
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing) {
			// Only an explicit Dispose call releases native memory; with disposing false nothing
			// is freed.
			if ((disposing)) {
				ReleaseNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
