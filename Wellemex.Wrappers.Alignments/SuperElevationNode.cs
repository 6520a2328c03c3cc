/*
 * Wraps a native super-elevation node reached through a raw pointer and exposes its leading double
 * as Pk. The shown constructor wraps an existing address as non-owning, and disposal frees native
 * memory only when mIsOwner is true.
 */
using System;
using Wellemex.Alignments;

namespace Wellemex.Wrappers.Alignments
{
    /// <summary>
    /// SuperElevationNode - Class.
    /// </summary>
    public class SuperElevationNode : IDisposable
    {
        protected IntPtr _nativePtr;
        /// <summary>
        /// Returns the native pointer (IntPtr) of the SuperElevationNode.
        /// </summary>
        /// <returns>Native pointer. </returns>
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
        /// <summary>
        /// When true, Dispose frees the 24-byte native block; the shown constructor sets it false.
        /// </summary>
        protected bool mIsOwner;

        public double Pk
        {
            get
            {
                unsafe
                {
                    // Pk is the double stored at offset zero of the native node.
                    return (*((Double*)_nativePtr));
                }
            }
            set
            {
                unsafe
                {
                    *((Double*)_nativePtr) = value;
                }
            }
        }

        /// <summary>
        /// Constructor SuperElevationNode. Wraps an existing unmanaged object (SuperElevationNode).
        /// </summary>
		public SuperElevationNode(IntPtr ptr)
		{
			this._nativePtr = ptr;
			this.mIsOwner = false;
		}

		#region dispose

		unsafe void DtorSuperElevationNode()
		{
			if (mIsOwner == true)
			{
				// Skipped for non-owning wrappers, such as those returned by the SuperElevation
				// indexer.
				Module1.delete(_nativePtr.ToPointer(), 24);
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DtorSuperElevationNode();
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
