/*
 * Frees the native dimension behind an AlignmentDimension, and lets an AlignmentDimensionText wrap
 * native memory without owning it.
 */
using System;

namespace Wellemex.Wrappers.Alignments
{
    public partial class AlignmentDimension
    {
        unsafe void DisposeAlignmentDimension()
        {
            Wellemex.Alignments.AlignmentDimension* pDimension = (Wellemex.Alignments.AlignmentDimension*)this._NativePtr.ToPointer();
            if (pDimension != null)
            {
                // The destructor runs before delete hands the memory back, since it still works on
                // the live object.
                Module1.__dtor(pDimension);
                Module1.@delete(pDimension, 88u);
            }
            // A repeat call then finds null and frees nothing.
            _NativePtr = IntPtr.Zero;
        }
    }

    public partial class AlignmentDimensionText
    {
        /// <summary>
        /// Wraps a text of a dimension's native text vector, as AlignmentDimension.Texts builds them.
        /// </summary>
        public AlignmentDimensionText(IntPtr native)
        {
            _NativePtr = native;
            isPtrOwner = false;
        }
    }
}
