/*
 * Gives LnsDocument's members access to the native profile document. Each method reaches the
 * native object through Native and passes its arguments straight to the matching native function.
 * LnsPolyline carries one polyline's layer name and colour as Polyline reads them. The instance
 * comes from CreateNewLnsDocumentInstance and is destroyed in DisposeLnsDocumentInstance only when
 * isPtrOwner is set; after disposal, Native yields a null pointer that every member would pass on.
 */
using System;
using System.Runtime.InteropServices;
using Wellemex.Wrappers.Profiles;
using NativeLnsDocument = Wellemex.Formats.Lns.LnsDocument;

namespace Wellemex.Wrappers.Formats
{
	/// <summary>
	/// A polyline of a profile document: its layer and its colour as ARGB.
	/// </summary>
	public class LnsPolyline
	{
		public string LayerName { get; }
		public int LayerColor { get; }

		public LnsPolyline(string layerName, int layerColor)
		{
			LayerName = layerName;
			LayerColor = layerColor;
		}
	}

	/// <summary>
	/// Members of LnsDocument that its other members call, over the native document.
	/// </summary>
	public partial class LnsDocument
	{
		/// <summary>
		/// This is evaluated again on each use rather than cached, so every member sees the current
		/// _NativePtr, which is zero after disposal.
		/// </summary>
		private unsafe NativeLnsDocument* Native => (NativeLnsDocument*)_NativePtr.ToPointer();

		private unsafe IntPtr CreateNewLnsDocumentInstance()
		{
			return new IntPtr(NativeLnsDocument.LnsDocument_construct_Formats_Lns_impl());
		}

		private unsafe void DisposeLnsDocumentInstance()
		{
			// A document that is not owned is left for its owner to destroy, but the pointer is
			// cleared either way.
			if (isPtrOwner)
				NativeLnsDocument.LnsDocument_destruct_Formats_Lns_impl(Native);
			_NativePtr = IntPtr.Zero;
		}

		/// <summary>
		/// Replaces the content with the file's; false, with the content unchanged, when it cannot be read.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Load(string filename)
		{
			return NativeLnsDocument.LnsDocument_load_Formats_Lns_impl(Native, filename);
		}

		/// <summary>
		/// The bool is marshalled as a single byte, the same way as Load's.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Save(string filename, LNS_VERSION version)
		{
			// The version is sent as its integer value, so LNS_VERSION must match the native
			// numbering.
			return NativeLnsDocument.LnsDocument_save_Formats_Lns_impl(Native, filename, (int)version);
		}

		private unsafe void ClearHeightLnsDocument() { NativeLnsDocument.LnsDocument_clearHeight_Formats_Lns_impl(Native); }
		private unsafe bool HasVerticalLnsDocument() { return NativeLnsDocument.LnsDocument_hasVertical_Formats_Lns_impl(Native); }
		private unsafe double HeightLnsDocument() { return NativeLnsDocument.LnsDocument_height_Formats_Lns_impl(Native); }
		private unsafe void SetHeightLnsDocument(double z) { NativeLnsDocument.LnsDocument_setHeight_Formats_Lns_impl(Native, z); }
		/// <summary>
		/// The point count is a ulong, like StreamPoints' offset and count; singular points and
		/// polylines are counted as uint.
		/// </summary>
		private unsafe ulong PointCountLnsDocument() { return NativeLnsDocument.LnsDocument_pointCount_Formats_Lns_impl(Native); }
		private unsafe void ClearPointsLnsDocument() { NativeLnsDocument.LnsDocument_clearPoints_Formats_Lns_impl(Native); }
		private unsafe uint SingularPointsCountLnsDocument() { return NativeLnsDocument.LnsDocument_singularPointsCount_Formats_Lns_impl(Native); }
		private unsafe void ClearSingularPointsLnsDocument() { NativeLnsDocument.LnsDocument_clearSingularPoints_Formats_Lns_impl(Native); }
		private unsafe void AddSingularPointLnsDocument(double pk) { NativeLnsDocument.LnsDocument_addSingularPoint_Formats_Lns_impl(Native, pk); }
		/// <summary>
		/// i is a uint index into the singular points, from 0 to SingularPointsCountLnsDocument() -
		/// 1.
		/// </summary>
		private unsafe double SingularPointLnsDocument(uint i) { return NativeLnsDocument.LnsDocument_singularPoint_Formats_Lns_impl(Native, i); }
		private unsafe uint PolylinesCountLnsDocument() { return NativeLnsDocument.LnsDocument_polylinesCount_Formats_Lns_impl(Native); }
		private unsafe void ClearPolylinesLnsDocument() { NativeLnsDocument.LnsDocument_clearPolylines_Formats_Lns_impl(Native); }

		/// <summary>
		/// Hands each point (x, y, colour) to the callback, from offset on and count points (all when 0),
		/// until it returns false; the result is false when it stopped early.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool StreamPoints(Func<double, double, uint, bool> callback, ulong offset, ulong count)
		{
			return NativeLnsDocument.LnsDocument_streamPoints_Formats_Lns_impl(Native, callback, offset, count);
		}

		/// <summary>
		/// i is an int, while PolylinesCountLnsDocument returns a uint; the index goes to the
		/// native call unchanged.
		/// </summary>
		public unsafe LnsPolyline Polyline(int i)
		{
			string layer;
			int color;
			// The native call fills both out values, and they become the returned LnsPolyline.
			NativeLnsDocument.LnsDocument_polyline_Formats_Lns_impl(Native, i, out layer, out color);
			return new LnsPolyline(layer, color);
		}

		private unsafe bool GenerateLongitudinalLnsDocument(POINT_CRITERIA criteria, double minDist, double maxDist, IntPtr longitudinal)
		{
			// The enum cast maps by numeric value, so POINT_CRITERIA must keep the native enum's
			// values. longitudinal must point to a native Longitudinal, which receives the result.
			return NativeLnsDocument.LnsDocument_generateLongitudinal_Formats_Lns_impl(Native, (NativeLnsDocument.POINT_CRITERIA)criteria, minDist, maxDist, (Wellemex.Profiles.Longitudinal*)longitudinal.ToPointer());
		}

		private unsafe bool GenerateLongitudinalRadialLnsDocument(double centerX, double centerY, double minDistFromCenter, double maxDistFromCenter, double minAngularDist_rads, bool close, IntPtr longitudinal)
		{
			// This overload passes 0 for both minLength and maxLength, so those two limits are
			// left to the native call's handling of 0.
			return GenerateLongitudinalRadialLnsDocument(centerX, centerY, minDistFromCenter, maxDistFromCenter, minAngularDist_rads, 0, 0, close, longitudinal);
		}

		private unsafe bool GenerateLongitudinalRadialLnsDocument(double centerX, double centerY, double minDistFromCenter, double maxDistFromCenter, double minAngularDist_rads, double minLength, double maxLength, bool close, IntPtr longitudinal)
		{
			// close and the length limits go through unchanged; the bool result is the native
			// call's.
			return NativeLnsDocument.LnsDocument_generateLongitudinalRadial_Formats_Lns_impl(Native, centerX, centerY, minDistFromCenter, maxDistFromCenter, minAngularDist_rads, minLength, maxLength, close, (Wellemex.Profiles.Longitudinal*)longitudinal.ToPointer());
		}
	}
}
