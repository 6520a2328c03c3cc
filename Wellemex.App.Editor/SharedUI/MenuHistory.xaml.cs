/*
 * Binds the Back and Next elements to the view model's history navigation commands. The command
 * bindings are disposed when the control deactivates.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Interaction logic for MenuHistory.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MenuHistory : ReactiveUserControl<MenuHistoryViewModel>
    {
        public MenuHistory()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                this.BindCommand(ViewModel,
                    vm => vm.GoBackCommand,
                    v => v.Back).DisposeWith(d);

                this.BindCommand(ViewModel,
                    vm => vm.GoNextCommand,
                    v => v.Next).DisposeWith(d);
            });

            // The view model is assigned after WhenActivated is registered, but still before
            // activation, so the bindings use it.
            ViewModel = new MenuHistoryViewModel();
        }
    }
}
