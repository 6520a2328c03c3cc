/*
 * Owns a native PDF document and adds pages to it by native pointer. Add passes a PdfPage
 * wrapper's raw pointer to a native add routine. Disposal runs the native destructor on the
 * document pointer, reinterpreted as NativeRecordTwo, then deletes the memory and zeroes the
 * pointer. Explicit Dispose and the finalizer both reach identical release code.
 */
using Wellemex.IO.PDF;
using Wellemex.Wrappers.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed class PdfDocument : IDisposable
    {
        /// <summary>
        /// Zero means released; Add dereferences it without a check.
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
                Wellemex.IO.PDF.PdfDocument* p = (Wellemex.IO.PDF.PdfDocument*)_nativePtr.ToPointer();
                if (p != null)
                {
                    // The destructor routine takes the pointer as NativeRecordTwo, so the document
                    // address is passed under that type.
                    NativePInvoke.PdfDocument_Dtor((NativeRecordTwo*)p);
                    NativePInvoke.delete(p, 24u);
                }
                // After zeroing, a second release finds nothing to do.
                _nativePtr = System.IntPtr.Zero;
            }
        }
        private unsafe void CloseHandleManaged()
        {
            if (_nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.PdfDocument* p = (Wellemex.IO.PDF.PdfDocument*)_nativePtr.ToPointer();
                if (p != null)
                {
                    NativePInvoke.PdfDocument_Dtor((NativeRecordTwo*)p);
                    NativePInvoke.delete(p, 24u);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        /// <summary>
        /// Only the page's native pointer is passed; the PdfPage wrapper stays with the caller and
        /// keeps its own pointer.
        /// </summary>
        public unsafe void Add(PdfPage page)
        {
            Wellemex.IO.PDF.PdfPage* ptr_page;
            // A null page throws NullReferenceException here, before any native call.
            IntPtr nativePtr_page = page.GetNativePtr();
            ptr_page = (Wellemex.IO.PDF.PdfPage*)nativePtr_page.ToPointer();
            // The document's pointer is reinterpreted as NativeRecordTwo, the type the native add
            // routine expects, and the page pointer is appended.
            NativePInvoke.PdfDocument___addRvalue((NativeRecordTwo*)_nativePtr.ToPointer(), ptr_page);
        }
        ~PdfDocument()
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
            // Prevents the finalizer from releasing the document again after Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
