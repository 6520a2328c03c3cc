/*
 * Shows a modal save-changes prompt for a model and returns the user's answer. ShowForModel gives
 * the window a new SaveChangesViewModel as its DataContext. The window subscribes to that view
 * model's Close event and turns the event's bool into the dialog result.
 */
using System.Windows;
using Wellemex.Apps.Editor.ViewModels;

namespace Wellemex.Apps.Editor.SharedUI
{
    public partial class SaveChangesWindow
    {
        private SaveChangesViewModel _viewModel;

        public SaveChangesWindow()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the first non-null DataContext is cast and subscribed; any later replacement is
            // ignored, so its Close event never reaches this window.
            if (e.NewValue != null && _viewModel == null)
            {
                _viewModel = (SaveChangesViewModel)e.NewValue;
                _viewModel.Close += ViewModelOnClose;
            }
        }

        private void ViewModelOnClose(object sender, bool e)
        {
            // DialogResult is set before Close, so the pending ShowDialog call in ShowForModel
            // returns this value.
            DialogResult = e;
            _viewModel.Dispose();
            Close();
            Owner?.Focus();
        }

        public static bool ShowForModel(App.Editor.NativeModel model)
        {
            var vm = new SaveChangesViewModel
            {
                Model = model
            };

            var window = new SaveChangesWindow
            {
                DataContext = vm,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            return window.ShowDialog().Value;
        }
    }
}
