namespace Wellemex.Wrappers.Formats
{
	/// <summary>
	/// Converts SbgGeo files (.l3d alignments, .tun tunnel templates) to the editor's formats.
	/// </summary>
	public static class SbgGeoImporter
	{
		public static bool ImportHorizontalAlignment(string inputFile, string outputFile)
		{
			return Wellemex.Formats.SbgGeo.SbgGeoImporter.ImportHorizontalAlignment(inputFile, outputFile);
		}

		public static bool ImportVerticalAlignment(string inputFile, string outputFile)
		{
			return Wellemex.Formats.SbgGeo.SbgGeoImporter.ImportVerticalAlignment(inputFile, outputFile);
		}

		/// <summary>
		/// With append set, the templates are added to those already in outputFile. The reference is
		/// not read.
		/// </summary>
		public static bool ImportTunnelTemplates(string inputFile, string outputFile, bool append, object reference = null)
		{
			return Wellemex.Formats.SbgGeo.SbgGeoImporter.ImportTunnelTemplates(inputFile, outputFile, append);
		}
	}
}
