/*
 * Hosts an erase action by binding the EraseEntity element to the view model's EraseCommand while
 * the control is active.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Windows;
using ReactiveUI;
using Wellemex.App.Editor.ViewModels;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Interaction logic for MenuEraseEntity.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MenuEraseEntity : ReactiveUserControl<MenuEraseEntityViewModel>
    {
        public MenuEraseEntity()
        {
            InitializeComponent();
            ViewModel = new MenuEraseEntityViewModel();
            this.WhenActivated(d =>
            {
                // DisposeWith(d) removes the command binding when the control deactivates, so a
                // reloaded control does not stack duplicate bindings.
                this.BindCommand(ViewModel,
                        vm => vm.EraseCommand,
                        v => v.EraseEntity)
                    .DisposeWith(d);
            });
        }
    }
}
