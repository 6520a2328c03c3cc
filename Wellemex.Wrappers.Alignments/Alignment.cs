using System;
using System.Collections.Generic;

namespace Wellemex.Wrappers.Alignments
{
    public partial class Alignment : IDisposable
    {
        /// <summary>
        /// Puntero al objeto nativo envuelto por esta clase
        /// </summary>
        protected IntPtr _NativePtr;

        /// <summary>
        /// Devuelve la direccion del objeto nativo Alignment envuelto por esta clase
        /// </summary>
        /// <returns></returns>
        public IntPtr GetNativePtr()
        {
            // Wraps a 36-byte native alignment. Its vertex vector sits at offset 0, which is why
            // the pointer is cast directly to AlignmentVertexVector below.
            return this._NativePtr;
        }

        /// <summary>
        /// Constructor copia de la clase
        /// </summary>
        /// <param name="other"></param>
        public unsafe Alignment(Alignment other)
        {
            IntPtr otherPtr = other._NativePtr;
            Wellemex.Alignments.Alignment* pOther = ((Wellemex.Alignments.Alignment*)(otherPtr.ToPointer()));
            Wellemex.Alignments.Alignment* native;

            Wellemex.Alignments.Alignment* memory = (Wellemex.Alignments.Alignment*)Module1.@new(36u);
            bool constructed = false;
            try
            {
                if ((memory != null))
                {
                    native = Module1.__ctor(memory, pOther);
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
                // The block is freed only if the native constructor threw.
                if ((constructed == false))
                {
                    Module1.@delete(memory, 36u);
                }
            }
            _NativePtr = new IntPtr(native);
        }

        /// <summary>
        /// Constructor por defecto de la clase
        /// </summary>
        public unsafe Alignment()
        {

            Wellemex.Alignments.Alignment* memory = (Wellemex.Alignments.Alignment*)Module1.@new(36u);
            bool constructed = false;
            Wellemex.Alignments.Alignment* native;
            try
            {
                if ((memory != null))
                {
                    native = Module1.__ctor(memory);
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
                if ((constructed == false))
                {
                    Module1.@delete(memory, 36u);
                }
            }
            _NativePtr = new IntPtr(native);
        }



        /// <summary>
        /// File formats an alignment is written in: ASCII (value 0), the editor's .eje, TXT_II and TCP.
        /// </summary>
        public enum FILE_FORMATS : int
        {
            kASCII = 0,
            EJE,
            TXT_II,
            TCP,
        }

        /// <summary>
        /// Método para saber si existe un segmento del alineamiento en el pk indicado
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public unsafe bool ExistsPk(double pk)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            return Module1.ExistsPk(pAlignment, pk);
        }

        /// <summary>
        /// Este método devuelve el primer PK en el que se ubica el alineamiento
        /// </summary>
        /// <returns></returns>
        public unsafe double FirstPk()
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            return Module1.FirstPk(pAlignment);
        }

        /// <summary>
        /// Este método devuelve el pk del ultimo vertice del alineamiento planificado
        /// </summary>
        /// <returns></returns>
        public unsafe double LastPk()
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            return Module1.LastPk(pAlignment);
        }

