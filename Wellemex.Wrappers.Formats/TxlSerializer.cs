/*
 * Passes each query and conversion to the native TXL serializer with the same paths. The Has
 * methods report whether a part is present in the file. The Deserialize methods write that part to
 * targetPath.
 */
using Wellemex.Wrappers.Alignments;

namespace Wellemex.Wrappers.Formats
{
	/// <summary>
	/// Reads the parts of a TXL (Trimble XML) file and writes each one to a file in the editor's
	/// formats; every call opens the file again.
	/// </summary>
	public static class TxlSerializer
	{
		public static bool HasAlignment(string path)
		{
			return Wellemex.Formats.Txl.TxlSerializer.HasAlignment(path);
		}

		public static bool HasVerticalAlignment(string path)
		{
			return Wellemex.Formats.Txl.TxlSerializer.HasVerticalAlignment(path);
		}

		public static bool HasAssignments(string path)
		{
			return Wellemex.Formats.Txl.TxlSerializer.HasAssignments(path);
		}

		public static bool HasSections(string path)
		{
			return Wellemex.Formats.Txl.TxlSerializer.HasSections(path);
		}

		public static bool DeserializeAlignment(string sourcePath, string targetPath, Alignment.FILE_FORMATS format)
		{
			// The format goes as its integer value, so Alignment.FILE_FORMATS must match the
			// native numbering.
			return Wellemex.Formats.Txl.TxlSerializer.DeserializeAlignment(sourcePath, targetPath, (int)format);
		}

		public static bool DeserializeVerticalAlignment(string sourcePath, string targetPath, VerticalAlignment.FILE_FORMAT format)
		{
			// Likewise, VerticalAlignment.FILE_FORMAT values must match the native side.
			return Wellemex.Formats.Txl.TxlSerializer.DeserializeVerticalAlignment(sourcePath, targetPath, (int)format);
		}

		public static bool DeserializeSections(string sourcePath, string targetPath)
		{
			// Sections and assignments take no format argument.
			return Wellemex.Formats.Txl.TxlSerializer.DeserializeSections(sourcePath, targetPath);
		}

		public static bool DeserializeAssignments(string sourcePath, string targetPath)
		{
			return Wellemex.Formats.Txl.TxlSerializer.DeserializeAssignments(sourcePath, targetPath);
		}
	}
}
