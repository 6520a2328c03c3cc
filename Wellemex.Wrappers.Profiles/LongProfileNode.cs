/*
 * Wraps a pointer to a native profile node and exposes the double stored at its start as Pk,
 * reading and writing native memory directly. Dispose(bool) routes to one of two release paths.
 * Each path frees the block through NativeModule.delete only when the wrapper owns it and the
 * pointer is non-zero. It then zeroes the pointer, so a second release does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Wellemex.Wrappers.Profiles
{
    public class LongProfileNode : IDisposable
    {
        protected IntPtr _NativePtr;

        protected bool _IsOwner;

        public IntPtr GetNativePtr()
        {
            return _NativePtr;
        }

        /// <summary>
        /// In this class only this constructor assigns _IsOwner, and it sets it to false. A node
        /// wrapped here is therefore borrowed, and disposing it leaves the native memory in place.
        /// </summary>
        public unsafe LongProfileNode(IntPtr native)
        {
            this._IsOwner = false;
            var node = (Wellemex.Profiles.LongProfileNode*)native.ToPointer();
            this._NativePtr = new IntPtr(node);
        }

        private unsafe void ReleaseNative()
        {
            if (this._IsOwner && this._NativePtr != IntPtr.Zero)
            {
                void* pointer = this._NativePtr.ToPointer();
                NativeModule.delete(pointer, 272ul);
                this._NativePtr = IntPtr.Zero;
            }
        }

        private unsafe void ReleaseNativeOnFinalize()
        {
            if (this._IsOwner && this._NativePtr != IntPtr.Zero)
            {
                void* pointer = this._NativePtr.ToPointer();
                NativeModule.delete(pointer, 272ul);
                this._NativePtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads and writes the double at offset zero of the native node, so _NativePtr must be
        /// non-zero before either accessor runs.
        /// </summary>
        public unsafe double Pk
        {
            get
            {
                void* pointer = this._NativePtr.ToPointer();
                return *(double*)pointer;
            }
            set
            {
                void* pointer = this._NativePtr.ToPointer();
                *(double*)pointer = value;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
