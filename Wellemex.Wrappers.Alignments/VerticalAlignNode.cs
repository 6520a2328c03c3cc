using System;
using System.Runtime.InteropServices;
using Wellemex;

namespace Wellemex.Wrappers.Alignments
{
	/// <summary>
	/// Wraps a native node pointer as given, without copying it.
	/// </summary>
	public class VerticalAlignNode : IDisposable
	{
		private IntPtr nativePtr;

		/// <summary>
		/// Whether this wrapper owns the native node; a node of a VerticalAlignment belongs to it.
		/// </summary>
		private bool isPtrOwner;

		public IntPtr GetNativePtr()
		{
			return nativePtr;
		}

		public VerticalAlignNode(IntPtr nativeNode)
		{
			nativePtr = nativeNode;
			isPtrOwner = false;
		}

		private unsafe void DeleteNative()
		{
			// Frees the node as a 72-byte native block, only if this wrapper owns it.
			if (isPtrOwner)
				Module1.delete(nativePtr.ToPointer(), 72uL);
		}

		public unsafe VERTICAL_AGREEMENT_SIMMETRY Type
		{
			get
			{
				// The symmetry value is stored as the first int of the native node.
				return (VERTICAL_AGREEMENT_SIMMETRY)(*(int*)nativePtr.ToPointer());
			}
			
			set
			{
				*(int*)nativePtr.ToPointer() = (int)value;
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DeleteNative();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
