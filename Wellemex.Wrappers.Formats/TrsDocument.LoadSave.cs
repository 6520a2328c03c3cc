using System.Runtime.InteropServices;

namespace Wellemex.Wrappers.Formats
{
    /// <summary>
    /// Loading and saving a TRS document, as TrsService calls them.
    /// </summary>
    public partial class TrsDocument
    {
        /// <summary>
        /// Replaces the profiles with the file's; false, with the profiles unchanged, when it cannot be read.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Load(string filename)
        {
            return Wellemex.Formats.Trs.TrsDocument.TrsDocument_load_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), filename);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Save(string filename)
        {
            return Wellemex.Formats.Trs.TrsDocument.TrsDocument_save_Formats_Trs_impl((Wellemex.Formats.Trs.TrsDocument*)_NativePtr.ToPointer(), filename);
        }
    }
}
