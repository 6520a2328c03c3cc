using System;

namespace Wellemex.Wrappers.Profiles
{
    /// <summary>
    /// Members of Longitudinal that its indexer, Remove(int) and Dispose call.
    /// </summary>
    public partial class Longitudinal
    {
        /// <summary>
        /// The node is borrowed from the native vector and is valid until the profile changes.
        /// </summary>
        public unsafe LongProfileNode Get(int i)
        {
            var node = NativeModule.LongProfileNode_ptr_Longitudinal_Get_uint_Longitudinal_ptr((Wellemex.Collections.NodeList*)this._NativePtr.ToPointer(), unchecked((uint)i));
            return new LongProfileNode(new IntPtr(node));
        }

        public unsafe void Remove(int i, int count)
        {
            NativeModule.void_Longitudinal_Remove_uint_uint_Longitudinal_ptr((Wellemex.Collections.NodeList*)this._NativePtr.ToPointer(), unchecked((uint)i), unchecked((uint)count));
        }

        /// <summary>
        /// Frees the native profile only when this wrapper created it.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (this._IsOwner && this._NativePtr != IntPtr.Zero)
            {
                var pointer = (Wellemex.Profiles.Longitudinal*)this._NativePtr.ToPointer();
                NativeModule.void_Longitudinal_dtor_Longitudinal_ptr(pointer);
                NativeModule.delete(pointer, 56ul);
            }
            this._NativePtr = IntPtr.Zero;
        }
    }
}
