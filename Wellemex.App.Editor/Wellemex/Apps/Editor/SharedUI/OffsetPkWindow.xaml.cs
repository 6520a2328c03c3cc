/*
 * A modal dialog for offsetting an IPkOffsetable target. ShowOffsetPkDialog builds an
 * OffsetPkViewModel and assigns it as DataContext. That assignment registers a handler so the view
 * model can close the window through CloseInteraction. The dialog is centred over the main window
 * when one exists, blocks until closed, and then reports the view model's Accepted flag.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace Wellemex.Apps.Editor.SharedUI
{
    /// <summary>
    /// Lógica de interacción para OffsetPkWindow.xaml
    /// </summary>
    public partial class OffsetPkWindow : MetroWindow
    {
        public OffsetPkWindow()
        {
            InitializeComponent();
            // The subscription has to exist before DataContext is set, and the object initializer
            // in ShowOffsetPkDialog runs after this constructor, so the handler registration
            // always happens.
            this.DataContextChanged += OffsetPkWindow_DataContextChanged;
        }

        private void OffsetPkWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ViewModels.OffsetPkViewModel vm)
            {
                vm.CloseInteraction.RegisterHandler(ctx =>
                {
                    this.Close();
                    // Setting an output marks the interaction as handled; ReactiveUI reports an
                    // interaction left without output as unhandled.
                    ctx.SetOutput(default);
                });
            }
        }

        public static bool ShowOffsetPkDialog(ViewModels.IPkOffsetable target)
        {
            var vm = new ViewModels.OffsetPkViewModel(target);
            var window = new OffsetPkWindow
            {
                DataContext = vm
            };
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                window.Owner = Application.Current.MainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            // The window closes without a DialogResult, so the view model tells whether OK ended it.
            window.ShowDialog();
            return vm.Accepted;
        }
    }
}
