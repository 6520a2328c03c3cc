using System;

namespace Wellemex.Wrappers.Alignments
{
    /// <summary>
    /// Wraps a 72-byte native vertex and reads and writes its fields in place at fixed byte
    /// offsets, so every offset here must match the native layout.
    /// </summary>
    public class AlignmentVertex : IDisposable
    {
        /// <summary>
        /// Puntero al objeto nativo envuelto por esta clase
        /// </summary>
        private IntPtr nativePtr;

        /// <summary>
        /// Indica si esta clase es la propietaria del objeto nativo
        /// </summary>
        private bool isPtrOwner;

        /// <summary>
        /// Devuelve la direccion del objeto nativo AlignmentVertex envuelto por esta clase
        /// </summary>
        /// <returns></returns>
        public IntPtr GetNativePtr()
        {
            return this.nativePtr;
        }

        /// <summary>
        /// Atributo para el tipo de elemento geometrico que representa este vertice
        /// </summary>
        public unsafe SEGMENT_TYPE Type
        {
            // The segment type sits at offset 0; the doubles start at offset 8.
            get   { return *(SEGMENT_TYPE*)this.nativePtr.ToPointer();}
            set   { *(SEGMENT_TYPE*)this.nativePtr.ToPointer() = value;}
        }

        /// <summary>
        /// Atributo para el Pk en el que se ubica el vertice del alineamiento planificado
        /// </summary>
        public unsafe double Pk
        {
            // The station is the double at offset 8; writing it changes the native vertex
            // directly, with no copy kept on the managed side.
            get { return (*(double*)(((byte*)this.nativePtr.ToPointer()) + 8)); }
            set { *(double*)(((byte*)this.nativePtr.ToPointer()) + 8) = value; }
        }

        /// <summary>
        /// Atributo para la coordenada X del vertice del alineamiento planificado
        /// </summary>
        public unsafe double CoordX
        {
            get { return *(double*)(((byte*)this.nativePtr.ToPointer()) + 16); }
            set { *(double*)(((byte*)this.nativePtr.ToPointer()) + 16) = value; }
        }

        /// <summary>
        /// Atributo para la coordenada Y del vertice del alineamiento planificado
        /// </summary>
        public unsafe double CoordY
        {
            get { return *(double*)(((byte*)this.nativePtr.ToPointer()) + 24); }
            set { *(double*)(((byte*)this.nativePtr.ToPointer()) + 24) = value; }
        }

        /// <summary>
        /// Atributo para el azimut del vertice en grados sexagesimales, si es tramo recto,
        /// o inicio de curva circular, azimut inicial en grados sexagesimales, si es tramo curvo 
        /// de curva de transición (clotoide y espiral)
        /// </summary>
        public unsafe double Azimut
        {
            get { return *(double*)(((byte*)this.nativePtr.ToPointer()) + 32); }
            set { *(double*)(((byte*)this.nativePtr.ToPointer()) + 32) = value; }
        }

        /// <summary>
        /// Atributo para el radio del arco de circunferencia que representa, 0 si es tranmo recto o
        /// valor correspondiente al radio de la circunferencia
        /// </summary>
        public unsafe double Radius
        {
            get { return *(double*)(((byte*)this.nativePtr.ToPointer()) + 40); }
            set { *(double*)(((byte*)this.nativePtr.ToPointer()) + 40) = value; }
        }

        /// <summary>
        /// Atributo para el parametro de la clotoide (A) del vertice del alineamiento planificado
        /// </summary>
        public unsafe double Parameter
        {
            get { return *(double*)(((byte*)this.nativePtr.ToPointer()) + 48); }
            set { *(double*)(((byte*)this.nativePtr.ToPointer()) + 48) = value; }
        }

        /// <summary>
        /// Atributo para la longitud del vertice del alineamiento planificado
        /// </summary>
        public unsafe double Length
        {
            // Length is the last double, at offset 56, so these fields run from 8 to 64 within the
            // 72 bytes that are allocated.
            get { return *(double*)(((byte*)this.nativePtr.ToPointer()) + 56); }
            set { *(double*)(((byte*)this.nativePtr.ToPointer()) + 56) = value; }
        }

        /// <summary>
        /// Wraps memory owned by someone else, such as a vertex inside an Alignment's vector, so
        /// Dispose never frees it; it must not be used after that owner changes or frees it.
        /// </summary>
        public AlignmentVertex(IntPtr ptr)
        {
            nativePtr = ptr;
            isPtrOwner = false;
        }

        /// <summary>
        /// Allocates and constructs its own 72-byte native vertex, and this wrapper becomes the
        /// owner that frees it.
        /// </summary>
        public unsafe AlignmentVertex()
        {

            Wellemex.Alignments.AlignmentVertex* memory = (Wellemex.Alignments.AlignmentVertex*)Module1.@new(72u);
            bool constructed = false;
            Wellemex.Alignments.AlignmentVertex* native;
            try
            {
                if ((memory != null))
                {
                    native = Module1.__ctor(memory);
                    constructed = true;
                }
                else
                {
                    // If allocation returned null, nativePtr stays zero and any property access
                    // dereferences null.
                    native = null;
                    constructed = true;
                }
            }
            finally
            {
                // The raw block is freed only if the native constructor threw; on success the
                // pointer passes to this wrapper.
                if ((constructed == false))
                {
                    Module1.@delete(memory, 72u);
                }
            }
            nativePtr = new IntPtr(native);
            isPtrOwner = true;
        }

        /// <summary>
        /// Este metodo se genera para liberar la memoria reservada por el objeto nativo envuelto por
        /// esta clase
        /// </summary>

        unsafe void DisposeAlignmentVertex()
        {
            // Borrowed pointers are left alone; only memory created by the parameterless
            // constructor is released, using the same 72-byte size it was allocated with, and
            // only once.
            if (this.isPtrOwner)
            {
                Module1.delete(nativePtr.ToPointer(), 72u);
                nativePtr = IntPtr.Zero;
                isPtrOwner = false;
            }
        }


        #region base class methods
        /// <summary>
        /// Nothing runs from a finalizer, so an owned vertex that is never disposed leaks its
        /// native memory.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeAlignmentVertex();
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
