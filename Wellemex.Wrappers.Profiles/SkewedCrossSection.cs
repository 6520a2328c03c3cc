/*
 * Wraps a native skewed cross-section through _NativePtr and forwards lookup, element access,
 * insertion and removal to Module1 calls on that pointer. Get turns a native node address into a
 * new SkewedCrossSectionNode, and the indexer goes through Get. The nodes it returns therefore act
 * directly on native memory inside the section.
 */
using System;
using System.Runtime.InteropServices;
using Wellemex.Collections;

namespace Wellemex.Wrappers.Profiles
{
    public partial class SkewedCrossSection : IDisposable
    {
        public enum FILE_FORMATS
        {
            kTRA,
            kTRI,
            kTRB
        }

        protected IntPtr _NativePtr;

        public IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Returns the native search result unchanged; this class has one lookup instead of a
        /// previous/next pair.
        /// </summary>
        unsafe public int FindPk(double pk)
        {
            Wellemex.Profiles.SkewedCrossSection* native = (Wellemex.Profiles.SkewedCrossSection*)this._NativePtr.ToPointer();
            return Module1.SkewedCrossSection_FindPk(native, pk);
        }

        unsafe public SkewedCrossSectionNode Get(int i)
        {
            Wellemex.Profiles.SkewedCrossSection* native = (Wellemex.Profiles.SkewedCrossSection*)this._NativePtr.ToPointer();
            // Each call creates a new wrapper with _IsOwner false, so disposing it leaves the node
            // inside the section intact.
            Wellemex.Profiles.SkewedCrossSectionNode* node = Module1.SkewedCrossSection_Get(native, (uint)(i));
            IntPtr nodePtr = new IntPtr(node);
            return new SkewedCrossSectionNode(nodePtr);
        }

        /// <summary>
        /// Passes the node's native pointer to the section; the managed wrapper keeps the same
        /// pointer.
        /// </summary>
        unsafe public void Add(SkewedCrossSectionNode node)
        {
            Wellemex.Profiles.SkewedCrossSection* native = (Wellemex.Profiles.SkewedCrossSection*)this._NativePtr.ToPointer();
            System.IntPtr nodePtr = node.GetNativePtr();
            Wellemex.Profiles.SkewedCrossSectionNode* nativeNode;
            nativeNode = (Wellemex.Profiles.SkewedCrossSectionNode*)nodePtr.ToPointer();
            Module1.SkewedCrossSection_Add(native, nativeNode);
        }

        unsafe public void Remove(int i, int count)
        {
            Wellemex.Profiles.SkewedCrossSection* native = (Wellemex.Profiles.SkewedCrossSection*)this._NativePtr.ToPointer();
            Module1.SkewedCrossSection_Remove(native, (uint)(i), (uint)(count));
        }

        /// <summary>
        /// Removes one node, the same as calling Remove(i, 1).
        /// </summary>
        unsafe public void Remove(int i)
        {
            Wellemex.Profiles.SkewedCrossSection* native = (Wellemex.Profiles.SkewedCrossSection*)this._NativePtr.ToPointer();
            Module1.SkewedCrossSection_Remove(native, (uint)(i), (uint)1);
        }

        public SkewedCrossSectionNode this[int i]
        {
            get
            {
                return Get(i);
            }
        }

        /// <summary>
        /// As in CrossSection, only an explicit Dispose releases native state.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean isDisposing)
        {
            if (isDisposing)
            {
                this._ManagedDelete();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
