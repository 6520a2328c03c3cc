/*
 * Wraps native surface and triangulation-iterator objects in disposable managed classes that each
 * keep one raw native pointer in nativePtr. Surface, TEdgeIterator and TTriangleIterator allocate
 * their native block with OperatorNew at a fixed byte size and construct it in place. TEdgeNode
 * and TTriangleNode adopt a pointer handed to their constructor. Every other method casts
 * nativePtr back to its native type and forwards it, together with the native pointers of any
 * wrapper arguments, to one NativeMethods call. The iterator constructors take a Surface and pass
 * its native pointer to the native construct call.
 */
using System;
using Wellemex.Wrappers.IO;

namespace Wellemex.Wrappers.Surfaces
{
    public partial class Surface : IDisposable
    {
        /// <summary>
        /// Holds IntPtr.Zero when OperatorNew returned null; the forwarding methods pass it on
        /// without checking.
        /// </summary>
        protected IntPtr nativePtr;

        /// <summary>
        /// Lets other wrappers, such as the iterator constructors, hand this surface's native
        /// object to their own native calls.
        /// </summary>
        public IntPtr GetNativePtr()
        {
            return nativePtr;
        }
public unsafe Surface()
{
{
    // The 272-byte size must match the size later passed to OperatorDelete, here and when the
    // object is released.
    Wellemex.Surfaces.Surface* memory = (Wellemex.Surfaces.Surface*) (NativeMethods.OperatorNew(272ul));
    // Stays false only if SurfaceConstruct throws, which is the single case the finally block has
    // to clean up.
    bool constructed = false;
    Wellemex.Surfaces.Surface* native;
    try
    {
        if (memory != null)
        {
            native = NativeMethods.SurfaceConstruct(memory);
            constructed = true;
        }
        else
        {
            // A null allocation is not treated as an error: the object is still created and
            // nativePtr becomes IntPtr.Zero.
            native = null;
            constructed = true;
        }
    }
    finally
    {
        // When construction throws, the raw block is freed and the exception keeps propagating, so
        // nativePtr is never assigned and the partly built block does not leak.
        if (!constructed)
        {
            NativeMethods.OperatorDelete(memory, 272ul);
        }
    }
    // Reached only when no exception occurred, with either the constructed pointer or null.
    this.nativePtr = new IntPtr(native);
}
}

        public unsafe void Initialize()
        {
            NativeMethods.SurfaceInitialize((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()));
        }
        public unsafe void CopyParameters(Surface surf)
        {
            void* native = nativePtr.ToPointer();
            // surf's field is read directly, so a null argument throws NullReferenceException
            // before the native call. This surface's pointer goes first and surf's pointer second.
            Wellemex.Surfaces.Surface* nativeSurf = (Wellemex.Surfaces.Surface*)(surf.nativePtr.ToPointer());
            NativeMethods.SurfaceCopyParameters((Wellemex.Surfaces.Surface*)native, nativeSurf);
        }
        public unsafe void DestroyTriangulation()
        {
            NativeMethods.SurfaceDestroyTriangulation((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()));
        }

        public unsafe double Area2D()
        {
            return NativeMethods.SurfaceArea2D((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()));
        }
        public unsafe double Area3D()
        {
            return NativeMethods.SurfaceArea3D((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()));
        }
        public unsafe uint TriangleCount()
        {
            return NativeMethods.SurfaceTriangleCount((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()));
        }
        public unsafe uint EdgeCount()
        {
            return NativeMethods.SurfaceEdgeCount((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()));
        }
        public unsafe uint VertexCount()
        {
            return NativeMethods.SurfaceVertexCount((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()));
        }

        public unsafe bool TriangulatePoints(ProgressIndicator progressIndicator)
        {
            // A null managed indicator becomes a null native pointer, the same value the
            // parameterless overload passes.
            Wellemex.IO.ProgressIndicator* nativeProgress = null;
            if (progressIndicator != null)
            {
                nativeProgress = (Wellemex.IO.ProgressIndicator*)(progressIndicator.GetNativePtr().ToPointer());
            }
            return NativeMethods.SurfaceTriangulatePoints((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()), nativeProgress);
        }
        public unsafe bool TriangulatePoints()
        {
            return NativeMethods.SurfaceTriangulatePoints((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()), null);
        }
        public bool RemoveContourInterior(double[] contourXY)
        {
            // Passes null as the second argument, in the same way the other short overloads here
            // supply a null progress indicator.
            return RemoveContourInterior(contourXY, null);
        }

