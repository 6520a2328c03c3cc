/*
 * Wraps a native Longitudinal object and forwards each operation to a NativeModule export that
 * receives the stored pointer. The allocating constructors reserve memory with
 * NativeModule.@new(56) and run either the native default constructor or its copy constructor in
 * that memory, and they mark the wrapper as owner. The IntPtr constructor adopts an existing
 * object without taking ownership. Node insertion hands over the native pointers held by
 * LongProfileNode wrappers, and explicit disposal goes through ReleaseNative.
 */
using System;
using System.Runtime.InteropServices;

namespace Wellemex.Wrappers.Profiles
{
    public partial class Longitudinal : IDisposable
    {
        public enum FILE_FORMAT
        {
            kLON = 0
        }

        /// <summary>
        /// Each wrapper method casts this address back to a native pointer type. It stays zero when
        /// the allocator returned null.
        /// </summary>
        protected IntPtr _NativePtr;

        /// <summary>
        /// True when this wrapper allocated the native object itself, false when it adopted an
        /// existing pointer.
        /// </summary>
        protected bool _IsOwner;

        public IntPtr GetNativePtr()
        {
            return _NativePtr;
        }

        /// <summary>
        /// With a null argument this builds a fresh default-constructed native object, the same as
        /// the parameterless constructor. Otherwise the native copy constructor fills a separate
        /// allocation from other's native data.
        /// </summary>
        public unsafe Longitudinal(Longitudinal other)
        {
            this._IsOwner = true;
            checked
            {
                if (other == null)
                {
                    Wellemex.Profiles.Longitudinal* memory = (Wellemex.Profiles.Longitudinal*)NativeModule.@new(56ul);
                    try
                    {
                        Wellemex.Profiles.Longitudinal* constructed;
                        // If the allocator returned null, the native constructor is skipped and
                        // _NativePtr ends up zero; no exception is raised here.
                        if (memory != null)
                        {
                            constructed = NativeModule.void_Longitudinal_Longitudinal_ptrvoid_Longitudinal_ptr(memory);
                        }
                        else
                        {
                            constructed = null;
                        }
                        this._NativePtr = new IntPtr(constructed);
                        return;
                    }
                    catch
                    {
                        // If the native constructor throws, the raw block is freed with the same
                        // size it was allocated with, and then the exception propagates, so the
                        // allocation does not leak.
                        NativeModule.delete(memory, 56ul);
                        throw;
                    }
                }
                // other's native object is the source of the copy; other's wrapper and its
                // ownership flag are left as they were.
                Wellemex.Profiles.Longitudinal* source = (Wellemex.Profiles.Longitudinal*)other._NativePtr.ToPointer();
                Wellemex.Profiles.Longitudinal* copyMemory = (Wellemex.Profiles.Longitudinal*)NativeModule.@new(56ul);
                try
                {
                    Wellemex.Profiles.Longitudinal* copied;
                    if (copyMemory != null)
                    {
                        copied = NativeModule.void_Longitudinal_Longitudinal_ptr_Longitudinal_ptrvoid_Longitudinal_ptr(copyMemory, source);
                    }
                    else
                    {
                        copied = null;
                    }
                    this._NativePtr = new IntPtr(copied);
                }
                catch
                {
                    NativeModule.delete(copyMemory, 56ul);
                    throw;
                }
            }
        }

        /// <summary>
        /// Adopts the given pointer as is, with no copy and no ownership, so disposing this wrapper
        /// leaves that object to whoever allocated it.
        /// </summary>
        public Longitudinal(IntPtr native)
        {
            this._IsOwner = false;
            this._NativePtr = native;
        }

        /// <summary>
        /// Allocates and default-constructs a native object, with the same handling of a null
        /// allocation and of a throwing constructor as the copy constructor's null branch.
        /// </summary>
        public unsafe Longitudinal()
        {
            this._IsOwner = true;
            checked
            {
                Wellemex.Profiles.Longitudinal* memory = (Wellemex.Profiles.Longitudinal*)NativeModule.@new(56ul);
                try
                {
                    Wellemex.Profiles.Longitudinal* constructed;
                    if (memory != null)
                    {
                        constructed = NativeModule.void_Longitudinal_Longitudinal_ptrvoid_Longitudinal_ptr(memory);
                    }
                    else
                    {
                        constructed = null;
                    }
                    this._NativePtr = new IntPtr(constructed);
                }
                catch
                {
                    NativeModule.delete(memory, 56ul);
                    throw;
                }
            }
        }

