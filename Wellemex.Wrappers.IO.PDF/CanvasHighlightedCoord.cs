/*
 * Wraps a small native coordinate record whose first int field is exposed as a LineOrientation
 * enum. Disposal only frees the record's memory with delete; no native destructor is called first.
 * The pointer is zeroed afterwards, so a second release does nothing.
 */
using Wellemex.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed class CanvasHighlightedCoord : IDisposable
    {
        private IntPtr _nativePtr;
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
        private unsafe void CloseHandle()
        {
            if (_nativePtr != System.IntPtr.Zero)
            {
                // Only the memory is freed here. Nothing else is released, because no destructor
                // call comes first.
                NativePInvoke.delete(_nativePtr.ToPointer(), 40u);
                _nativePtr = System.IntPtr.Zero;
            }
        }
        private unsafe void CloseHandleManaged()
        {
            if (_nativePtr != System.IntPtr.Zero)
            {
                NativePInvoke.delete(_nativePtr.ToPointer(), 40u);
                _nativePtr = System.IntPtr.Zero;
            }
        }
        /// <summary>
        /// Casts between the int stored at the start of the native record and Orientation. A stored
        /// value outside the enum's named members still converts, but it comes out as an unnamed
        /// Orientation value.
        /// </summary>
        public unsafe Orientation LineOrientation
        {
            get
            {
                // Dereferences the pointer without a check, so this is only valid before Dispose.
                return (Orientation)(*(int*)_nativePtr.ToPointer());
            }
            set
            {
                *(int*)_nativePtr.ToPointer() = ((int)(value));
            }
        }
        ~CanvasHighlightedCoord()
        {
            Dispose(false);
        }
        protected void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                CloseHandleManaged();
            }
            else
            {
                CloseHandle();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // With finalization suppressed, an explicitly disposed object is not released again.
            GC.SuppressFinalize(this);
        }
    }
}
