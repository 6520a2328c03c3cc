/*
 * Wraps a pointer to a native skewed cross-section node and exposes the double at its start as
 * Inclination. Wrappers made by the constructor here, including those returned by
 * SkewedCrossSection.Get, have _IsOwner false. For those wrappers the delete helpers skip
 * SkewedCrossSectionNode_Delete and only zero _NativePtr.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Wellemex.Collections;

namespace Wellemex.Wrappers.Profiles
{
    public class SkewedCrossSectionNode : IDisposable
    {
        protected IntPtr _NativePtr;
        protected bool _IsOwner;

        public IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Wraps a borrowed pointer: the native node is not freed when this wrapper is disposed.
        /// </summary>
        public SkewedCrossSectionNode(System.IntPtr native)
        {
            this._IsOwner = false;
            this._NativePtr = native;
        }

        unsafe private void _AtomicDelete()
        {
            if (this._IsOwner && (this._NativePtr != System.IntPtr.Zero)){
                Wellemex.Profiles.SkewedCrossSectionNode* native = (Wellemex.Profiles.SkewedCrossSectionNode*)this._NativePtr.ToPointer();
                if (native != null) {
                    Module1.SkewedCrossSectionNode_Delete(native, 1);
                }
            }
            this._NativePtr = System.IntPtr.Zero;
        }

        /// <summary>
        /// The native delete runs only when the wrapper owns a non-zero pointer, and the pointer is
        /// cleared either way, so a second call does nothing.
        /// </summary>
        unsafe private void _ManagedDelete()
        {
            if (this._IsOwner && (this._NativePtr != System.IntPtr.Zero)){
                Wellemex.Profiles.SkewedCrossSectionNode* native = (Wellemex.Profiles.SkewedCrossSectionNode*)this._NativePtr.ToPointer();
                if (native != null){
                    Module1.SkewedCrossSectionNode_Delete(native, 1);
                }
            }
            this._NativePtr = System.IntPtr.Zero;
        }

        /// <summary>
        /// Writes go straight into the native node, so a node fetched through
        /// SkewedCrossSection.Get changes the section's data in place.
        /// </summary>
        public unsafe double Inclination {
            set {
                Wellemex.Profiles.SkewedCrossSectionNode* native = (Wellemex.Profiles.SkewedCrossSectionNode*)this._NativePtr.ToPointer();
                *(double*)native = value;
            }
            get {
                Wellemex.Profiles.SkewedCrossSectionNode* native = (Wellemex.Profiles.SkewedCrossSectionNode*)this._NativePtr.ToPointer();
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
