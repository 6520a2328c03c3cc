/*
 * Wraps a native super-elevation object held through a raw pointer and exposes it as an indexed,
 * sortable collection of SuperElevationNode wrappers. The constructor allocates and constructs the
 * native object. Every other member casts the stored pointer back, either to the native
 * SuperElevation or to Collection, and forwards to a Module1 function. Nodes read through the
 * indexer are non-owning views, and Add and InsertAt pass on only a node's native pointer.
 */
using System;
using Wellemex.Alignments;
using Wellemex.Collections;

namespace Wellemex.Wrappers.Alignments
{
    /// <summary>
    /// SuperElevation - Class.
    /// </summary>
    public partial class SuperElevation : IDisposable
    {

        /// <summary>
        /// Address of the native object, or zero when allocation returned null; members use it
        /// directly, so it must be non-zero before they are called.
        /// </summary>
        protected IntPtr _nativePtr;
        /// <summary>
        /// Returns the native pointer (IntPtr) of the SuperElevation.
        /// </summary>
        /// <returns>Native pointer. </returns>
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
		public enum FILE_FORMAT : int
		{
			kPER = 0,
		}

		/// <summary>
		/// Constructor SuperElevation. Initialises the underlying unmanaged object (SuperElevation).
		/// </summary>
		public SuperElevation()
		{
			unsafe
			{
				Wellemex.Alignments.SuperElevation* native;
				// Allocates 56 raw bytes, the same size handed to delete if construction fails.
				Wellemex.Alignments.SuperElevation* memory = (Wellemex.Alignments.SuperElevation*)Module1.@new(56);
				// Stays false only if the native constructor throws, so the finally block frees
				// the raw memory; a null allocation counts as handled and skips the delete.
				bool native_constructed = false;
				try
				{
					if (memory == null)
					{
						native = null;
						native_constructed = true;
					}
					else
					{
						native = Module1.SuperElevation_SuperElevation(memory);
						native_constructed = true;
					}
				}
				finally
				{
					if (!native_constructed)
					{
						Module1.delete(memory, 56);
					}
				}
				this._nativePtr = new IntPtr(native);
			}
		}

        /// <summary>
        /// Sort
        /// </summary>

        public void Sort()
        {
            unsafe
            {
                Module1.SuperElevation_Sort((Wellemex.Alignments.SuperElevation*)_nativePtr);
            }
        }

        /// <summary>
        /// Invert
        /// </summary>

        public void Invert()
        {
            unsafe
            {
                Module1.SuperElevation_Invert((Wellemex.Alignments.SuperElevation*)_nativePtr);
            }
        }

        /// <summary>
        /// []
        /// </summary>

        public SuperElevationNode this[int i]
        {
            get
            {
                unsafe
                {
					Wellemex.Alignments.SuperElevationNode* node;
					// Here the same pointer is treated as a Collection, and the index is converted
					// to unsigned before the native lookup.
					node = Module1.Alignments_SuperElevation_opArray((Collection*)_nativePtr, (uint)i);
                    IntPtr ptr = new IntPtr(node);
                    // The wrapper is created non-owning, so disposing it leaves the element inside
                    // the collection untouched.
                    return new SuperElevationNode(ptr);
                }
            }
        }

        /// <summary>
        /// Add
        /// </summary>

        public void Add(SuperElevationNode node)
        {
            IntPtr p_node;
            p_node = node.GetNativePtr();
            unsafe
            {
                Collection* collection = (Collection*)_nativePtr;
                Module1.Alignments_SuperElevation_push_back(collection, (Wellemex.Alignments.SuperElevationNode*)p_node.ToPointer());
			}

        }

        /// <summary>
        /// InsertAt
        /// </summary>

        public void InsertAt(int i, SuperElevationNode node)
        {
            IntPtr p_node;
            p_node = node.GetNativePtr();
            unsafe
            {
                Collection* collection = (Collection*)_nativePtr;
				Module1.SuperElevation_insert(collection, (uint)i, (Wellemex.Alignments.SuperElevationNode*)p_node.ToPointer());
            }
        }

        /// <summary>
        /// erase
        /// </summary>

        public void Remove(int i,int count)
        {
            unsafe
            {
                Collection* collection = (Collection*)_nativePtr;
                // Removes count elements starting at index i, both converted to unsigned.
                Module1.SuperElevation_erase(collection, (uint)i, (uint)count);
            }
        }

        /// <summary>
        /// erase
        /// </summary>

        public void Remove(int i)
        {
            unsafe
            {
                Collection* collection = (Collection*)_nativePtr;
                // Single-element form, equivalent to Remove(i, 1).
                Module1.SuperElevation_erase(collection, (uint)i,  1);
            }
        }


		#region dispose

		/// <summary>
		/// Only the explicit Dispose path releases the native object; a call with disposing false
		/// does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DtorSuperElevation();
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
