/*
 * Wraps a native grid-cell object held as a raw pointer and exposes the float at its start as
 * Width. Disposal runs the native destructor, frees the memory and zeroes the pointer, so a second
 * Dispose, or a finalizer run after it, does nothing. BlockGridRow.Add reads the pointer through
 * GetNativePtr to hand the cell to a row.
 */
using Wellemex.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed class BlockGridCell : IDisposable
    {
        /// <summary>
        /// A zero value means the native cell has been released; Width dereferences it without a
        /// check, so it may only be used while this is non-zero.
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
                Wellemex.IO.PDF.BlockGridCell* p = (Wellemex.IO.PDF.BlockGridCell*)_nativePtr.ToPointer();
                if (p != null)
                {
                    // The destructor has to run while the memory is still allocated, so it comes
                    // before delete.
                    NativePInvoke.BlockGridCell_Dtor2(p);
                    NativePInvoke.delete(p, 192u);
                }
                // Zeroing the pointer makes the zero test above turn every later release into a
                // no-op.
                _nativePtr = System.IntPtr.Zero;
            }
        }
        private unsafe void CloseHandleManaged()
        {
            if (_nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.BlockGridCell* p = (Wellemex.IO.PDF.BlockGridCell*)_nativePtr.ToPointer();
                if (p != null)
                {
                    NativePInvoke.BlockGridCell_Dtor2(p);
                    NativePInvoke.delete(p, 192u);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        public unsafe float Width
        {
            get
            {
                // Reads the first four bytes of the native cell as a float, with no offset.
                return *(float*)_nativePtr.ToPointer();
            }
            set
            {
                *(float*)_nativePtr.ToPointer() = value;
            }
        }
        ~BlockGridCell()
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
            // Once Dispose(true) has freed the cell, suppressing finalization stops the finalizer
            // from running a second release on the same object.
            GC.SuppressFinalize(this);
        }
    }
}
