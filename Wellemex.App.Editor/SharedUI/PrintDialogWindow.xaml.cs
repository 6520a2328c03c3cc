/*
 * Shows a modal print dialog that its view model drives. ShowPrintDialog builds the view model
 * from the printer and path. The private constructor then wires the view model's show, hide and
 * close interactions to the window's own methods. Each handler sets a Unit output so that the
 * interaction counts as handled.
 */
using Wellemex.App.Editor.Printing;
using Wellemex.App.Editor.ViewModels;
using MahApps.Metro.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Windows;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
    [SuppressMessage("MicrosoftCodeAnalysisCorrectness", "RS0030:Do not use banned APIs", Justification = "App specific window")]
    public partial class PrintDialogWindow : MetroWindow
    {
        private PrintDialogViewModel ViewModel;
        private PrintDialogWindow(PrintDialogViewModel vm)
        {
            InitializeComponent();
            ViewModel = vm;
            DataContext = ViewModel;
            ViewModel.ShowInteraction.RegisterHandler(ctx =>
            {
                Show();
                ctx.SetOutput(Unit.Default);
            });
            ViewModel.HideInteraction.RegisterHandler(ctx =>
            {
                Hide();
                ctx.SetOutput(Unit.Default);
            });
            ViewModel.CloseInteraction.RegisterHandler(ctx =>
            {
                Close();
                ctx.SetOutput(Unit.Default);
            });
        }

        public static bool ShowPrintDialog(Window parent = null, string path = null, IEditorPrinter printer = null)
        {
            var vm = new PrintDialogViewModel(printer, path);
            // With no parent window, the dialog centres on the screen instead of on its owner.
            var wnd = new PrintDialogWindow(vm)
            {
                Owner = parent,
                WindowStartupLocation = parent != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };
            // ShowDialog blocks until the window closes and returns a nullable bool; a null result
            // is reported as false.
            return wnd.ShowDialog() ?? false;
        }

    }
}
