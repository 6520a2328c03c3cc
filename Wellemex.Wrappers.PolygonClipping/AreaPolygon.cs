/*
 * Wraps a native polygon behind a managed handle and exposes its area, vertex count and vertex
 * coordinates through NativeMethods calls on the stored pointer. Each owning constructor allocates
 * 32 bytes of native memory, builds the polygon there and keeps the returned pointer. The
 * by-reference constructor instead adopts a pointer that belongs to someone else. Every query
 * method reads _nativePtr directly, so the pointer must stay valid until Dispose, which picks a
 * __Dispose overload depending on whether disposal is explicit or comes from finalization.
 */
using System;
using System.Runtime.ExceptionServices;
using Wellemex.PolygonClipping;

namespace Wellemex.Wrappers.PolygonClipping
{
    public partial class AreaPolygon : IDisposable
    {
        
        /// <summary>
        /// Address of the native polygon; it stays IntPtr.Zero when native allocation returned
        /// null.
        /// </summary>
        protected IntPtr _nativePtr;
        /// <summary>
        /// True when this wrapper built its own native polygon, false when it only borrows a
        /// pointer passed with byRef set.
        /// </summary>
        protected bool _isPtrOwner;
        
        public IntPtr GetNativePtr()
        {
            return this._nativePtr;
        }
        
        /// <summary>
        /// Copies the native polygon of other into new storage, so the two wrappers can be disposed
        /// independently.
        /// </summary>
        public unsafe AreaPolygon(AreaPolygon other)
        {
            Wellemex.PolygonClipping.AreaPolygon* memory = (Wellemex.PolygonClipping.AreaPolygon*)NativeMethods.New(32UL);
            Wellemex.PolygonClipping.AreaPolygon* nativeAreaPolygonPtr = null;
            bool constructed = false;
            try
            {
                if (memory != null)
                {
                    nativeAreaPolygonPtr = NativeMethods.AreaPolygon_NativeCopyConstructor(memory, (Wellemex.PolygonClipping.AreaPolygon*)other._nativePtr);
                }
                // Reached only if the native constructor returned normally; if it throws,
                // constructed stays false and the finally block frees the raw 32 bytes.
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeMethods.Delete(memory);
                }
            }
            this._nativePtr = new IntPtr(nativeAreaPolygonPtr);
            this._isPtrOwner = true;
        }
        
        /// <summary>
        /// With byRef true the pointer is used as-is and not owned. With byRef false the polygon it
        /// points to is copied into fresh storage, which this wrapper then owns.
        /// </summary>
        public unsafe AreaPolygon(IntPtr nativeAreaPolygonPtr, bool byRef)
        {
            this._isPtrOwner = !byRef;
            if (byRef)
            {
                this._nativePtr = nativeAreaPolygonPtr;
                return;
            }
            Wellemex.PolygonClipping.AreaPolygon* memory = (Wellemex.PolygonClipping.AreaPolygon*)NativeMethods.New(32UL);
            Wellemex.PolygonClipping.AreaPolygon* copy = null;
            bool constructed = false;
            try
            {
                if (memory != null)
                {
                    copy = NativeMethods.AreaPolygon_NativeCopyConstructor(memory, (Wellemex.PolygonClipping.AreaPolygon*)nativeAreaPolygonPtr);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeMethods.Delete(memory);
                }
            }
            this._nativePtr = new IntPtr(copy);
        }
        
        /// <summary>
        /// Builds a default native polygon in new 32-byte storage, using the same allocate,
        /// construct and free-on-failure steps as the copy constructors.
        /// </summary>
        public unsafe AreaPolygon()
        {
            Wellemex.PolygonClipping.AreaPolygon* memory = (Wellemex.PolygonClipping.AreaPolygon*)NativeMethods.New(32UL);
            Wellemex.PolygonClipping.AreaPolygon* nativeAreaPolygonPtr = null;
            bool constructed = false;
            try
            {
                if (memory != null)
                {
                    nativeAreaPolygonPtr = NativeMethods.AreaPolygon_NativeConstructor(memory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeMethods.Delete(memory);
                }
            }
            this._nativePtr = new IntPtr(nativeAreaPolygonPtr);
            this._isPtrOwner = true;
        }
        
        public unsafe double Area()
        {
            return Wellemex.Wrappers.PolygonClipping.NativeMethods.AreaPolygon_Area((Wellemex.PolygonClipping.AreaPolygon*)this._nativePtr);
        }
        
        public unsafe double[] Vertices()
        {
            // Reads the native vertex pointer and the vertex count and passes both to
            // PolygonPointsToArray, which returns them as a managed double array.
            return Wellemex.Wrappers.PolygonClipping.NativeMethods.PolygonPointsToArray(Wellemex.Wrappers.PolygonClipping.NativeMethods.AreaPolygon_Vertices((Wellemex.PolygonClipping.AreaPolygon*)this._nativePtr), Wellemex.Wrappers.PolygonClipping.NativeMethods.AreaPolygon_Size((Wellemex.PolygonClipping.AreaPolygon*)this._nativePtr));
        }
        
        public unsafe int Size()
        {
            // The native count is narrowed to int by a cast.
            return (int)Wellemex.Wrappers.PolygonClipping.NativeMethods.AreaPolygon_Size((Wellemex.PolygonClipping.AreaPolygon*)this._nativePtr);
        }
        
        /// <summary>
        /// <para>Releases the managed and unmanaged resources used.</para>
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Explicit disposal calls the parameterless __Dispose, while the finalization path
            // passes false.
            if (disposing)
            {
                this.__Dispose();
                return;
            }
            this.__Dispose(false);
        }
        
        /// <summary>
        /// <para>Releases the managed and unmanaged resources used.</para>
        /// </summary>
        public void Dispose()
        {
            this.Dispose(disposing: true);
            // Finalization is suppressed because cleanup has already run.
            global::System.GC.SuppressFinalize(this);
        }
    }
}
