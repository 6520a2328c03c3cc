/*
 * Owns a native canvas-layer object through a raw pointer and releases it by running the native
 * destructor and then delete. Both release methods do the same work and zero the pointer, so it
 * makes no difference which one a Dispose path picks, and repeated calls do nothing after the
 * first.
 */
using Wellemex.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed partial class CanvasLayer : IDisposable
    {
        /// <summary>
        /// Zero once released; both release methods test this before touching native memory.
        /// </summary>
        private IntPtr _nativePtr;
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
        private unsafe void CloseHandle()
        {
            if (_nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.CanvasLayer* p = (Wellemex.IO.PDF.CanvasLayer*)_nativePtr.ToPointer();
                if (p != null)
                {
                    // The destructor runs while the memory is still allocated; delete then frees
                    // it.
                    NativePInvoke.CanvasLayer_Dtor(p);
                    NativePInvoke.delete(p, 296u);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        private unsafe void CloseHandleManaged()
        {
            if (_nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.CanvasLayer* p = (Wellemex.IO.PDF.CanvasLayer*)_nativePtr.ToPointer();
                if (p != null)
                {
                    NativePInvoke.CanvasLayer_Dtor(p);
                    NativePInvoke.delete(p, 296u);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        ~CanvasLayer()
        {
            Dispose(false);
        }
        protected void Dispose(bool fDisposing)
        {
            // Here the explicit path calls CloseHandle and the finalizer path calls
            // CloseHandleManaged. Since the two bodies are identical, the result is the same
            // either way.
            if (fDisposing)
            {
                CloseHandle();
            }
            else
            {
                CloseHandleManaged();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose, suppressing finalization means the layer is not released
            // a second time.
            GC.SuppressFinalize(this);
        }
    }
}
