/*
 * Disposable print target: callers create layers, mark highlighted coordinates, add footer text
 * and fill the data grid before calling Print.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Wellemex.App.Editor.Printing.Document {

	public interface IPrintableDocument : IDisposable {

        // *******************************************************

		PrintableDataGrid DataGrid { get; }

		IPrintableLayer CreateLayer(Color color, float lineWidth, float pointSize);
		void AddHighlightedCoord(bool isVertical, double coord);
		void AddFooterText(string txt, Color? color = null);
	    /// <summary>
	    /// Takes settings, a paginator, data providers and an output path, and reports the outcome
	    /// as a bool.
	    /// </summary>
	    bool Print(PrintSettings settings, IPrintPaginator paginator, IEnumerable<IEditorPrinterDataProvider> providers, string path);

        // *******************************************************

    }

}
