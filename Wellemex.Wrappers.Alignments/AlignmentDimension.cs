using System;
using System.Collections.Generic;

namespace Wellemex.Wrappers.Alignments
{
    public partial class AlignmentDimension : IDisposable
    {
        /// <summary>
        /// Puntero al objeto nativo envuelto por esta clase
        /// </summary>
        protected IntPtr _NativePtr;

        /// <summary>
        /// Devuelve la direccion del objeto nativo AlignmentDimension envuelto por esta clase
        /// </summary>
        /// <returns></returns>
        public IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Constructor de la clase que copia el objeto nativo indicado
        /// </summary>
        /// <param name="native"></param>
        public unsafe AlignmentDimension(System.IntPtr native)
        {
            // Makes a native copy of the given dimension, so this wrapper owns an independent
            // 88-byte object and the source is never retained.
            Wellemex.Alignments.AlignmentDimension* source = ((Wellemex.Alignments.AlignmentDimension*)(native.ToPointer()));
            Wellemex.Alignments.AlignmentDimension* copy;

            Wellemex.Alignments.AlignmentDimension* memory = (Wellemex.Alignments.AlignmentDimension*)Module1.@new(88u);
            bool constructed = false;
            try
            {
                if ((memory != null))
                {
                    copy = Module1.__ctor(memory, source);
                    constructed = true;
                }
                else
                {
                    copy = null;
                    constructed = true;
                }
            }
            finally
            {
                // The block is freed only if the native copy constructor threw.
                if ((constructed == false))
                {
                    Module1.@delete(memory, 88u);
                }
            }
            _NativePtr = new IntPtr(copy);
        }

        /// <summary>
        /// Atributo para el Pk del punto donde se genera la dimension
        /// </summary>
        public unsafe double Pk
        {
            get
            {
                // Station at offset 0, followed by X and Y at 8 and 16.
                return *(double*)this._NativePtr.ToPointer();
            }
        }

        /// <summary>
        /// Atributo para la coordenada X del punto donde se genera la dimension
        /// </summary>
        public unsafe double X
        {
            get
            {
                return *(double*)(((byte*)this._NativePtr.ToPointer()) + 8);
            }
        }

        /// <summary>
        /// Atributo para la coordenada Y del punto donde se genera la dimension
        /// </summary>
        public unsafe double Y
        {
            get
            {
                return *(double*)(((byte*)this._NativePtr.ToPointer()) + 16);
            }
        }

        /// <summary>
        /// Atributo para la coordenada x del vector normal en el punto donde se genera la dimension
        /// </summary>
        public unsafe double NormalX
        {
            // The normal (24, 32) and the tick direction (40, 48) are each read as two consecutive
            // doubles.
            get
            {
                return *(double*)(((byte*)this._NativePtr.ToPointer()) + 24);
            }
        }

        /// <summary>
        /// Atributo para la coordenada y del vector normal en el punto donde se genera la dimension
        /// </summary>
        public unsafe double NormalY
        {
            get
            {
                return *(double*)(((byte*)this._NativePtr.ToPointer()) + 32);
            }
        }

        /// <summary>
        /// Atributo para la coordenada x del vector tangente para generar el marcador del tick de la dimension
        /// </summary>
        public unsafe double DirectionX
        {
            get
            {
                return *(double*)(((byte*)this._NativePtr.ToPointer()) + 40);
            }
        }

        /// <summary>
        /// Atributo para la coordenada y del vector tangente para generar el marcador del tick de la dimension
        /// </summary>
        public unsafe double DirectionY
        {
            get
            {
                return *(double*)(((byte*)this._NativePtr.ToPointer()) + 48);
            }
        }

        /// <summary>
        /// Atributo para el tamaño de la dimension DIMENSION_SHORT o DIMENSION_LONG
        /// </summary>
        public unsafe DIMENSION_SIZE Size
        {
            get
            {
                // The size enum occupies the 4 bytes at offset 56.
                return *(DIMENSION_SIZE*)(((byte*)this._NativePtr.ToPointer()) + 56);
            }
        }

        /// <summary>
        /// Atributo para el vector de textos que tiene cada dimension
        /// </summary>
        public unsafe List<AlignmentDimensionText> Texts
        {
            // Each call builds a new list of wrappers that point into this dimension's native text
            // vector; they stay valid only while this dimension is alive and unchanged.
            get
            {
                List<AlignmentDimensionText> texts = new List<AlignmentDimensionText>();
                uint i = 0;
                // The native text vector is embedded at offset 60, and its element count is read
                // as the int at offset 4 within it.
                Wellemex.Collections.AlignmentDimensionTextVector* pTexts = (Wellemex.Collections.AlignmentDimensionTextVector*)(((byte*)this._NativePtr.ToPointer()) + 60);


                for (i = 0; i < (uint)(*(int*)(((byte*)pTexts) + 4)); i++)
                {
                    // Recomputes the same address on every pass; the result does not change
                    // between iterations.
                    pTexts = (Wellemex.Collections.AlignmentDimensionTextVector*)(((byte*)this._NativePtr.ToPointer()) + 60);
                    texts.Add(new AlignmentDimensionText(new IntPtr(Module1.at(pTexts, i))));
                }

                return texts;
            }   
        }

        #region base class methods
        /// <summary>
        /// Releases the owned native copy when this wrapper is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeAlignmentDimension();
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
