/*
 * Reports how many pages a print job needs for given settings.
 */
namespace Wellemex.App.Editor.Printing {
	public interface IPrintPaginator {
		int ComputePageCount(PrintSettings settings);
	}

}
