/*
 * A view that builds its own LoaderViewModel right after loading its XAML.
 */
using ReactiveUI;
using Wellemex.App.Editor.ViewModels.Loader;

namespace Wellemex.Apps.Editor.SharedUI
{
    public partial class LoaderView : ReactiveUserControl<LoaderViewModel>
    {
        public LoaderView()
        {
            InitializeComponent();
            ViewModel = new LoaderViewModel();
        }
    }
}
