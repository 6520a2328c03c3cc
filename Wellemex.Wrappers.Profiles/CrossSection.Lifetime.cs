using System;

namespace Wellemex.Wrappers.Profiles
{
    /// <summary>
    /// Members of CrossSection and SkewedCrossSection that their other members and Dispose call.
    /// </summary>
    public partial class CrossSection
    {
        /// <summary>
        /// Creates an empty native cross section that this wrapper owns.
        /// </summary>
        public unsafe CrossSection()
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)Module1.@new(32ul);
            this._NativePtr = new IntPtr(Module1.CrossSection_Construct(native));
        }

        /// <summary>
        /// The node is borrowed from the native vector and is valid until the section changes.
        /// </summary>
        unsafe public CrossSectionNode Get(int i)
        {
            Wellemex.Profiles.CrossSection* native = (Wellemex.Profiles.CrossSection*)this._NativePtr.ToPointer();
            return new CrossSectionNode(new IntPtr(Module1.CrossSection_Get(native, (uint)(i))));
        }

        unsafe private void _ManagedDelete()
        {
            if (this._NativePtr != IntPtr.Zero)
            {
                Module1.CrossSection_Destruct(this._NativePtr.ToPointer());
                Module1.delete(this._NativePtr.ToPointer(), 32ul);
            }
            this._NativePtr = IntPtr.Zero;
        }
    }

    public partial class SkewedCrossSection
    {
        unsafe private void _ManagedDelete()
        {
            if (this._NativePtr != IntPtr.Zero)
            {
                Module1.CrossSection_Destruct(this._NativePtr.ToPointer());
                Module1.delete(this._NativePtr.ToPointer(), 32ul);
            }
            this._NativePtr = IntPtr.Zero;
        }
    }
}
