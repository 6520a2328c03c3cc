/*
 * PDF printer: binds the base printer to PrintableDocumentPdf so each print uses a new PDF
 * document, passing every constructor argument through unchanged.
 */
using System.Collections.Generic;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Printing.Document.PDF;

namespace Wellemex.App.Editor.Printing.Printers.PDF {

	public class EditorPrinterPdf : EditorPrinterBase<PrintableDocumentPdf> {

        public EditorPrinterPdf(bool modelRequired, IPrintPaginator paginator, IEnumerable<IEditorPrinterDataProvider> dataProviders, FileDescriptor[] fileDescriptors) : base(modelRequired, paginator, dataProviders, fileDescriptors) {
        }

	}

}
