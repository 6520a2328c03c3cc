/*
 * Holds a raw pointer to a native PDF block and gives internal code a typed PdfBlock pointer for
 * it. The PdfBlock wrapper creates one through its block-specific constructor overloads. Disposal
 * follows the same explicit and finalizer split as the other wrappers.
 */
using Wellemex.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed partial class NativePdfBlockPtr : IDisposable
    {
        private IntPtr _nativePtr;
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
        /// <summary>
        /// Reinterprets the stored address as a PdfBlock pointer without conversion, so whatever
        /// block kind was stored is read through the PdfBlock type.
        /// </summary>
        internal unsafe Wellemex.IO.PDF.PdfBlock* ToNativePtr()
        {
            return ((Wellemex.IO.PDF.PdfBlock*)_nativePtr.ToPointer());
        }
        ~NativePdfBlockPtr()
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
            // Keeps the finalizer from releasing again after Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
