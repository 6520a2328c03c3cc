/*
 * Wraps a native grid-row object and appends native cells to it. Add passes a cell wrapper's raw
 * pointer to a native add routine that treats the row pointer as a vector. Disposal calls the
 * row's native destructor routine, which is given the pointer and a flag and does the whole
 * release; no separate delete is called. The pointer is then zeroed so later releases do nothing.
 */
using Wellemex.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed class BlockGridRow : IDisposable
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
                Wellemex.IO.PDF.BlockGridRow* p = (Wellemex.IO.PDF.BlockGridRow*)_nativePtr.ToPointer();
                if (p != null)
                {
                    // Unlike the cell, no separate delete follows: this single native call
                    // performs the release.
                    NativePInvoke.BlockGridRow_Dtor1(p, 1u);
                }
                // After zeroing, both release methods skip their body, so Dispose followed by a
                // finalizer run frees nothing twice.
                _nativePtr = System.IntPtr.Zero;
            }
        }
        private unsafe void CloseHandleManaged()
        {
            if (_nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.BlockGridRow* p = (Wellemex.IO.PDF.BlockGridRow*)_nativePtr.ToPointer();
                if (p != null)
                {
                    NativePInvoke.BlockGridRow_Dtor1(p, 1u);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        /// <summary>
        /// Links an existing cell into this row by native pointer only; nothing on the managed side
        /// records the cell.
        /// </summary>
        public unsafe void Add(BlockGridCell cell)
        {
            Wellemex.IO.PDF.BlockGridCell* ptr_cell;
            // A null cell throws NullReferenceException here, before any native call is made.
            IntPtr nativePtr_cell = cell.GetNativePtr();
            ptr_cell = (Wellemex.IO.PDF.BlockGridCell*)nativePtr_cell.ToPointer();
            // The row's own pointer is reinterpreted as a std.vector so the native add routine can
            // append the cell pointer to it.
            NativePInvoke.BlockGridRow___addRvalue((std.vector*)_nativePtr.ToPointer(), ptr_cell);
        }
        ~BlockGridRow()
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
            // Stops the finalizer from running again after an explicit release.
            GC.SuppressFinalize(this);
        }
    }
}
