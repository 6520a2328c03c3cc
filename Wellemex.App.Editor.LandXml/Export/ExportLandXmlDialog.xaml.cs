/*
 * Code-behind for the export selection window. The Accept and Cancel buttons run the matching
 * command of the LandXmlExportViewModel in DataContext, then set DialogResult and close the
 * window, so ShowDialog in LandXmlExportController returns true or false.
 */
using Wellemex.Apps.Editor.ViewModels;
using System;
using System.Reactive;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;

namespace Wellemex.App.Editor.LandXml.Export
{
    /// <summary>
    /// Interaction logic for ExportLandXmlDialog.xaml
    /// </summary>
    public partial class ExportLandXmlDialog : MetroWindow
    {
        public ExportLandXmlDialog()
        {
            InitializeComponent();

            // The commands raise CloseInteraction; the click handlers close the window, so the
            // handler only answers it.
            DataContextChanged += (s, e) => (e.NewValue as LandXmlExportViewModel)?.CloseInteraction.RegisterHandler(ctx => ctx.SetOutput(Unit.Default));
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            ((LandXmlExportViewModel)DataContext).AcceptCommand.Execute().Subscribe().Dispose();
            // WPF allows DialogResult only on a window opened with ShowDialog, and true here is
            // what lets the export go ahead.
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ((LandXmlExportViewModel)DataContext).CancelCommand.Execute().Subscribe().Dispose();
            DialogResult = false;
            Close();
        }
    }
}
