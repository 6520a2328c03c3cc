/*
 * Holds a native point filter cache handle in _NativePtr and releases it through
 * DisposePointFilterCacheInstance when Dispose is called.
 */
using System;
using System.Runtime.InteropServices;

namespace Wellemex.Wrappers.Formats
{
	public partial class PointFilterCache : IDisposable
	{
		protected IntPtr _NativePtr;
		public IntPtr GetNativePtr() { return _NativePtr; }
		
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) this.DisposePointFilterCacheInstance();
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
