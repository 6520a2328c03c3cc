/*
 * Provides a dropdown whose four buttons run the zoom-in, zoom-out, zoom-fit and zoom-window
 * commands of a view model it creates itself. The commands are bound anew on each activation and
 * released on deactivation.
 */
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
    public partial class MenuZoomDropdown : ReactiveUserControl<MenuZoomViewModel>
    {
        public MenuZoomDropdown()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                this.BindCommand(ViewModel, vm => vm.ZoomInCommand, v => v.ZoomIn).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.ZoomOutCommand, v => v.ZoomOut).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.ZoomFitCommand, v => v.ZoomFit).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.ZoomWindowCommand, v => v.ZoomWindow).DisposeWith(d);
            });

            // Set after the activation handler is registered. The bindings are made on activation,
            // by which time this view model is in place.
            this.ViewModel = new MenuZoomViewModel();
        }

    }
}
