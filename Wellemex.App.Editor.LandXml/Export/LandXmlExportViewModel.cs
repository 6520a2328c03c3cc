/*
 * Dialog state for the export window: holds the items offered for export, with selection kept in
 * each item's IsActive; accepting and cancelling do nothing here.
 */
using Wellemex.Apps.Editor.ViewModels;
using System.Collections.ObjectModel;

namespace Wellemex.App.Editor.LandXml.Export
{
    public class LandXmlExportViewModel : ViewModelDialogBase
    {
        public ObservableCollection<LandXmlItem> EntitiesToExport { get; private set; }

        public LandXmlExportViewModel()
        {
            EntitiesToExport = new ObservableCollection<LandXmlItem>();
        }

        protected override void AcceptExecute()
        {
        }

        protected override void CancelExecute()
        {
        }
    }
}
