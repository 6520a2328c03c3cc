using System;

namespace Wellemex.Wrappers.Alignments
{
    /// <summary>
    /// Read-only view of a 520-byte native label: the position at offset 0, the field at offset 4,
    /// and inline text from offset 8.
    /// </summary>
    public partial class AlignmentDimensionText : IDisposable
    {
        /// <summary>
        /// Puntero al objeto nativo envuelto por esta clase
        /// </summary>
        protected IntPtr _NativePtr;

        /// <summary>
        /// Indica si esta clase es la propietaria del objeto nativo
        /// </summary>
        private bool isPtrOwner;

        /// <summary>
        /// Devuelve la direccion del objeto nativo AlignmentDimensionText envuelto por esta clase
        /// </summary>
        /// <returns></returns>
        public IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Este metodo se genera para liberar la memoria reservada por el objeto nativo envuelto por
        /// esta clase
        /// </summary>
        unsafe void DisposeAlignmentDimensionText()
        {

            // Borrowed pointers are left alone; the instances that AlignmentDimension.Texts
            // builds point into the dimension's own vector, which frees them.
            if (this.isPtrOwner)
                Module1.delete(_NativePtr.ToPointer(), 520u);
        }

        /// <summary>
        /// Atributo para la posicion relativa en dimensiones
        /// </summary>
        public unsafe DIMENSION_POSITION Position
        {
            get
            {
                return *(DIMENSION_POSITION*)this._NativePtr.ToPointer();
            }
        }

        /// <summary>
        /// Atributo para el tipo de campo al que pertenece el texto en dimensiones
        /// </summary>
        public unsafe DIMENSION_FIELD Field
        {
            get
            {
                return *(DIMENSION_FIELD*)(((byte*)this._NativePtr.ToPointer()) + 4);
            }
        }

        /// <summary>
        /// Atributo para el texto en dimensiones
        /// </summary>
        public unsafe string Text
        {
            get
            {
                // This address is the base plus 8, so it is never null and the check cannot fail;
                // the text is read as an inline character buffer.
                sbyte* pText = (sbyte*)(((byte*)this._NativePtr.ToPointer()) + 8);
                if (pText != null)
                    return Module1.MarshalString(pText);
                return null;
            }
        }



        #region base class methods
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeAlignmentDimensionText();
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