        public bool RemoveContourExterior(double[] contourXY)
        {
            return RemoveContourExterior(contourXY, null);
        }

        public unsafe double GetMaxLength()
        {
            return NativeMethods.SurfaceGetMaxLength((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()));
        }
        /// <summary>
        /// The length is forwarded without any managed range check, and the native uint result is
        /// returned unchanged.
        /// </summary>
        public unsafe uint SetMaxLength(double length, ProgressIndicator progressIndicator)
        {
            Wellemex.IO.ProgressIndicator* nativeProgress = null;
            if (progressIndicator != null)
            {
                nativeProgress = (Wellemex.IO.ProgressIndicator*)(progressIndicator.GetNativePtr().ToPointer());
            }
            return NativeMethods.SurfaceSetMaxLength((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()), length, nativeProgress);
        }
        public unsafe uint SetMaxLength(double length)
        {
            return NativeMethods.SurfaceSetMaxLength((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()), length, null);
        }
        public unsafe uint RemoveEdgesByLength(double minLength, double maxLength, ProgressIndicator progressIndicator)
        {
            Wellemex.IO.ProgressIndicator* nativeProgress = null;
            if (progressIndicator != null)
            {
                nativeProgress = (Wellemex.IO.ProgressIndicator*)(progressIndicator.GetNativePtr().ToPointer());
            }
            return NativeMethods.SurfaceRemoveEdgesByLength((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()), minLength, maxLength, nativeProgress);
        }
        /// <summary>
        /// Delegates with a null indicator, so the native call receives a null progress pointer.
        /// </summary>
        public uint RemoveEdgesByLength(double minLength, double maxLength)
        {
            return RemoveEdgesByLength(minLength, maxLength, null);
        }

        public bool OffsetHeights(double offset)
        {
            return OffsetHeights(offset, null);
        }
        public unsafe bool OffsetHeights(double offset, ProgressIndicator progressIndicator)
        {
            Wellemex.IO.ProgressIndicator* nativeProgress = null;
            if (progressIndicator != null)
            {
                nativeProgress = (Wellemex.IO.ProgressIndicator*)(progressIndicator.GetNativePtr().ToPointer());
            }
            return NativeMethods.SurfaceOffsetHeights((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()), offset, nativeProgress);
        }
        /// <summary>
        /// SRF takes the implicit value 1, after kSUP = 0.
        /// </summary>
        public enum FILE_FORMAT
        {
            kSUP = 0,
            SRF,
        }
        /// <summary>
        /// Native memory is released only on the disposing path; a call with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeleteNative();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Releasing native memory is done here, so the runtime is told to skip finalization of
            // this object.
            GC.SuppressFinalize(this);
        }
    }
}


namespace Wellemex.Wrappers.Surfaces.Iterators
{
	/// <summary>
	/// Wraps a native edge node whose pointer is supplied by the caller. Disposing passes that
	/// pointer to OperatorDelete, so the wrapper takes ownership of the memory it was given.
	/// </summary>
	public class TEdgeNode : IDisposable
	{
        protected IntPtr nativePtr;

		public IntPtr GetNativePtr()
		{
			return nativePtr;
		}

        /// <summary>
        /// Stores the pointer exactly as given, with no copy and no null check.
        /// </summary>
        public TEdgeNode(IntPtr nativeNode)
		{
		nativePtr = nativeNode;
		}
        unsafe private void DeleteNative()
        {
// Releases with a 16-byte size and makes no destruct call first.
NativeMethods.OperatorDelete(nativePtr.ToPointer(), 16ul);
        }

        public unsafe bool IsValid()
        {
            return NativeMethods.TEdgeNodeIsValid((Wellemex.Surfaces.Iterators.TEdgeNode*)(nativePtr.ToPointer()));
        }
        public unsafe bool IsNull()
        {
            return NativeMethods.TEdgeNodeIsNull((Wellemex.Surfaces.Iterators.TEdgeNode*)(nativePtr.ToPointer()));
        }

