/*
 * Collects what the data providers print through IPrintableDocument into one shared PdfPageContent
 * and leaves the writing to it. Print asks the paginator for the page count and passes a callback
 * that runs every provider for each page index. That content is cleared before every page, so
 * providers add layers, coordinates, footer text and grid rows afresh each time. WPF colours are
 * converted to PDFsharp colours as they come in, and Dispose clears the content along with its
 * layer canvases.
 */
using System.Collections.Generic;
using System.Windows.Media;
using PdfSharp.Drawing;

namespace Wellemex.App.Editor.Printing.Document.PDF {

	/// <summary>
	/// A print document written as PDF with PDFsharp. The data providers fill it page by page;
	/// <see cref="PdfPageContent"/> lays out and draws each page.
	/// </summary>
	public class PrintableDocumentPdf : IPrintableDocument {

		// *******************************************************

		private readonly PdfPageContent _content = new PdfPageContent();

		/// <summary>
		/// This is the content's own grid, so rows the providers add go straight onto the current
		/// page and are cleared along with it.
		/// </summary>
		public PrintableDataGrid DataGrid => _content.DataGrid;

		// *******************************************************

		public IPrintableLayer CreateLayer(Color color, float lineWidth, float pointSize) {
			PrintableLayerPdf layer = new PrintableLayerPdf();
			// From here on the content owns the layer's canvas and disposes it on its next Clear.
			_content.Layers.Add(new PdfPageContent.Layer { Canvas = layer.Layer, Color = ToXColor(color), LineWidth = lineWidth, PointSize = pointSize });
			return layer;
		}

		public void AddHighlightedCoord(bool isVertical, double coord) {
			_content.HighlightedCoords.Add((isVertical, coord));
		}

		public void AddFooterText(string txt, Color? color = null) {
			// When no colour is given, the text prints black.
			_content.Footer.Add((txt, color.HasValue ? ToXColor(color.Value) : XColors.Black));
		}

		public bool Print(PrintSettings settings, IPrintPaginator paginator, IEnumerable<IEditorPrinterDataProvider> providers, string path) {
			// The providers sequence is enumerated again for each page, and each provider is
			// called with that page's index.
			return _content.Write(settings, paginator.ComputePageCount(settings), page => {
				foreach (IEditorPrinterDataProvider provider in providers)
					provider.Print(settings, page, this);
			}, path);
		}

		public void Dispose() {
			_content.Clear();
		}

		// *******************************************************

		private static XColor ToXColor(Color color) {
			// WPF colour channels are bytes and are copied unchanged, so an alpha of 128 stays
			// 128.
			return XColor.FromArgb(color.A, color.R, color.G, color.B);
		}

	}

}
