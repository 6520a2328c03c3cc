/*
 * Holds a pointer to a native clipper and frees it on explicit Dispose. Dispose(false) does
 * nothing, so the native object is released only when Dispose is called.
 */
using System;
using Wellemex.PolygonClipping;

namespace Wellemex.Wrappers.PolygonClipping
{
    /// <inheritdoc/>
    public partial class PolygonClipper : IPolygonClipper, IDisposable
    {
        
        protected IntPtr _nativePtr;
        
        public IntPtr GetNativePtr()
        {
            return this._nativePtr;
        }
        
        private unsafe void __Dispose()
        {
            if (this._nativePtr != IntPtr.Zero)
            {
                // Frees the native block with a size of 8 bytes, then zeroes the pointer so that a
                // second Dispose skips the deletion.
                NativeMethods.Delete(this._nativePtr.ToPointer(), 8UL);
                this._nativePtr = IntPtr.Zero;
            }
        }
        
        /// <summary>
        /// <para>Releases the managed and unmanaged resources used.</para>
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.__Dispose();
            }
        }
        
        /// <summary>
        /// <para>Releases the managed and unmanaged resources used.</para>
        /// </summary>
        public void Dispose()
        {
            this.Dispose(disposing: true);
            global::System.GC.SuppressFinalize(this);
        }
    }
}
