namespace Wellemex.App.Editor.Printing {

	/// <summary>
	/// The plainest paginator: the whole drawing on one page, whatever the settings.
	/// </summary>
	public class SinglePagePaginator : IPrintPaginator {

		public int ComputePageCount(PrintSettings settings) {
			return 1;
		}

	}

}
