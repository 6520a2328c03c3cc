/*
 * Wraps a native LNS document in a managed IDisposable class. Each public method forwards to a
 * matching helper that works on the native handle held in _NativePtr. An instance either creates
 * that handle itself or wraps one passed in. The Generate methods create a fresh Longitudinal,
 * pass its native pointer to the native generator to fill, and return it only on success. On
 * failure they dispose it and return null.
 */
using System;
using System.Runtime.InteropServices;
using Wellemex.Wrappers.Profiles;

namespace Wellemex.Wrappers.Formats
{
	public partial class LnsDocument : IDisposable
	{
		public enum LNS_VERSION {
		  kLNS,
		  kLNS1
		}		
		
		public enum POINT_CRITERIA {
		  kMax,
		  kAverage,
		  kMin
		}
		
		protected IntPtr _NativePtr;
		/// <summary>
		/// Set to true only by the parameterless constructor, which creates the handle; the
		/// pointer-taking constructor sets it to false.
		/// </summary>
		private bool isPtrOwner;
		public IntPtr GetNativePtr() { return _NativePtr; }
		
		/// <summary>
		/// Wraps an existing native pointer without creating one, such as a profile of a
		/// TrsDocument, so Dispose leaves it to its owner.
		/// </summary>
		public LnsDocument(IntPtr native)
		{
			_NativePtr = native;
			isPtrOwner = false;
		}
		
		public LnsDocument()
		{
			// The handle is created here, so this instance is marked as its owner.
			_NativePtr = CreateNewLnsDocumentInstance();
			isPtrOwner = true;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Save(
		  string filename)
		{
			// Passes kLNS as the version to the two-argument overload.
			return this.Save(filename, LNS_VERSION.kLNS);
		}
		
		public void ClearHeight()
		{
			this.ClearHeightLnsDocument();
			
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasVertical()
		{
			return this.HasVerticalLnsDocument();
			
		}
		
		public double Height()
		{
			return this.HeightLnsDocument();
			
		}
		
		public void SetHeight(
		  double z)
		{
			this.SetHeightLnsDocument(z);
			
		}

		public int PointCount()
		{
			return (int)this.PointCountLnsDocument();
			
		}
		
		public void ClearPoints()
		{
			this.ClearPointsLnsDocument();
			
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool StreamPoints(Func<double, double, uint, bool> callback, ulong offset)
		{
			// Both shorter overloads pass zero for every argument they leave out, so streaming
			// with no offset starts at offset 0.
			return StreamPoints(callback, offset, 0);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool StreamPoints(Func<double, double, uint, bool> callback)
		{
			return StreamPoints(callback, 0, 0);
		}
		
		public int SingularPointsCount()
		{
			return (int)this.SingularPointsCountLnsDocument();
			
		}
		
		public void ClearSingularPoints()
		{
			this.ClearSingularPointsLnsDocument();
			
		}
		
		public void AddSingularPoint(
		  double pk)
		{
			this.AddSingularPointLnsDocument(pk);
			
		}
		
		public double SingularPoint(
		  int i)
		{
			// In the default unchecked context a negative i wraps through the cast, so -1 is
			// passed as 4294967295.
			return this.SingularPointLnsDocument((uint)i);
			
		}
		
		public int PolylinesCount()
		{
			return (int)this.PolylinesCountLnsDocument();
			
		}
		
		public void ClearPolylines()
		{
			this.ClearPolylinesLnsDocument();
			
		}

		public Longitudinal GenerateLongitudinal(
		  POINT_CRITERIA criteria,
		  double minDist,
		  double maxDist)
		{
			// The result object is created first so the native generator can write into its
			// handle.
			Longitudinal longitudinal = new Longitudinal();
			IntPtr longitudinalPtr = longitudinal.GetNativePtr();
			if (!this.GenerateLongitudinalLnsDocument(criteria, minDist, maxDist, longitudinalPtr))
			{
				// The caller receives null and gets no reference to this object, so it is released
				// here.
				longitudinal.Dispose();
				return null;
			}
			return longitudinal;
		}		
		
		public Longitudinal GenerateLongitudinalRadial(
		  double centerX,
		  double centerY,
		  double minDistFromCenter,
		  double maxDistFromCenter,
		  double minAngularDist_rads,
		  [MarshalAs(UnmanagedType.U1)] bool close)
		{
			Longitudinal longitudinal = new Longitudinal();
			IntPtr longitudinalPtr = longitudinal.GetNativePtr();
			// The angular step is in radians, and close is marshalled as a single byte.
			if (!this.GenerateLongitudinalRadialLnsDocument(centerX, centerY, minDistFromCenter, maxDistFromCenter, minAngularDist_rads, close, longitudinalPtr))
			{
				longitudinal.Dispose();
				return null;
			}
			return longitudinal;
		}		
		
		public Longitudinal GenerateLongitudinalRadial(
		  double centerX,
		  double centerY,
		  double minDistFromCenter,
		  double maxDistFromCenter,
		  double minAngularDist_rads,
		  double minLength,
		  double maxLength,
		  [MarshalAs(UnmanagedType.U1)] bool close)
		{
			Longitudinal longitudinal = new Longitudinal();
			IntPtr longitudinalPtr = longitudinal.GetNativePtr();
			// Same as the shorter overload, with minLength and maxLength passed on as well.
			if (!this.GenerateLongitudinalRadialLnsDocument(centerX, centerY, minDistFromCenter, maxDistFromCenter, minAngularDist_rads, minLength, maxLength, close, longitudinalPtr))
			{
				longitudinal.Dispose();
				return null;
			}
			return longitudinal;
		}		
		
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The native instance is released only when disposing is true, which is what the
			// public Dispose passes.
			if (disposing) this.DisposeLnsDocumentInstance();
		}
		public void Dispose()
		{
			this.Dispose(true);
			// Tells the runtime not to finalize this object once the native instance has been
			// released.
			GC.SuppressFinalize(this);
		}
	}
}
