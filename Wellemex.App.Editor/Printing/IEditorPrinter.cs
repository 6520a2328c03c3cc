/*
 * Contract for a printer that prints to a path with given settings, using its paginator and data
 * providers and exposing file descriptors.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Printing.Document;

namespace Wellemex.App.Editor.Printing {
	public interface IEditorPrinter {

        // *******************************************************

        bool ModelRequired { get; }

        IPrintPaginator Paginator { get; }
		IEditorPrinterDataProvider[] DataProviders { get; }
		FileDescriptor[] FileDescriptors { get; }

        /// <summary>
        /// In the base printer, the result is the one returned by the Print method of the document
        /// it creates.
        /// </summary>
        bool Print(PrintSettings settings, string path);

        // *******************************************************

	}

}
