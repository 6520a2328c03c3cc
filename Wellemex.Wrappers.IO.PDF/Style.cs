/*
 * Wraps a native style object and exposes its padding as a Thickness. The get and set accessors go
 * through native routines that receive the style pointer typed as a Thickness pointer. Disposal
 * follows the explicit and finalizer split used by the other wrappers.
 */
using Wellemex.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed partial class Style : IDisposable
    {
        protected IntPtr _nativePtr;
        /// <summary>
        /// Records whether this wrapper is responsible for the native style.
        /// </summary>
        protected bool _isOwner;
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
        public unsafe Thickness Padding
        {
            get
            {
                // The style address is passed as a Thickness pointer, and the native routine
                // returns the padding by value.
                return NativePInvoke.StyleGetPadding((Wellemex.IO.PDF.Thickness*)_nativePtr.ToPointer());
            }
            set
            {
                // Passes the new Thickness together with the same reinterpreted style pointer so
                // the native routine can store it.
                NativePInvoke.StyleSetPadding(value, (Wellemex.IO.PDF.Thickness*)_nativePtr.ToPointer());
            }
        }
        ~Style()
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
            // Suppresses finalization so an explicitly disposed style is not released a second
            // time.
            GC.SuppressFinalize(this);
        }
    }
}
