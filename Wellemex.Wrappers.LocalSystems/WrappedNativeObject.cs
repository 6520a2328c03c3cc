/*
 * Wraps a native pointer and tracks whether this wrapper owns it. Subclasses supply allocation and
 * release. AllocateNativeObject takes ownership of a fresh pointer, while PointToObject first
 * frees any owned pointer and then borrows the caller's. Dispose frees only an owned, non-null
 * pointer and then clears the field.
 */
using System;
using System.Runtime.InteropServices;


namespace Wellemex.Wrappers.LocalSystems
{
    public abstract class WrappedNativeObject : IDisposable
    {
        private void CheckedReleaseNativeObject()
        {
            // A borrowed pointer is never released here. The field is cleared in every case, so a
            // second Dispose does nothing.
            if (ownsMemory && (_NativePtr != IntPtr.Zero))
                ReleaseNativeObject(_NativePtr);
            _NativePtr = IntPtr.Zero;
        }

        bool ownsMemory;
        protected IntPtr _NativePtr;

        protected abstract IntPtr InternalAllocNativeObject();
        protected abstract void ReleaseNativeObject(IntPtr ptr);

        protected void AllocateNativeObject()
        {
            _NativePtr = this.InternalAllocNativeObject();
            // If the subclass returns null, ownership stays false, so disposal will not release
            // anything.
            ownsMemory = (_NativePtr != IntPtr.Zero);
        }

        protected void PointToObject(IntPtr ptr)
        {
            if (ownsMemory && (_NativePtr != IntPtr.Zero))
            {
                ReleaseNativeObject(_NativePtr);
            }
            _NativePtr = ptr;
            ownsMemory = false;
        }

        public WrappedNativeObject()
        {
            ownsMemory = false;
            _NativePtr = IntPtr.Zero;
        }

        public IntPtr GetNativePtr()
        {
            return _NativePtr;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The pointer is released only on explicit disposal. A call with false frees nothing.
            if (disposing)
            {
                this.CheckedReleaseNativeObject();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