        /// <summary>
        /// Este método devuelve la longitud del alineamiento planificado
        /// </summary>
        /// <returns></returns>
        public unsafe double Length()
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            return Module1.AlignmentLength(pAlignment);
        }

        /// <summary>
        /// Este método devuelve el indice del vector donde se situa el vertice del alineamiento planificado que contiene el pk pasado como parámetro
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public unsafe int FindPK(double pk)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();
            return Module1.FindPK(pAlignment, pk);
        }

        /// <summary>
        /// Este metodo se utiliza para revertir un alineamiento planificado
        /// </summary>
        public unsafe void Reverse()
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            Module1.AlignmentReverse(pAlignment);
        }

        /// <summary>
        /// Este metodo se utiliza para obtener el alineamiento discretizado en puntos segun la geometria del mismo
        /// </summary>
        /// <param name="curveStep"></param>
        /// <param name="types"></param>
        /// <param name="pks"></param>
        /// <returns></returns>
        public List<double> ToPolyline(double curveStep, out List<SEGMENT_TYPE> types, out List<double> pks)
        {
            return ToPolyline(curveStep, 0.0, out types, out pks);
        }

        /// <summary>
        /// Este metodo se utiliza para obtener el alineamiento discretizado en puntos segun la geometria del mismo
        /// </summary>
        /// <param name="curveStep"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        public List<double> ToPolyline(double curveStep, out List<SEGMENT_TYPE> types)
        {
            return ToPolyline(curveStep, 0.0, out types);
        }

        /// <summary>
        /// Este metodo se utiliza para obtener el alineamiento discretizado en puntos segun la geometria del mismo
        /// </summary>
        /// <param name="curveStep"></param>
        /// <returns></returns>
        public List<double> ToPolyline(double curveStep)
        {
            return ToPolyline(curveStep, 0.0);
        }

        /// <summary>
        /// Este metodo se utiliza para obtener las dimensiones del alineamiento planificado desde y hasta los pk indicados, segun tipo
        /// </summary>
        /// <param name="fromPk"></param>
        /// <param name="toPk"></param>
        /// <returns></returns>
        public List<AlignmentDimension> Dimensions(double fromPk, double toPk)
        {
            // Default spacing: short ticks every 10 and long ticks every 100 station units, with
            // singular points marked.
            return Dimensions(fromPk, toPk, true, 10.0, 100.0);
        }

        /// <summary>
        /// Este metodo se utiliza para obtener las dimensiones del alineamiento planificado completo, segun tipo
        /// </summary>
        /// <param name="markSingularPoints"></param>
        /// <param name="shortDelta"></param>
        /// <param name="longDelta"></param>
        /// <returns></returns>
        public unsafe List<AlignmentDimension> Dimensions(bool markSingularPoints, double shortDelta, double longDelta)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer(); 
            // The full range runs from the first to the last station reported by the engine.
            double toPk = Module1.LastPk(pAlignment);
            double fromPk = Module1.FirstPk(pAlignment);

            return Dimensions(fromPk, toPk, markSingularPoints, shortDelta, longDelta);
        }

        /// <summary>
        /// Este metodo se utiliza para obtener las dimensiones del alineamiento planificado completo segun tipo
        /// </summary>
        /// <returns></returns>
        public unsafe List<AlignmentDimension> Dimensions()
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            double toPk = Module1.LastPk(pAlignment);
            double fromPk = Module1.FirstPk(pAlignment);

            return Dimensions(fromPk, toPk, true, 10.0, 100.0);
        }

        /// <summary>
        /// Este método se utiliza para añadir un vertice adicional al alineamiento planificado indicando el PK en el que se sitúa sin alterar el resto de vertices 
        /// del alineamiento planificado
        /// </summary>
        /// <param name="vertex"></param>
        public unsafe void AddSingularPoint(AlignmentVertex vertex)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();
            Wellemex.Alignments.AlignmentVertex* pVertex = (Wellemex.Alignments.AlignmentVertex*)vertex.GetNativePtr().ToPointer();

            Module1.AddSingularPoint(pAlignment, pVertex);
        }

        /// <summary>
        /// Este método se uitliza para modificar un vertice del alineamiento planificado, modificando en consecuencia los vertices
        /// en cascada hacia la cola del alineamiento planificado
        /// </summary>
        /// <param name="i"></param>
        /// <param name="vertex"></param>
        public unsafe void EditOnCascade(int i, AlignmentVertex vertex)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();
            Wellemex.Alignments.AlignmentVertex* pVertex = (Wellemex.Alignments.AlignmentVertex*)vertex.GetNativePtr().ToPointer();
            // A negative index wraps to a huge uint instead of failing here, so callers must pass
            // a value in the range 0 to Count-1.
            uint pos = (uint)(i);

            Module1.EditOnCascade(pAlignment, pos, pVertex);
        }

        /// <summary>
        /// Este método se uitliza para eliminar un vertice del alineamiento planificado, modificando en consecuencia los vertices
        /// en cascada hacia la cola del alineamiento planificado
        /// </summary>
        /// <param name="i"></param>
        public unsafe void RemoveOnCascade(int i)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();
            uint pos = (uint)(i);

            Module1.RemoveOnCascade(pAlignment, pos);
        }

        /// <summary>
        /// Este método se utiliza para ordenar los vertices del alineamiento planificado
        /// </summary>
        /// <returns></returns>
        public unsafe bool Sort()
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            // Always passes true to the native sort; the returned bool is the engine's result.
            return Module1.Sort(pAlignment, true);
        }

        /// <summary>
        /// Atributo para saber el numero de vertices del alineamiento planificado
        /// </summary>
        public unsafe int Count
        {
            get
            {
                Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

                // Reads the element count as the int at offset 4 of the embedded vertex vector,
                // the same layout used for the text vectors.
                return *(int*)(((byte*)pAlignment) + 4);
            }

        }


        /// <summary>
        /// Método para acceder a un vértice del alineamiento planificado
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public unsafe AlignmentVertex Get(int i)
        {
            // The returned vertex is borrowed from the vector, so disposing it frees nothing, and
            // it becomes invalid after any insert, erase, sort or reverse.
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            IntPtr vertexPtr = new IntPtr(Module1.at((Wellemex.Collections.AlignmentVertexVector*)pAlignment, (uint)(i)));
            return new AlignmentVertex(vertexPtr);
        }

        /// <summary>
        /// Método para insertar en una posición un vertice del alineamiento planificado
        /// </summary>
        /// <param name="i"></param>
        /// <param name="vertex"></param>
        public unsafe void InsertAt(int i, AlignmentVertex vertex)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();
            Wellemex.Alignments.AlignmentVertex* pVertex = (Wellemex.Alignments.AlignmentVertex*)vertex.GetNativePtr().ToPointer();

            // The vertex is passed by pointer to the native insert, so the caller still owns and
            // disposes its own wrapper.
            Module1.insert(((Wellemex.Collections.AlignmentVertexVector*)(pAlignment)), ((uint)(i)), pVertex);
        }

        /// <summary>
        /// Método para añadir un vertices del alineamiento planificado
        /// </summary>
        /// <param name="vertex"></param>
        public unsafe void Add(AlignmentVertex vertex)
        {
            void* pAlignment = this._NativePtr.ToPointer();

            Wellemex.Alignments.AlignmentVertex* pVertex = (Wellemex.Alignments.AlignmentVertex*)vertex.GetNativePtr().ToPointer();

            Module1.push_back((Wellemex.Collections.AlignmentVertexVector*)(pAlignment), pVertex);
        }

        /// <summary>
        /// Método para eliminar desde una posición un intervalo del alineamiento planificado
        /// </summary>
        /// <param name="i"></param>
        /// <param name="count"></param>
        public unsafe void Remove(int i, int count)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();

            // Plain vector erase: unlike RemoveOnCascade, the remaining vertices are not
            // recomputed.
            Module1.erase((Wellemex.Collections.AlignmentVertexVector*)pAlignment, (uint)i, (uint)count);
        }

        /// <summary>
        /// Método para eliminar el vertice del alineamiento planificado
        /// </summary>
        /// <param name="i"></param>
        public unsafe void Remove(int i)
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();
            uint pos = (uint)(i);

            Module1.erase((Wellemex.Collections.AlignmentVertexVector*)(pAlignment), pos, 1u);
        }

        /// <summary>
        /// Abreviatura por para el uso del Get de \ref AlignmentVertexVector del Alignment.
        /// </summary>
        /// <param name="i"></param>
        public unsafe AlignmentVertex this[int i]
        {
            get
            {
                return Get(i);
            }
            set
            {
                // Obtener primera la dirección.
                Wellemex.Alignments.AlignmentVertex* pTarget = Module1.at((Wellemex.Collections.AlignmentVertexVector*)(_NativePtr.ToPointer()), ((uint)(i)));

                // Obtener el vertice a asignar.
                IntPtr valuePtr = value.GetNativePtr();
                Wellemex.Alignments.AlignmentVertex* pValue = (Wellemex.Alignments.AlignmentVertex*)valuePtr.ToPointer();

                // Asignar.
                Module1.assign(pTarget, pValue);
            }
        }

        #region base class methods
        /// <summary>
        /// Frees the native alignment; any vertex wrappers obtained from Get stop being valid.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeAlignment();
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
