/*
 * Contract for a source that draws its content for one given page number onto a printable
 * document.
 */
using Wellemex.App.Editor.Printing.Document;

namespace Wellemex.App.Editor.Printing {

    public interface IEditorPrinterDataProvider {

        // *******************************************************

        void Print(PrintSettings settings, int page, IPrintableDocument document);
	    
		// *******************************************************

    }

}
