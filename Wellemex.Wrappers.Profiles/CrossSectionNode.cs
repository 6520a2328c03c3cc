/*
 * Wraps a pointer to a native cross-section node and exposes its first field as Pk, which is read
 * and written directly through memory. The public constructor stores the pointer with _IsOwner
 * false, so wrappers built with it skip CrossSectionNode_Delete. Both delete helpers zero
 * _NativePtr, so a repeated Dispose does nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Wellemex.Collections;

namespace Wellemex.Wrappers.Profiles
{
    public class CrossSectionNode : IDisposable
    {
        protected IntPtr _NativePtr;
        /// <summary>
        /// Controls whether the delete helpers free the native node; the constructor shown sets it
        /// to false.
        /// </summary>
        protected bool _IsOwner;

        public IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Wraps a borrowed pointer, so Dispose on this wrapper does not free the native node.
        /// </summary>
        public CrossSectionNode(System.IntPtr native)
        {
            this._IsOwner = false;
            this._NativePtr = native;
        }

        /// <summary>
        /// Called by Dispose(false); it runs the same steps as _ManagedDelete.
        /// </summary>
        unsafe private void _AtomicDelete()
        {
            if (this._IsOwner && (this._NativePtr != System.IntPtr.Zero)){
                Wellemex.Profiles.CrossSectionNode* native = (Wellemex.Profiles.CrossSectionNode*)this._NativePtr.ToPointer();
                if (native != null) {
                    Module1.CrossSectionNode_Delete(native, 1);
                }
            }
            this._NativePtr = System.IntPtr.Zero;
        }

        unsafe private void _ManagedDelete()
        {
            if (this._IsOwner && (this._NativePtr != System.IntPtr.Zero)){
                Wellemex.Profiles.CrossSectionNode* native = (Wellemex.Profiles.CrossSectionNode*)this._NativePtr.ToPointer();
                if (native != null){
                    Module1.CrossSectionNode_Delete(native, 1);
                }
            }
            this._NativePtr = System.IntPtr.Zero;
        }

        /// <summary>
        /// Reads and writes the double at offset zero of the native node; CrossSection.NextPk and
        /// PrevPk read the same field.
        /// </summary>
        public unsafe double Pk {
            set {
                Wellemex.Profiles.CrossSectionNode* native = (Wellemex.Profiles.CrossSectionNode*)this._NativePtr.ToPointer();
                *(double*)native = value;
            }
            get {
                Wellemex.Profiles.CrossSectionNode* native = (Wellemex.Profiles.CrossSectionNode*)this._NativePtr.ToPointer();
                return *(double*)native;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean isDisposing)
        {
            if (isDisposing)
            {
                this._ManagedDelete();
            }
            else
            {
                this._AtomicDelete();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
