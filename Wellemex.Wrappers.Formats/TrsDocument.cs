/*
 * Wraps a native TRS document object in a managed class. The constructor creates the native object
 * and stores its address, each method forwards that address to a matching native function, and
 * Dispose destroys the object. Profiles are keyed by a double pk and handled as LnsDocument
 * wrappers around native profile pointers. The cross-section generators create a managed
 * CrossSection first, pass its native pointer for the native call to fill, and return it only when
 * that call reports success.
 */
using Wellemex.Wrappers.Formats;
using Wellemex.Wrappers.Profiles;
using System;
using System.Runtime.InteropServices;

namespace Wellemex.Wrappers.Formats
{
    public partial class TrsDocument : IDisposable
    {
        /// <summary>
        /// Address of the native document; set by the constructor and reset to IntPtr.Zero by
        /// Dispose, which treats zero as already destroyed.
        /// </summary>
        protected IntPtr _NativePtr;

        /// <summary>
        /// Exposes the raw address so other code can pass it to native calls, as AddProfile does
        /// with LnsDocument.GetNativePtr.
        /// </summary>
        public IntPtr GetNativePtr()
        {
            return _NativePtr;
        }

        public unsafe TrsDocument()
        {
            Wellemex.Formats.Trs.TrsDocument* native = Wellemex.Formats.Trs.TrsDocument.TrsDocument_construct_Formats_Trs_impl();
            _NativePtr = new IntPtr(native);
        }

        public unsafe uint ProfileCount()
        {
            return Wellemex.Formats.Trs.TrsDocument.TrsDocument_profileCount_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer());
        }

        /// <summary>
        /// The int comes straight from the native function, so what is returned for a pk that has
        /// no profile is decided there.
        /// </summary>
        public unsafe int FindPk(double pk)
        {
            return Wellemex.Formats.Trs.TrsDocument.TrsDocument_findPk_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), pk);
        }

        /// <summary>
        /// No bounds check is made here; i goes directly to the native function.
        /// </summary>
        public unsafe double Pk(uint i)
        {
            return Wellemex.Formats.Trs.TrsDocument.TrsDocument_pk_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), i);
        }

        public unsafe void RemoveProfile(double pk)
        {
            Wellemex.Formats.Trs.TrsDocument.TrsDocument_removeProfile_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), pk);
        }

        public unsafe void ClearProfiles()
        {
            Wellemex.Formats.Trs.TrsDocument.TrsDocument_clearProfiles_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer());
        }

        /// <summary>
        /// Each call with a found profile builds a new LnsDocument around the native pointer, so
        /// two calls with the same pk give two wrapper objects over one native profile.
        /// </summary>
        public unsafe Wellemex.Wrappers.Formats.LnsDocument Profile(double pk)
        {
            Wellemex.Formats.Lns.LnsDocument* nativeProfile = Wellemex.Formats.Trs.TrsDocument.TrsDocument_profile_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), pk);
            if (nativeProfile == null)
            {
                return null;
            }
            else
            {
                // The wrapper shares the pointer owned by this document rather than a separate
                // native object.
                return new Wellemex.Wrappers.Formats.LnsDocument(new IntPtr(nativeProfile));
            }
        }

        public unsafe void AddProfile(double pk, Wellemex.Wrappers.Formats.LnsDocument profile)
        {
            Wellemex.Formats.Lns.LnsDocument* nativeProfile;
            // profile must not be null, since GetNativePtr is called on it without a check and
            // would throw NullReferenceException.
            var profilePtr = profile.GetNativePtr();
            nativeProfile = (Wellemex.Formats.Lns.LnsDocument*)profilePtr.ToPointer();
            // The native pointer of profile is handed over as is, not a copy made by this method.
            Wellemex.Formats.Trs.TrsDocument.TrsDocument_addProfile_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), pk, nativeProfile);
        }

        public unsafe Wellemex.Wrappers.Profiles.CrossSection GenerateCrossSection(Wellemex.Wrappers.Formats.LnsDocument.POINT_CRITERIA criteria, double minDist, double maxDist)
        {
            // Created before the native call so the native function has an object to write the
            // result into.
            Wellemex.Wrappers.Profiles.CrossSection section = new Wellemex.Wrappers.Profiles.CrossSection();
            Wellemex.Profiles.CrossSection* nativeSection;
            var sectionPtr = section.GetNativePtr();
            nativeSection = (Wellemex.Profiles.CrossSection*)sectionPtr.ToPointer();
            // criteria is cast straight to the native enum, so both enums must keep matching
            // underlying values.
            var success = Wellemex.Formats.Trs.TrsDocument.TrsDocument_generateCrossSection_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), (Wellemex.Formats.Lns.LnsDocument.POINT_CRITERIA)criteria, minDist, maxDist, nativeSection);
            if (!success) return null;
            return section;
        }

        public unsafe Wellemex.Wrappers.Profiles.CrossSection GenerateCrossSectionRadial(double centerX, double centerY, double minDistFromCenter, double maxDistFromCenter, double minAngularDist, [MarshalAs(UnmanagedType.U1)] bool close)
        {
            // Same pattern as GenerateCrossSection: the native call fills section, and a false result
            // yields null.
            Wellemex.Wrappers.Profiles.CrossSection section = new Wellemex.Wrappers.Profiles.CrossSection();
            Wellemex.Profiles.CrossSection* nativeSection;
            var sectionPtr = section.GetNativePtr();
            nativeSection = (Wellemex.Profiles.CrossSection*)sectionPtr.ToPointer();
            var success = Wellemex.Formats.Trs.TrsDocument.TrsDocument_generateCrossSectionRadial_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), centerX, centerY, minDistFromCenter, maxDistFromCenter, minAngularDist, close, nativeSection);
            if (!success) return null;
            return section;
        }

        /// <summary>
        /// Same flow as the other radial overload, but minLength and maxLength are also passed, to
        /// the native overload that takes them.
        /// </summary>
        public unsafe Wellemex.Wrappers.Profiles.CrossSection GenerateCrossSectionRadial(double centerX, double centerY, double minDistFromCenter, double maxDistFromCenter, double minAngularDist, double minLength, double maxLength, [MarshalAs(UnmanagedType.U1)] bool close)
        {
            Wellemex.Wrappers.Profiles.CrossSection section = new Wellemex.Wrappers.Profiles.CrossSection();
            Wellemex.Profiles.CrossSection* nativeSection;
            var sectionPtr = section.GetNativePtr();
            nativeSection = (Wellemex.Profiles.CrossSection*)sectionPtr.ToPointer();
            var success = Wellemex.Formats.Trs.TrsDocument.TrsDocument_generateCrossSectionRadial_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), centerX, centerY, minDistFromCenter, maxDistFromCenter, minAngularDist, minLength, maxLength, close, nativeSection);
            if (!success) return null;
            return section;
        }

        #region IDisposable Support
        /// <summary>
        /// Virtual so a derived class can add its own cleanup and call this one.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The native destructor runs only when disposing is true, so a call with false
            // releases nothing; the pointer is cleared so a second Dispose destroys nothing.
            if (disposing && _NativePtr != IntPtr.Zero)
            {
                Wellemex.Formats.Trs.TrsDocument.TrsDocument_destruct_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer());
                _NativePtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Runs the releasing path with disposing true, then tells the garbage collector to skip
        /// finalization for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
