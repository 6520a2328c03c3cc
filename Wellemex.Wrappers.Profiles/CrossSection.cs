/*
 * Wraps a native cross-section object reached through _NativePtr. Each member casts that pointer
 * back to a native CrossSection and passes it to a Module1 function, so the pointer must refer to
 * a live native object for as long as the wrapper is used. NextPk and PrevPk chain a neighbour
 * search with CrossSection_Get to turn a found index into the stored value. Only an explicit
 * Dispose releases native state, through _ManagedDelete.
 */
using System;
using System.Runtime.InteropServices;
using Wellemex.Collections;

namespace Wellemex.Wrappers.Profiles
{
    public partial class CrossSection : IDisposable
    {
        public enum FILE_FORMATS
        {
            kTRA
        }

        protected IntPtr _NativePtr;

        public IntPtr GetNativePtr()
        {
            return this._NativePtr;
        }

        /// <summary>
        /// Returns the native search result unchanged; NextPk and PrevPk treat -1 as no match.
        /// </summary>
        unsafe public int FindPrevPk(double pk)
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            return Module1.CrossSection_FindPrevPk(native, pk);
        }

        unsafe public int FindNextPk(double pk)
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            return Module1.CrossSection_FindNextPk(native, pk);
        }

        unsafe public double NextPk(double pk)
        {
            // Example: if FindNextPk returns 3, the node at index 3 is fetched and its first
            // double is returned; if it returns -1, the result is -1d and no node is read.
            double result;
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            int index = Module1.CrossSection_FindNextPk(native, pk);
            if (index == -1)
            {
                result = -1d;
            }
            else
            {
                // The node pointer is read as a double at offset zero, the same field that
                // CrossSectionNode.Pk reads and writes.
                double* nodePk = (double*)Module1.CrossSection_Get(native, (uint)(index));
                result = *nodePk;
            }
            return result;
        }

        unsafe public double PrevPk(double pk)
        {
            // Mirrors NextPk with the backward search, so both methods use the same -1 result when
            // there is no neighbour.
            double result;
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            int index = Module1.CrossSection_FindPrevPk(native, pk);
            if (index == -1)
            {
                result = -1d;
            }
            else
            {
                double* nodePk = (double*)Module1.CrossSection_Get(native, (uint)(index));
                result = *nodePk;
            }
            return result;
        }

        /// <summary>
        /// Takes a node position, whereas HeightAtPk takes a value to look up; pos is cast to uint
        /// for the native call.
        /// </summary>
        unsafe public double HeightAtDistance(int pos, double distance)
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            return Module1.CrossSection_HeightAtDistance(native, (uint)(pos), distance);
        }

        unsafe public double HeightAtPk(double pk, double distance)
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            return Module1.CrossSection_HeightAtPk(native, pk, distance);
        }

        /// <summary>
        /// Passes the node's native pointer to the section; the managed node wrapper still holds
        /// the same pointer afterwards.
        /// </summary>
        unsafe public void Add(CrossSectionNode node)
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            System.IntPtr nodePtr = node.GetNativePtr();
            Wellemex.Profiles.CrossSectionNode* nativeNode;
            nativeNode = (Wellemex.Profiles.CrossSectionNode*)nodePtr.ToPointer();
            Module1.CrossSection_Add(native, nativeNode);
        }

        unsafe public void Remove(int i, int count)
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            Module1.CrossSection_Remove(native, (uint)(i), (uint)(count));
        }

        /// <summary>
        /// Removes the single node at index i, the same as calling Remove(i, 1).
        /// </summary>
        unsafe public void Remove(int i)
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            Module1.CrossSection_Remove(native, (uint)(i), (uint)1);
        }

        /// <summary>
        /// Read-only indexer that delegates to Get(i).
        /// </summary>
        public CrossSectionNode this[int i]
        {
            get
            {
                return Get(i);
            }
        }

        /// <summary>
        /// Native state is released only on the explicit path; with isDisposing false nothing is
        /// done.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] System.Boolean isDisposing)
        {
            if (isDisposing)
            {
                this._ManagedDelete();
            }
        }

        /// <summary>
        /// Suppressing finalization after the release stops the runtime from running a finalizer on
        /// an object that has already been cleaned up.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
