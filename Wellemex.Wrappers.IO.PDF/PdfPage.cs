/*
 * Wraps a native PDF page by raw pointer, which PdfDocument.Add reads through GetNativePtr.
 * Explicit Dispose and the finalizer route to separate release methods in the usual disposal
 * pattern.
 */
using Wellemex.IO.PDF;
using Wellemex.Wrappers.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed partial class PdfPage : IDisposable
    {
        /// <summary>
        /// PdfDocument.Add reads this address through GetNativePtr to append the page natively.
        /// </summary>
        private IntPtr _nativePtr;
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
        ~PdfPage()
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
            // Suppressing finalization after Dispose stops a second release path from running.
            GC.SuppressFinalize(this);
        }
    }
}