        protected virtual void Dispose(bool disposing)
        {
if (disposing)
{
DeleteNative();
}
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Owns a 24-byte native edge iterator that it builds over a Surface's native object.
    /// </summary>
    public class TEdgeIterator : IDisposable
    {
        protected IntPtr nativePtr;
        public IntPtr GetNativePtr()
        {
            return nativePtr;
        }
public unsafe TEdgeIterator(Surface surf)
{
{
    // surf is dereferenced before allocation, so a null Surface throws before any native memory is
    // requested.
    Wellemex.Surfaces.Surface* nativeSurf = (Wellemex.Surfaces.Surface*) (surf.GetNativePtr().ToPointer());
    // The 24-byte size must match the size used by both the failure path and DeleteNative.
    Wellemex.Surfaces.Iterators.TEdgeIterator* memory = (Wellemex.Surfaces.Iterators.TEdgeIterator*) (NativeMethods.OperatorNew(24ul));
    bool constructed = false;
    Wellemex.Surfaces.Iterators.TEdgeIterator* native;
    try
    {
        if (memory != null)
        {
            native = NativeMethods.TEdgeIteratorConstruct(memory, nativeSurf);
            constructed = true;
        }
        else
        {
            native = null;
            constructed = true;
        }
    }
    finally
    {
        // Same cleanup rule as in Surface: only a throwing construct frees the block here.
        if (!constructed)
        {
            NativeMethods.OperatorDelete(memory, 24ul);
        }
    }
    this.nativePtr = new IntPtr(native);
}
}

        unsafe private void DeleteNative()
        {
            // No null check and no destruct call: the pointer goes straight to OperatorDelete with
            // the allocation size.
            NativeMethods.OperatorDelete(nativePtr.ToPointer(), 24ul);
        }

        public unsafe void Initialize()
        {
            NativeMethods.TEdgeIteratorInitialize((Wellemex.Surfaces.Iterators.TEdgeIterator*)(nativePtr.ToPointer()));
        }
        public unsafe void SetPosition(TEdgeNode node)
        {
            void* iterator = nativePtr.ToPointer();
            // node is dereferenced directly, so a null node throws NullReferenceException before
            // the native call.
            Wellemex.Surfaces.Iterators.TEdgeNode* nativeNode = (Wellemex.Surfaces.Iterators.TEdgeNode*)(node.GetNativePtr().ToPointer());
            NativeMethods.TEdgeIteratorSetPosition((Wellemex.Surfaces.Iterators.TEdgeIterator*)iterator, nativeNode);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeleteNative();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Wraps a caller-supplied pointer to a 32-byte native triangle node and takes ownership of it,
    /// as TEdgeNode does for edges.
    /// </summary>
    public class TTriangleNode : IDisposable
    {
        protected IntPtr nativePtr;
        public IntPtr GetNativePtr()
        {
            return nativePtr;
        }
        public TTriangleNode(IntPtr nativeNode)
        {
            nativePtr = nativeNode;
        }
private unsafe void DeleteNative()
{
// The 32-byte size is passed to OperatorDelete without a destruct call.
NativeMethods.OperatorDelete(nativePtr.ToPointer(), 32ul);
}

public unsafe bool IsValid()
{
return NativeMethods.TTriangleNodeIsValid((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()));
}
public unsafe bool IsNull()
{
return NativeMethods.TTriangleNodeIsNull((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()));
}
        public unsafe bool IsDegenerated()
        {
            return NativeMethods.TTriangleNodeIsDegenerated((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()));
        }
/// <summary>
/// The int is forwarded with no managed range check; the bool result comes straight from the native
/// call.
/// </summary>
public unsafe bool SetSide(int edge)
{
return NativeMethods.TTriangleNodeSetSide((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()), edge);
}

/// <summary>
/// Same forwarding pattern as SetSide, but through the native SetEdge entry point.
/// </summary>
public unsafe bool SetEdge(int edge)
{
    return NativeMethods.TTriangleNodeSetEdge((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()), edge);
}
public unsafe bool SwapSide()
{
return NativeMethods.TTriangleNodeSwapSide((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()));
}
public unsafe int Side()
{
return NativeMethods.TTriangleNodeSide((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()));
}

/// <summary>
/// p is passed through unchanged and unchecked.
/// </summary>
public unsafe bool HasPoint(int p)
{
    return NativeMethods.TTriangleNodeHasPoint((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()), p);
}
public unsafe bool IsExterior()
{
return NativeMethods.TTriangleNodeIsExterior((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()));
}
        public unsafe uint NeighboursCount()
        {
            return NativeMethods.TTriangleNodeNeighboursCount((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()));
        }
        public unsafe int Type()
        {
            return NativeMethods.TTriangleNodeType((Wellemex.Surfaces.Iterators.TTriangleNode*)(nativePtr.ToPointer()));
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
DeleteNative();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Owns a 40-byte native triangle iterator built over a Surface, and is the only wrapper here
    /// that runs a native destructor before releasing memory.
    /// </summary>
    public class TTriangleIterator : IDisposable
    {
        protected IntPtr nativePtr;
        public IntPtr GetNativePtr()
        {
            return nativePtr;
        }
public unsafe TTriangleIterator(Surface surf)
{
{
    Wellemex.Surfaces.Surface* nativeSurf = (Wellemex.Surfaces.Surface*) (surf.GetNativePtr().ToPointer());
    // The 40-byte size must agree with both OperatorDelete calls below.
    Wellemex.Surfaces.Iterators.TTriangleIterator* memory = (Wellemex.Surfaces.Iterators.TTriangleIterator*) (NativeMethods.OperatorNew(40ul));
    bool constructed = false;
    Wellemex.Surfaces.Iterators.TTriangleIterator* native;
    try
    {
        if (memory != null)
        {
            native = NativeMethods.TTriangleIteratorConstruct(memory, nativeSurf);
            constructed = true;
        }
        else
        {
            native = null;
            constructed = true;
        }
    }
    finally
    {
        if (!constructed)
        {
            NativeMethods.OperatorDelete(memory, 40ul);
        }
    }
    this.nativePtr = new IntPtr(native);
}
}

/// <summary>
/// Destructs and then frees the native iterator, in that order, so the destructor runs on memory
/// that is still valid.
/// </summary>
unsafe private void DeleteNative()
{
{
    Wellemex.Surfaces.Iterators.TTriangleIterator* native = (Wellemex.Surfaces.Iterators.TTriangleIterator*) (nativePtr.ToPointer());
    // nativePtr is zero when allocation had returned null, and in that case both steps are
    // skipped.
    if (native != null)
    {
NativeMethods.TTriangleIteratorDestruct(native);
        NativeMethods.OperatorDelete(native, 40ul);
    }
}
}
        /// <summary>
        /// node must be non-null because its native pointer is read directly; the iterator and node
        /// pointers are forwarded as a pair.
        /// </summary>
        public unsafe bool MarkAsIterated(TTriangleNode node)
        {
            void* iterator = nativePtr.ToPointer();
            Wellemex.Surfaces.Iterators.TTriangleNode* nativeNode = (Wellemex.Surfaces.Iterators.TTriangleNode*)(node.GetNativePtr().ToPointer());
            return NativeMethods.TTriangleIteratorMarkAsIterated((Wellemex.Surfaces.Iterators.TTriangleIterator*)iterator, nativeNode);
        }
        /// <summary>
        /// Mirrors MarkAsIterated with the same iterator-and-node pair, through the native unmark
        /// call.
        /// </summary>
        public unsafe bool UnmarkIterated(TTriangleNode node)
        {
            void* iterator = nativePtr.ToPointer();
            Wellemex.Surfaces.Iterators.TTriangleNode* nativeNode = (Wellemex.Surfaces.Iterators.TTriangleNode*)(node.GetNativePtr().ToPointer());
            return NativeMethods.TTriangleIteratorUnmarkIterated((Wellemex.Surfaces.Iterators.TTriangleIterator*)iterator, nativeNode);
        }
        /// <summary>
        /// Queries the iterator's mark for the given node without changing it.
        /// </summary>
        public unsafe bool Iterated(TTriangleNode node)
        {
            void* iterator = nativePtr.ToPointer();
            Wellemex.Surfaces.Iterators.TTriangleNode* nativeNode = (Wellemex.Surfaces.Iterators.TTriangleNode*)(node.GetNativePtr().ToPointer());
            return NativeMethods.TTriangleIteratorIterated((Wellemex.Surfaces.Iterators.TTriangleIterator*)iterator, nativeNode);
        }
        public unsafe void Initialize()
        {
            NativeMethods.TTriangleIteratorInitialize((Wellemex.Surfaces.Iterators.TTriangleIterator*)(nativePtr.ToPointer()));
        }
        /// <summary>
        /// nativePtr is left unchanged by Release, so a later Dispose still destructs and frees the
        /// native iterator.
        /// </summary>
        public unsafe void Release()
        {
            NativeMethods.TTriangleIteratorRelease((Wellemex.Surfaces.Iterators.TTriangleIterator*)(nativePtr.ToPointer()));
        }
        /// <summary>
        /// Native memory is released only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeleteNative();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