        public unsafe void Sort()
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            NativeModule.void_Longitudinal_Sort_Longitudinal_ptr(pointer);
        }

        public unsafe void OffsetPKs(double offset)
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            NativeModule.void_Longitudinal_OffsetPKs_dbl_Longitudinal_ptr(pointer, offset);
        }

        public unsafe void OffsetHeights(double offset)
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            NativeModule.void_Longitudinal_OffsetHeights_dbl_Longitudinal_ptr(pointer, offset);
        }

        /// <summary>
        /// None of these queries computes anything in managed code; each result comes straight from
        /// the native export for this object.
        /// </summary>
        public unsafe double MinHeight()
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.dbl_Longitudinal_MinHeight_void_Longitudinal_ptr(pointer);
        }

        public unsafe double MaxHeight()
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.dbl_Longitudinal_MaxHeight_void_Longitudinal_ptr(pointer);
        }

        public unsafe double Length()
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.dbl_Longitudinal_Length_void_Longitudinal_ptr(pointer);
        }

        public unsafe double AvgSlope()
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.dbl_Longitudinal_AvgSlope_void_Longitudinal_ptr(pointer);
        }

        public unsafe double MinSlope()
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.dbl_Longitudinal_MinSlope_void_Longitudinal_ptr(pointer);
        }

        public unsafe double MaxSlope()
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.dbl_Longitudinal_MaxSlope_void_Longitudinal_ptr(pointer);
        }

        /// <summary>
        /// Passes the native int result through unchanged instead of converting it to bool, so
        /// callers interpret the value themselves.
        /// </summary>
        public unsafe int ExistsNode(double pk, double height)
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.int_Longitudinal_ExistsNode_dbl_dbl_Longitudinal_ptr(pointer, pk, height);
        }

        public unsafe int ExistsPk(double pk)
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.int_Longitudinal_ExistsPk_dbl_Longitudinal_ptr(pointer, pk);
        }

        public unsafe double Height(double pk)
        {
            var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
            return NativeModule.dbl_Longitudinal_Height_dbl_Longitudinal_ptr(pointer, pk);
        }

        /// <summary>
        /// The index goes through an unchecked uint cast, so a negative value wraps instead of
        /// throwing: -1 becomes 4294967295. The native export takes this object as a NodeList
        /// pointer along with node's native pointer.
        /// </summary>
        public unsafe void Add(int i, LongProfileNode node)
        {
            IntPtr nodePtr = node.GetNativePtr();
            NativeModule.void_Longitudinal_Add_uint_LongProfileNode_ptr_Longitudinal_ptr((Wellemex.Collections.NodeList*)this._NativePtr.ToPointer(), unchecked((uint)i), (Wellemex.Profiles.LongProfileNode*)nodePtr.ToPointer());
        }

        public unsafe void Add(LongProfileNode node)
        {
            IntPtr nodePtr = node.GetNativePtr();
            NativeModule.void_Longitudinal_Add_LongProfileNode_ptr_Longitudinal_ptr((Wellemex.Collections.NodeList*)this._NativePtr.ToPointer(), (Wellemex.Profiles.LongProfileNode*)nodePtr.ToPointer());
        }

        /// <summary>
        /// Delegates to the two-argument Remove, passing 1 as the second argument.
        /// </summary>
        public void Remove(int i)
        {
            this.Remove(i, 1);
        }

        /// <summary>
        /// Read-only; each access calls Get(i), which produces the returned wrapper.
        /// </summary>
        public LongProfileNode this[int i]
        {
            get
            {
                return this.Get(i);
            }
        }

        /// <summary>
        /// Only the disposing branch releases anything. Called with false, this class does nothing,
        /// so native cleanup depends on an explicit Dispose call.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseNative();
            }
        }

        /// <summary>
        /// Releases through Dispose(true) and then suppresses finalization, so the runtime no
        /// longer queues the object for a finalizer.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
