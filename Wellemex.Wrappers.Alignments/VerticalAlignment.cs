/*
 * Wraps a native vertical alignment held in unmanaged memory and exposes its operations to managed
 * code. The constructor allocates the native object and keeps its address in nativePtr. Every
 * other member casts that pointer back, forwards its arguments to a Module1 function and returns
 * the result, cast to a managed type where needed. Node access treats the same pointer as a node
 * vector: the indexer wraps one element in a VerticalAlignNode that does not own it, while Add and
 * Remove push to and erase from that vector. Release goes through Dispose, which calls
 * DisposeVerticalAlignment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Wellemex;
using Wellemex.Alignments;
using Wellemex.Collections;
using NativeVerticalAlignment = Wellemex.Alignments.VerticalAlignment;
using NativeVerticalAlignNode = Wellemex.Alignments.VerticalAlignNode;

namespace Wellemex.Wrappers.Alignments
{
	public partial class VerticalAlignment : IDisposable
	{
		/// <summary>
		/// Members keep their default values, ASCII = 0 through TCP = 3, so reordering them changes
		/// the integer each one stands for.
		/// </summary>
		public enum FILE_FORMAT
		{
			ASCII,
			RAS,
			TXT,
			TCP
		}

		private IntPtr nativePtr;

		public IntPtr GetNativePtr()
		{
			return nativePtr;
		}

		/// <summary>
		/// Allocates a 40-byte native block and runs the native constructor in it. The finally
		/// block frees that block only when the constructor throws, so the exception leaves no
		/// allocation behind.
		/// </summary>
		public unsafe VerticalAlignment()
		{
			NativeVerticalAlignment* memory = (NativeVerticalAlignment*)Module1.@new(40uL);
			NativeVerticalAlignment* native = null;
			bool constructed = false;
			try
			{
				// When allocation returns null the constructor is skipped, native stays null and
				// nativePtr ends up as IntPtr.Zero.
				if (memory != null)
				{
					native = Module1.__ctor(memory);
				}
				// Reached only if the native constructor did not throw.
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					Module1.delete(memory, 40uL);
				}
			}
			nativePtr = new IntPtr(native);
		}

		/// <summary>
		/// The int index is cast to uint, so -1 reaches the native at call as 4294967295. The
		/// returned wrapper comes from the constructor that sets isPtrOwner to false, so disposing
		/// it never frees the element.
		/// </summary>
		public unsafe VerticalAlignNode this[int i]
		{
			get
			{
				NativeVerticalAlignment* ptr = (NativeVerticalAlignment*)nativePtr.ToPointer();
				// The alignment pointer itself is passed as the node vector, so at, push_back and
				// erase all work on this same native object.
				IntPtr nativeNode = new IntPtr(Module1.at((VerticalAlignNodeVector*)ptr, (uint)i));
				return new VerticalAlignNode(nativeNode);
			}
		}

		/// <summary>
		/// Only the node's native pointer is handed to push_back. The managed node wrapper itself
		/// is not kept.
		/// </summary>
		public unsafe void Add(VerticalAlignNode node)
		{
			void* ptr = nativePtr.ToPointer();
			NativeVerticalAlignNode* pNode = (NativeVerticalAlignNode*)node.GetNativePtr().ToPointer();
			Module1.push_back((VerticalAlignNodeVector*)ptr, pNode);
		}

		/// <summary>
		/// Both arguments are cast to uint before erase; for example, Remove(2, 3) passes 2 and 3.
		/// The single-argument overload below is the same as Remove(i, 1).
		/// </summary>
		public unsafe void Remove(int i, int count)
		{
			Module1.erase((VerticalAlignNodeVector*)nativePtr.ToPointer(), (uint)i, (uint)count);
		}

		public unsafe void Remove(int i)
		{
			Module1.erase((VerticalAlignNodeVector*)nativePtr.ToPointer(), (uint)i, 1u);
		}

		/// <summary>
		/// These query members pass nativePtr and their arguments to the Module1 function of the
		/// same name and return its result unchanged.
		/// </summary>
		public unsafe double FirstPk()
		{
			return Module1.FirstPk((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		public unsafe double LastPk()
		{
			return Module1.LastPk((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		public unsafe int FindPk(double pk)
		{
			return Module1.FindPk((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		public unsafe double MinHeight()
		{
			return Module1.MinHeight((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		public unsafe double MaxHeight()
		{
			return Module1.MaxHeight((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		/// <summary>
		/// Takes no argument and returns the native result cast to VERTICAL_AGREEMENT_TYPE.
		/// </summary>
		public unsafe VERTICAL_AGREEMENT_TYPE SetAgreement()
		{
			return (VERTICAL_AGREEMENT_TYPE)Module1.SetAgreement((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		public unsafe void Sort()
		{
			Module1.Sort((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		/// <summary>
		/// U1 marshals the bool return as a single byte; the same attribute marks every
		/// bool-returning member below.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool ExistsNodeWithPk(double pk)
		{
			return Module1.ExistsNodeWithPk((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		/// <summary>
		/// Unlike the indexer and Remove, the index-taking members from here on accept uint
		/// directly, so this wrapper does no sign conversion for them.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AdjustPrevTangent(uint i)
		{
			return Module1.AdjustPrevTangent((NativeVerticalAlignment*)nativePtr.ToPointer(), i);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AdjustNextTangent(uint i)
		{
			return Module1.AdjustNextTangent((NativeVerticalAlignment*)nativePtr.ToPointer(), i);
		}

		public unsafe void OffsetPk(double offset)
		{
			Module1.OffsetPk((NativeVerticalAlignment*)nativePtr.ToPointer(), offset);
		}

		public unsafe void OffsetHeight(double offset)
		{
			Module1.OffsetHeight((NativeVerticalAlignment*)nativePtr.ToPointer(), offset);
		}

		/// <summary>
		/// The uint overload passes one index, while the parameterless overload below calls a
		/// separate native SetSlopes with only the alignment. RecalculateByKv and
		/// RecalculateByTangent are paired the same way.
		/// </summary>
		public unsafe void SetSlopes(uint i)
		{
			Module1.SetSlopes((NativeVerticalAlignment*)nativePtr.ToPointer(), i);
		}

		public unsafe void SetSlopes()
		{
			Module1.SetSlopes((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		public unsafe void RecalculateByKv(uint i)
		{
			Module1.RecalculateByKv((NativeVerticalAlignment*)nativePtr.ToPointer(), i);
		}

		public unsafe void RecalculateByKv()
		{
			Module1.RecalculateByKv((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		public unsafe void RecalculateByTangent(uint i)
		{
			Module1.RecalculateByTangent((NativeVerticalAlignment*)nativePtr.ToPointer(), i);
		}

		public unsafe void RecalculateByTangent()
		{
			Module1.RecalculateByTangent((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetKv(uint i, double kv)
		{
			return Module1.SetKv((NativeVerticalAlignment*)nativePtr.ToPointer(), i, kv);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetTangent(uint i, double tangent)
		{
			return Module1.SetTangent((NativeVerticalAlignment*)nativePtr.ToPointer(), i, tangent);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetArrow(uint i, double arrow)
		{
			return Module1.SetArrow((NativeVerticalAlignment*)nativePtr.ToPointer(), i, arrow);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetTangent2(uint i, double tangent)
		{
			return Module1.SetTangent2((NativeVerticalAlignment*)nativePtr.ToPointer(), i, tangent);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetKv2(uint i, double kv)
		{
			return Module1.SetKv2((NativeVerticalAlignment*)nativePtr.ToPointer(), i, kv);
		}

		public unsafe double GetKv(double pk)
		{
			return Module1.GetKv((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		public unsafe double GetTangent(double pk)
		{
			return Module1.GetTangent((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		public unsafe double GetKv2(double pk)
		{
			return Module1.GetKv2((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		public unsafe double GetTangent2(double pk)
		{
			return Module1.GetTangent2((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		/// <summary>
		/// This overloads object.GetType, so GetType() with no argument still returns System.Type.
		/// The value here comes from the native GetSymmetry and is cast to
		/// VERTICAL_AGREEMENT_SIMMETRY.
		/// </summary>
		public unsafe VERTICAL_AGREEMENT_SIMMETRY GetType(double pk)
		{
			return (VERTICAL_AGREEMENT_SIMMETRY)Module1.GetSymmetry((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		public unsafe double GetArrow(double pk)
		{
			return Module1.GetArrow((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		public unsafe int PkInAgreement(double pk)
		{
			return Module1.PkInAgreement((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetHeight(double pk, double height)
		{
			return Module1.SetHeight((NativeVerticalAlignment*)nativePtr.ToPointer(), pk, height);
		}

		public unsafe int PreviousNode(double pk)
		{
			return Module1.PreviousNode((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		public unsafe int NextNode(double pk)
		{
			return Module1.NextNode((NativeVerticalAlignment*)nativePtr.ToPointer(), pk);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddNode(double pk, double height)
		{
			return Module1.AddNode((NativeVerticalAlignment*)nativePtr.ToPointer(), pk, height);
		}

		/// <summary>
		/// other.nativePtr is read directly, so a null other throws NullReferenceException before
		/// any native call is made.
		/// </summary>
		public unsafe void AddVerticalAlignment(VerticalAlignment other)
		{
			void* ptr = nativePtr.ToPointer();
			NativeVerticalAlignment* pOther = (NativeVerticalAlignment*)other.nativePtr.ToPointer();
			Module1.AddVerticalAlignment((NativeVerticalAlignment*)ptr, pOther);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool RemoveVerticesBetween(double pk1, double pk2)
		{
			return Module1.RemoveVerticesBetween((NativeVerticalAlignment*)nativePtr.ToPointer(), pk1, pk2);
		}

		public unsafe void Reverse()
		{
			Module1.Reverse((NativeVerticalAlignment*)nativePtr.ToPointer());
		}

		/// <summary>
		/// Delegates to the ToPolyline overload that takes a double, passing 0.5.
		/// </summary>
		public List<double> ToPolyline()
		{
			return ToPolyline(0.5);
		}

		/// <summary>
		/// Only the disposing path releases anything, through DisposeVerticalAlignment; a call with
		/// false does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeVerticalAlignment();
			}
		}

		/// <summary>
		/// Public entry point of the dispose pattern: it routes through the virtual Dispose(bool),
		/// so subclasses can extend release by overriding it.
		/// </summary>
		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
