using System.Runtime.CompilerServices;

// The log store and the PDF page content are internal; the tests reach them directly, since
// LogService.Log and PrintableDocumentPdf load WPF.
[assembly: InternalsVisibleTo("Wellemex.Tests")]
