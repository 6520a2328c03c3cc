/*
 * Generic printer that stores a paginator, data providers and file descriptors; each Print call
 * builds a new TDocument, lets it print to the path, and disposes it.
 */
using System.Collections.Generic;
using System.Linq;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Printing.Document;

namespace Wellemex.App.Editor.Printing.Printers {

	public class EditorPrinterBase<TDocument> : IEditorPrinter where TDocument : IPrintableDocument, new() {

        public bool ModelRequired { get; }

		public IPrintPaginator Paginator { get; }
		public IEditorPrinterDataProvider[] DataProviders { get; }
		public FileDescriptor[] FileDescriptors { get; }

		public EditorPrinterBase(bool modelRequired, IPrintPaginator paginator, IEnumerable<IEditorPrinterDataProvider> dataProviders, FileDescriptor[] fileDescriptors) {
            ModelRequired = modelRequired;
			Paginator = paginator;
			// ToArray takes a snapshot, so later changes to the source sequence do not change
			// which providers print.
			DataProviders = dataProviders.ToArray();
			FileDescriptors = fileDescriptors;
		}

		public bool Print(PrintSettings settings, string path) {
			// The new() constraint allows a fresh document per call, and using disposes it even if
			// Print throws.
			using (TDocument document = new TDocument())
				return document.Print(settings, Paginator, DataProviders, path);
		}
	}
}
