/*
 * Wraps native tunnel-template objects in disposable managed classes that each keep a raw address
 * in _NativePtr and, apart from the vertex's Pk property, forward calls to NativeModule functions
 * with that address cast to the native type. A wrapper made with the parameterless constructor
 * allocates and constructs its own native block and sets isOwner, so Dispose can release it. A
 * wrapper made from an IntPtr only borrows the address. TunnelTemplate carries a section geometry,
 * TunnelTemplateGeometry is an indexed collection of vertices that each hold a Pk double, and
 * InterpolatedTunnelTemplate asks the native side to fill a fresh TunnelTemplate for a pk and a
 * set of dimensions.
 */
using System;
using System.Runtime.InteropServices;

namespace Wellemex.Wrappers.Tunnel
{
    public class TunnelTemplateGeometryVertex : IDisposable
    {
        /// <summary>
        /// Address of the native vertex; zero when the native allocation returned null, and zero
        /// again after an owning vertex is disposed.
        /// </summary>
        protected IntPtr _NativePtr;
        /// <summary>
        /// Set only by the parameterless constructor; _Finalize deletes the block only when this is
        /// true.
        /// </summary>
        protected bool isOwner = false;


        public IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Borrows ptr and never frees it, so the native vertex must stay alive for as long as this
        /// wrapper is used and must be released by its owner.
        /// </summary>
        public TunnelTemplateGeometryVertex(IntPtr ptr)
        {
            isOwner = false;
            this._NativePtr = ptr;
        }

        public unsafe TunnelTemplateGeometryVertex()
        {
            isOwner = true;
            // Allocates the 48-byte native vertex and constructs it in place. If the constructor
            // throws, constructed stays false and the finally block frees the raw block so it does
            // not leak. If the allocation returns null, native stays null and the wrapper holds a
            // zero pointer.
            Wellemex.Tunnel.TunnelTemplateGeometryVertex* memory = (Wellemex.Tunnel.TunnelTemplateGeometryVertex*)NativeModule.@new(48);
            bool constructed = false;
            Wellemex.Tunnel.TunnelTemplateGeometryVertex* native = null;
            try
            {
                if ((memory != null))
                {
                    native = NativeModule.TunnelTemplateGeometryVertex_Construct(memory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeModule.delete(memory, 48);
                }
            }
            this._NativePtr = new System.IntPtr(native);
        }

        /// <summary>
        /// A borrowed wrapper passes through untouched. The 48 given to delete matches the size
        /// requested from new in the constructor.
        /// </summary>
        unsafe private void _Finalize()
        {
            if (this.isOwner)
            {
                NativeModule.delete(this._NativePtr.ToPointer(), 48);
                // Cleared, so a second Dispose frees nothing.
                this._NativePtr = System.IntPtr.Zero;
                this.isOwner = false;
            }
        }

        /// <summary>
        /// Reads and writes the first 8 bytes of the native vertex directly as a double, with no
        /// NativeModule call and no null check on the pointer.
        /// </summary>
        unsafe public double Pk
        {
            get
            {
                return *(double*)this._NativePtr.ToPointer();
            }
            set
            {
                *(double*)this._NativePtr.ToPointer() = value;
            }
        }

        /// <summary>
        /// Memory is released only when isDisposing is true; a call with false does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            if (isDisposing)
            {
                _Finalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Keeps the garbage collector from running a finalizer for this object after an
            // explicit Dispose.
            GC.SuppressFinalize(this);

        }


    }
    public partial class TunnelTemplate : IDisposable
    {
        /// <summary>
        /// kAdvance is 0 and kBack is 1.
        /// </summary>
        public enum DIRECTION
        {
            kAdvance = 0,
            kBack = (kAdvance + 1)
        }

