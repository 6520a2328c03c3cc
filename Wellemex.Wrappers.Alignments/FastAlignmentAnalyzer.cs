using System;

namespace Wellemex.Wrappers.Alignments
{
    public partial class FastAlignmentAnalyzer : IDisposable
    {
        /// <summary>
        /// Puntero al objeto nativo envuelto por esta clase
        /// </summary>
        protected IntPtr _nativePtr;

        /// <summary>
        /// Devuelve la direccion del objeto nativo FastAlignmentAnalyzer envuelto por esta clase
        /// </summary>
        /// <returns></returns>
        public IntPtr GetNativePtr()
        {
            // Wraps a 16-byte native analyzer built from a snapshot of an alignment's segments.
            return this._nativePtr;
        }

        /// <summary>
        /// Constructor de la clase a partir de un alineamiento planificado
        /// </summary>
        /// <param name="alignment"></param>
        public unsafe FastAlignmentAnalyzer(Alignment alignment)
        {
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* memory = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)Module1.@new(16u);
            bool constructed = false;
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* native;
            try
            {
                if ((memory != null))
                {
                    // The alignment pointer is read only after allocation succeeds, so a null
                    // alignment throws inside the try, and the finally block then frees the block.
                    IntPtr alignmentPtr = alignment.GetNativePtr();
                    native = Module1.__ctor(memory, (Wellemex.Alignments.Alignment*)alignmentPtr.ToPointer());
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
                // The 16-byte block is freed only when construction did not complete.
                if ((constructed == false))
                {
                    Module1.@delete(memory, 16u);
                }
            }
            _nativePtr = new IntPtr(native);
        }

        /// <summary>
        /// Este método vuelve a cargar el analizador a partir del alineamiento planificado indicado
        /// </summary>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public unsafe bool SetFromAlignment(Alignment alignment)
        {
            IntPtr alignmentPtr = alignment.GetNativePtr();
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            // Returns the engine's success flag, so a false result means the analyzer may not
            // reflect the alignment.
            return Module1.SetFromAlignment(pAnalyzer, (Wellemex.Alignments.Alignment*)alignmentPtr.ToPointer());
        }

        /// <summary>
        /// Este método devuelve el numero de segmentos del analizador
        /// </summary>
        /// <returns></returns>
        public unsafe int Size()
        {
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            // This counts segments, not vertices, so it need not equal Alignment.Count.
            return (int)Module1.Size(pAnalyzer);
        }

        /// <summary>
        /// Este método devuelve el tipo del segmento indicado
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public unsafe SEGMENT_TYPE Type(int i)
        {
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            // The native value is cast straight to SEGMENT_TYPE; values outside the enum are not
            // checked.
            return (SEGMENT_TYPE)Module1.Type(pAnalyzer, (uint)i);
        }

        /// <summary>
        /// Este método devuelve el pk inicial del segmento indicado
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public unsafe double FirstPk(int i)
        {
            // Segment indices run from 0 to Size()-1, and a negative i wraps to a large uint.
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            return Module1.FirstPk(pAnalyzer, (uint)i);
        }

        /// <summary>
        /// Este método devuelve el pk inicial del alineamiento analizado
        /// </summary>
        /// <returns></returns>
        public unsafe double FirstPk()
        {
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            return Module1.FirstPk(pAnalyzer);
        }

        /// <summary>
        /// Este método devuelve el pk final del segmento indicado
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public unsafe double LastPk(int i)
        {
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            return Module1.LastPk(pAnalyzer, (uint)i);
        }

        /// <summary>
        /// Este método devuelve el pk final del alineamiento analizado
        /// </summary>
        /// <returns></returns>
        public unsafe double LastPk()
        {
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            return Module1.LastPk(pAnalyzer);
        }

        /// <summary>
        /// Este método devuelve la longitud del segmento indicado
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public unsafe double Length(int i)
        {
            // This is the length of one segment; the overload without arguments gives the total.
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            return Module1.Length(pAnalyzer, (uint)i);
        }

        /// <summary>
        /// Este método devuelve la longitud del alineamiento analizado
        /// </summary>
        /// <returns></returns>
        public unsafe double Length()
        {
            Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer* pAnalyzer = (Wellemex.Alignments.AlignmentAnalysis.FastAlignmentAnalyzer*)this._nativePtr.ToPointer();

            return Module1.Length(pAnalyzer);
        }

        #region base class methods
        /// <summary>
        /// Frees the native analyzer when disposing; there is no finalizer fallback.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeFastAlignmentAnalyzer();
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
