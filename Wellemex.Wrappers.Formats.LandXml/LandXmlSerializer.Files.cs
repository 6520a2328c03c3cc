using System;
using Wellemex.Wrappers.Alignments;
using Wellemex.Wrappers.Surfaces;

namespace Wellemex.Wrappers.Formats.LandXml
{
    /// <summary>
    /// Builds a LandXML document of the entities handed in; Save writes it to the path given here.
    /// </summary>
    public partial class LandXmlSerializer
    {
        public unsafe LandXmlSerializer(string path)
        {
            _NativePtr = new IntPtr(Module1.LandXmlSerializer_Create(path));
        }

        public unsafe bool SerializeSurface(string name, Surface surface)
        {
            return Module1.SerializeSurface((Wellemex.Formats.LandXml.LandXmlSerializer*)_NativePtr, name, (Wellemex.Surfaces.Surface*)surface.GetNativePtr());
        }

        /// <summary>
        /// Adds the alignment, named name, to the Alignments collection named collectionName.
        /// </summary>
        public unsafe bool SerializeAlignment(string collectionName, string name, Alignment alignment)
        {
            return Module1.SerializeAlignment((Wellemex.Formats.LandXml.LandXmlSerializer*)_NativePtr, collectionName, name, (Wellemex.Alignments.Alignment*)alignment.GetNativePtr());
        }

        /// <summary>
        /// Adds the profile, named name, to the profile of the alignment named alignmentName.
        /// </summary>
        public unsafe bool SerializeVerticalAlignment(string alignmentName, string name, VerticalAlignment verticalAlignment)
        {
            return Module1.SerializeVerticalAlignment((Wellemex.Formats.LandXml.LandXmlSerializer*)_NativePtr, alignmentName, name, (Wellemex.Alignments.VerticalAlignment*)verticalAlignment.GetNativePtr());
        }
    }
}
