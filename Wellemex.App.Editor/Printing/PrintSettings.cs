/*
 * Mutable print options with defaults of A4 paper, landscape orientation, a 1.27 cm margin and a
 * vertical factor of 1.
 */
namespace Wellemex.App.Editor.Printing {

	public enum PaperSizes {
		A0,
		A1,
		A2,
		A3,
		A4
	}

	public class PrintSettings {

        // *******************************************************

	    public string Title { get; set; }
	    public PaperSizes PaperSize { get; set; } = PaperSizes.A4;
	    /// <summary>
	    /// 1.27 cm equals half an inch.
	    /// </summary>
	    public float PaperMarginInCm { get; set; } = 1.27f;
	    public bool Landscape { get; set; } = true;
	    public float VerticalFactor { get; set; } = 1.0f;

        // *******************************************************

	}
	
}