        /// <summary>
        /// Numbered from 0 to 3 in declaration order, so kTiltSection is 1 and
        /// kFixedDistanceStraightLineCurve is 3.
        /// </summary>
        public enum MODIFICATION
        {
            kFixedDistanceKeyToVerAlign = 0,
            kTiltSection = (kFixedDistanceKeyToVerAlign + 1),
            kFixedDistanceKeyToRolling = (kTiltSection + 1),
            kFixedDistanceStraightLineCurve = (kFixedDistanceKeyToRolling + 1)
        }

        /// <summary>
        /// kSimple is 0, kCompound is 1 and kComplex is 2.
        /// </summary>
        public enum SECTION_TYPE
        {
            kSimple = 0,
            kCompound = (kSimple + 1),
            kComplex = (kCompound + 1)
        }

        protected System.IntPtr _NativePtr;
        protected bool isOwner = false;


        public System.IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Borrows ptr without taking ownership, the same way the vertex wrapper does.
        /// </summary>
        public TunnelTemplate(System.IntPtr ptr)
        {
            isOwner = false;
            this._NativePtr = ptr;
        }

        public unsafe TunnelTemplate()
        {
            isOwner = true;
            // Uses the same allocate, construct and free-on-failure steps as the vertex
            // constructor, but with a 256-byte block. The size passed to delete has to match the
            // size passed to new.
            Wellemex.Tunnel.TunnelTemplate* memory = (Wellemex.Tunnel.TunnelTemplate*)NativeModule.@new(256);
            bool constructed = false;
            Wellemex.Tunnel.TunnelTemplate* native = null;
            try
            {
                if ((memory != null))
                {
                    native = NativeModule.TunnelTemplate_Construct(memory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeModule.delete(memory, 256);
                }
            }
            this._NativePtr = new System.IntPtr(native);
        }

        /// <summary>
        /// Hands geom's native pointer to the native setter. The call leaves geom's isOwner
        /// unchanged, so the caller still owns geom and must dispose it.
        /// </summary>
        unsafe public void SetSectionGeometry(Wellemex.Wrappers.Tunnel.TunnelTemplateGeometry geom)
        {
            Wellemex.Tunnel.TunnelTemplateGeometry* nativeGeom;
            System.IntPtr geomPtr = geom.GetNativePtr();
            nativeGeom = (Wellemex.Tunnel.TunnelTemplateGeometry*)geomPtr.ToPointer();
            NativeModule.TunnelTemplate_SetSectionGeometry((Wellemex.Tunnel.TunnelTemplate*)this._NativePtr.ToPointer(), nativeGeom);
        }

        /// <summary>
        /// Builds a fresh owning 32-byte geometry, then assigns the template's section geometry
        /// into it with TunnelTemplateGeometry_Assign. The result is a distinct native object whose
        /// wrapper the caller must dispose.
        /// </summary>
        unsafe public Wellemex.Wrappers.Tunnel.TunnelTemplateGeometry SectionGeometry()
        {
            Wellemex.Wrappers.Tunnel.TunnelTemplateGeometry geometry = new Wellemex.Wrappers.Tunnel.TunnelTemplateGeometry();
            System.IntPtr geometryPtr = geometry.GetNativePtr();
            NativeModule.TunnelTemplateGeometry_Assign((Wellemex.Tunnel.TunnelTemplateGeometry*)geometryPtr.ToPointer(), NativeModule.TunnelTemplate_SectionGeometry((Wellemex.Tunnel.TunnelTemplate*)this._NativePtr.ToPointer()));
            return geometry;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool IsLegacy()
        {
            return NativeModule.TunnelTemplate_IsLegacy((Wellemex.Tunnel.TunnelTemplate*)this._NativePtr.ToPointer());
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            if (isDisposing)
            {
                _Finalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


    }
    public partial class TunnelTemplateGeometry : IDisposable
    {
        protected System.IntPtr _NativePtr;
        protected bool isOwner = false;


        public System.IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Borrowing constructor. Disposing a wrapper made this way is never meant to release the
        /// geometry.
        /// </summary>
        public TunnelTemplateGeometry(System.IntPtr ptr)
        {
            isOwner = false;
            this._NativePtr = ptr;
        }

        public unsafe TunnelTemplateGeometry()
        {
            isOwner = true;
            // Same allocate, construct and free-on-failure steps as the other constructors, with a
            // 32-byte block.
            Wellemex.Tunnel.TunnelTemplateGeometry* memory = (Wellemex.Tunnel.TunnelTemplateGeometry*)NativeModule.@new(32);
            bool constructed = false;
            Wellemex.Tunnel.TunnelTemplateGeometry* native = null;
            try
            {
                if ((memory != null))
                {
                    native = NativeModule.TunnelTemplateGeometry_Construct(memory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeModule.delete(memory, 32);
                }
            }
            this._NativePtr = new System.IntPtr(native);
        }

        unsafe public int Count
        {
            get
            {
                // The native count is converted to int by an explicit cast.
                return (int)NativeModule.TunnelTemplateGeometry_Count((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
            }
        }

        /// <summary>
        /// Each read wraps a vertex pointer returned by the native indexer. Each write assigns a
        /// vertex into the slot that the same native indexer returns.
        /// </summary>
        unsafe public Wellemex.Wrappers.Tunnel.TunnelTemplateGeometryVertex this[int i]
        {
            get
            {
                System.IntPtr vertexPtr;
                // i is cast to ulong, so in the default unchecked context -1 becomes
                // 18446744073709551615. No range check is done on this side.
                Wellemex.Tunnel.TunnelTemplateGeometryVertex* nativeVertex = NativeModule.TunnelTemplateGeometry_operatorsq_brac((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer(), (ulong)i);
                vertexPtr = new System.IntPtr(nativeVertex);
                // The returned wrapper borrows the vertex pointer, so disposing it frees nothing,
                // and it is only usable while that native vertex exists.
                return new Wellemex.Wrappers.Tunnel.TunnelTemplateGeometryVertex(vertexPtr);
            }
            set
            {
                Wellemex.Tunnel.TunnelTemplateGeometryVertex* nativeValue;
                System.IntPtr valuePtr = value.GetNativePtr();
                nativeValue = (Wellemex.Tunnel.TunnelTemplateGeometryVertex*)valuePtr.ToPointer();
                // Looks up slot i first, then assigns value's native vertex into it. The value
                // wrapper remains a separate object that its caller owns.
                NativeModule.TunnelTemplateGeometryVertex_Assign(NativeModule.TunnelTemplateGeometry_operatorsq_brac((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer(), (ulong)i), nativeValue);
            }
        }

        unsafe public double Direction()
        {
            return NativeModule.TunnelTemplateGeometry_Direction((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        /// <summary>
        /// Only the vertex's native address is passed in. The vertex wrapper keeps its own isOwner
        /// flag and is still disposed by the caller.
        /// </summary>
        unsafe public void Add(Wellemex.Wrappers.Tunnel.TunnelTemplateGeometryVertex vertex)
        {
            System.IntPtr vertexPtr = vertex.GetNativePtr();
            NativeModule.TunnelTemplateGeometry_Add((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer(), (Wellemex.Tunnel.TunnelTemplateGeometryVertex*)vertexPtr.ToPointer());
        }

        /// <summary>
        /// i is converted to UInt64 in the same way as in the indexer.
        /// </summary>
        unsafe public void Insert(int i, Wellemex.Wrappers.Tunnel.TunnelTemplateGeometryVertex vertex)
        {
            System.IntPtr vertexPtr;
            vertexPtr = vertex.GetNativePtr();
            NativeModule.TunnelTemplateGeometry_Insert((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer(), (System.UInt64)i, (Wellemex.Tunnel.TunnelTemplateGeometryVertex*)vertexPtr.ToPointer());
        }

        unsafe public void Remove(int i)
        {
            // The index is cast to ulong, following the same conversion as the indexer and Insert.
            NativeModule.TunnelTemplateGeometry_Remove((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer(), (ulong)i);
        }

        unsafe public void Clear()
        {
            NativeModule.TunnelTemplateGeometry_Clear((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        unsafe public void Reverse()
        {
            NativeModule.TunnelTemplateGeometry_Reverse((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool Parallel(double offset)
        {
            return NativeModule.TunnelTemplateGeometry_Parallel((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer(), offset);
        }

        unsafe public double FirstPk()
        {
            return NativeModule.TunnelTemplateGeometry_FirstPk((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        unsafe public double LastPk()
        {
            return NativeModule.TunnelTemplateGeometry_LastPk((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        unsafe public double Length()
        {
            return NativeModule.TunnelTemplateGeometry_Length((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        unsafe public void CalculateLengths()
        {
            NativeModule.TunnelTemplateGeometry_CalculateLengths((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        unsafe public void checkZeroLengthSegments()
        {
            NativeModule.TunnelTemplateGeometry_checkZeroLengthSegments((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        unsafe public void CheckLastSegmentType()
        {
            NativeModule.TunnelTemplateGeometry_CheckLastSegmentType((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        /// <summary>
        /// Unlike the indexer, Insert and Remove, this method passes i to the native call as a
        /// signed int.
        /// </summary>
        unsafe public void RecalculateCoordinates(int i)
        {
            NativeModule.TunnelTemplateGeometry_RecalculateCoordinates((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer(), i);
        }

        unsafe public void CheckCurves200()
        {
            NativeModule.TunnelTemplateGeometry_CheckCurves200((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer());
        }

        unsafe public void CalculatePks(double firstPk)
        {
            NativeModule.TunnelTemplateGeometry_CalculatePks((Wellemex.Tunnel.TunnelTemplateGeometry*)this._NativePtr.ToPointer(), firstPk);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            if (isDisposing)
            {
                _Finalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


    }
    public class InterpolatedTunnelTemplate : IDisposable
    {
        /// <summary>
        /// No isOwner flag is kept here. On Dispose, _Finalize destructs and frees any non-zero
        /// pointer it finds.
        /// </summary>
        protected System.IntPtr _NativePtr;


        public System.IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Unlike the other wrappers, this calls the native destructor before deleting the 88-byte
        /// block. A zero pointer is skipped entirely.
        /// </summary>
        unsafe private void _Finalize()
        {
            Wellemex.Tunnel.InterpolatedTunnelTemplate* native = (Wellemex.Tunnel.InterpolatedTunnelTemplate*)this._NativePtr.ToPointer();
            if ((native != null))
            {
                NativeModule.InterpolatedTunnelTemplate_Destruct(native);
                NativeModule.delete(native, 88);
            }
        }

        /// <summary>
        /// The out parameter is set before the native call, so the caller always receives a new
        /// owning TunnelTemplate, even when the call returns false, and must dispose it in either
        /// case.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool GetTunnelTemplate(double pk, double left, double right, double height, [MarshalAs(UnmanagedType.U1)] bool rolling, out Wellemex.Wrappers.Tunnel.TunnelTemplate tunnelTemplate)
        {
            Wellemex.Wrappers.Tunnel.TunnelTemplate template = new Wellemex.Wrappers.Tunnel.TunnelTemplate();
            tunnelTemplate = template;
            Wellemex.Tunnel.TunnelTemplate* nativeTemplate;
            System.IntPtr templatePtr = template.GetNativePtr();
            nativeTemplate = (Wellemex.Tunnel.TunnelTemplate*)templatePtr.ToPointer();
            // Passes pk, left, right, height and rolling unchanged, along with the fresh
            // template's pointer for the native side to fill. The native boolean result becomes
            // the return value.
            return NativeModule.InterpolatedTunnelTemplate_GetTunnelTemplate((Wellemex.Tunnel.InterpolatedTunnelTemplate*)this._NativePtr.ToPointer(), pk, left, right, height, rolling, nativeTemplate);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            if (isDisposing)
            {
                _Finalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


    }
}
