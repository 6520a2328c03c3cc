using System;
using System.Collections.Generic;

namespace Wellemex.Wrappers.Alignments
{
    /// <summary>
    /// Members of Alignment that the other overloads and Dispose call, over the native module.
    /// </summary>
    public partial class Alignment
    {
        /// <summary>
        /// Points of the alignment as x, y pairs, every curveStep along curves, offset to the right
        /// of the alignment; types and pks hold each point's segment type and station.
        /// </summary>
        public unsafe List<double> ToPolyline(double curveStep, double offset, out List<SEGMENT_TYPE> types, out List<double> pks)
        {
            var xy = new List<double>();
            var nativeTypes = new List<int>();
            pks = new List<double>();
            Module1.ToPolyline((Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer(), curveStep, offset, xy, nativeTypes, pks);
            types = nativeTypes.ConvertAll(t => (SEGMENT_TYPE)t);
            return xy;
        }

        public List<double> ToPolyline(double curveStep, double offset, out List<SEGMENT_TYPE> types)
        {
            List<double> pks;
            return ToPolyline(curveStep, offset, out types, out pks);
        }

        public List<double> ToPolyline(double curveStep, double offset)
        {
            List<SEGMENT_TYPE> types;
            return ToPolyline(curveStep, offset, out types);
        }

        /// <summary>
        /// Dimension ticks from fromPk to toPk: short every shortDelta, long at multiples of
        /// longDelta, and one at each vertex when markSingularPoints is set.
        /// </summary>
        public unsafe List<AlignmentDimension> Dimensions(double fromPk, double toPk, bool markSingularPoints, double shortDelta, double longDelta)
        {
            var result = new List<AlignmentDimension>();
            Wellemex.Collections.AlignmentDimensionVector* pDimensions = Module1.Dimensions((Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer(), fromPk, toPk, markSingularPoints, shortDelta, longDelta);
            for (uint i = 0; i < (uint)(*(int*)(((byte*)pDimensions) + 4)); i++)
                result.Add(new AlignmentDimension(new IntPtr(Module1.at(pDimensions, i))));
            Module1.__dtor(pDimensions);
            Module1.@delete(pDimensions, 8u);
            return result;
        }

        unsafe void DisposeAlignment()
        {
            Wellemex.Alignments.Alignment* pAlignment = (Wellemex.Alignments.Alignment*)this._NativePtr.ToPointer();
            if (pAlignment != null)
            {
                Module1.__dtor(pAlignment);
                Module1.@delete(pAlignment, 36u);
            }
            _NativePtr = IntPtr.Zero;
        }
    }
}
