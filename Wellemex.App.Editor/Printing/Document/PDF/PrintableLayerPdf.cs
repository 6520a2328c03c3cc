/*
 * Adapts IPrintableLayer calls onto a PDF wrapper CanvasLayer, forwarding points, text, lines,
 * polylines and polygons. WPF colors are converted to float channels, and the layer's text
 * alignment enums are mapped one-to-one onto the wrapper's enums, throwing on any other value.
 */
using System.ComponentModel;
using Wellemex.Wrappers.IO.PDF;

namespace Wellemex.App.Editor.Printing.Document.PDF {
	internal class PrintableLayerPdf : IPrintableLayer {

        // *******************************************************

        internal CanvasLayer Layer { get; }

        /// <summary>
        /// Each instance owns its own new CanvasLayer, which other internal code reads through
        /// Layer.
        /// </summary>
        internal PrintableLayerPdf() {
            Layer = new CanvasLayer();
        }

        public void AddPoint(double x, double y) {
	        Layer.AddPoint(x, y);
        }

        public void AddPoint(double x, double y, System.Windows.Media.Color pointColor) {
	        // Dividing each byte channel by 255f gives a float in the 0–1 range, for example R =
	        // 128 becomes about 0.502; the f suffix forces float division, since byte / int would
	        // truncate to 0 or 1.
	        Color color = new Color {
                R = pointColor.R / 255f,
                G = pointColor.G / 255f,
                B = pointColor.B / 255f,
                A = pointColor.A / 255f,
            };
	        Layer.AddPoint(x, y, color);
        }

	    public void AddText(double x, double y, string text, LayerTextHorizontalAlignment horizontal, LayerTextVerticalAlignment vertical, float rotInRadsCW, float fontSize, bool fontIsMetric = true, string fontPath = null) {
			// The wrapper takes fontPath before fontSize and fontIsMetric last, so the arguments
			// are reordered here; fontPath stays null unless a caller supplies one.
			Layer.AddText(x, y, text, MapHorizontalAlignment(horizontal), MapVerticalAlignment(vertical), rotInRadsCW, fontPath, fontSize, fontIsMetric);
	    }

	    public void AddLine(double x0, double y0, double x1, double y1) {
		    Layer.AddLine(x0, y0, x1, y1);
	    }

	    public void AddPolyline(double[] xy) {
		    Layer.AddPolyline(xy);
	    }

	    public void AddPolygon(double[] xy) {
		    Layer.AddPolygon(xy);
	    }

		// *******************************************************
		// STATIC METHODS

		private static TextVertexHorizontalAlignment MapHorizontalAlignment(LayerTextHorizontalAlignment align) {
			// Only Left, Center and Right have a mapping; any other value, such as a cast integer,
			// reaches the default branch.
			switch (align) {
				case LayerTextHorizontalAlignment.Left:
					return TextVertexHorizontalAlignment.Left;
				case LayerTextHorizontalAlignment.Center:
					return TextVertexHorizontalAlignment.Center;
				case LayerTextHorizontalAlignment.Right:
					return TextVertexHorizontalAlignment.Right;
				default:
					// The int cast lets the exception report the raw out-of-range value along with
					// the enum type.
					throw new InvalidEnumArgumentException(nameof(align), (int) align, typeof(LayerTextHorizontalAlignment));
			}
		}
		private static TextVertexVerticalAlignment MapVerticalAlignment(LayerTextVerticalAlignment align) {
			switch (align) {
				case LayerTextVerticalAlignment.Top:
					return TextVertexVerticalAlignment.Top;
				case LayerTextVerticalAlignment.Center:
					return TextVertexVerticalAlignment.Center;
				case LayerTextVerticalAlignment.Bottom:
					return TextVertexVerticalAlignment.Bottom;
				default:
					throw new InvalidEnumArgumentException(nameof(align), (int)align, typeof(LayerTextVerticalAlignment));
			}
		}

		// *******************************************************

	}

}
