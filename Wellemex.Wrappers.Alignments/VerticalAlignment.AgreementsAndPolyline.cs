using System;
using System.Collections.Generic;
using NativeVerticalAlignment = Wellemex.Alignments.VerticalAlignment;

namespace Wellemex.Wrappers.Alignments
{
	/// <summary>
	/// Symmetry of a vertical agreement, the first int of a native node.
	/// </summary>
	public enum VERTICAL_AGREEMENT_SIMMETRY
	{
		kSymmetric,
		kAsymmetric
	}

	/// <summary>
	/// Kind of the agreements of a vertical alignment, as SetAgreement reports it.
	/// </summary>
	public enum VERTICAL_AGREEMENT_TYPE
	{
		kNone,
		kConvex,
		kConcave,
		kMixed
	}

	public partial class VerticalAlignment
	{
		/// <summary>
		/// Station and height pairs every step along the alignment, parabolic within agreements.
		/// </summary>
		public unsafe List<double> ToPolyline(double step)
		{
			return Module1.ToPolyline((NativeVerticalAlignment*)nativePtr.ToPointer(), step);
		}

		private unsafe void DisposeVerticalAlignment()
		{
			NativeVerticalAlignment* ptr = (NativeVerticalAlignment*)nativePtr.ToPointer();
			if (ptr != null)
			{
				Module1.__dtor(ptr);
				Module1.delete(ptr, 40uL);
			}
			nativePtr = IntPtr.Zero;
		}
	}
}
