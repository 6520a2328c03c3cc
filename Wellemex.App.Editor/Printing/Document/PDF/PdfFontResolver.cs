using System.IO;
using PdfSharp.Fonts;
using PdfSharp.WPFonts;

namespace Wellemex.App.Editor.Printing.Document.PDF {

	/// <summary>
	/// Fonts for PDFsharp: a family name that is the path of a font file loads that file; any other
	/// name gets the Segoe WP faces that the PDFsharp package carries, so printing needs no system
	/// fonts.
	/// </summary>
	internal class PdfFontResolver : IFontResolver {

		internal const string DefaultFamily = "SegoeWP";

		public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) {
			if (File.Exists(familyName))
				return new FontResolverInfo(familyName, bold, italic);
			return new FontResolverInfo(bold ? "SegoeWPBold" : "SegoeWP", false, italic);
		}

		public byte[] GetFont(string faceName) {
			if (File.Exists(faceName))
				return File.ReadAllBytes(faceName);
			return faceName == "SegoeWPBold" ? FontDataHelper.SegoeWPBold : FontDataHelper.SegoeWP;
		}

	}

}
