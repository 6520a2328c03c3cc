/*
 * Code-behind for the import selection window: each button runs the matching command of the
 * LandXmlImportViewModel in DataContext, then sets DialogResult and closes the window.
 */
using System.Windows;
using MahApps.Metro.Controls;


namespace Wellemex.App.Editor.LandXml.Import
{
    /// <summary>
    /// Interaction logic for ImportLandXmlDialog.xaml
    /// </summary>
    public partial class ImportLandXmlDialog : MetroWindow
    {
        public ImportLandXmlDialog()
        {
            InitializeComponent();
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            ((LandXmlImportViewModel)DataContext).AcceptCommand.Execute();
            // LandXmlImportController imports only when ShowDialog returns true.
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ((LandXmlImportViewModel)DataContext).CancelCommand.Execute();
            DialogResult = false;
            Close();
        }
    }
}
