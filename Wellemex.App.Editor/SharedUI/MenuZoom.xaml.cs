/*
 * Zoom toolbar control. On each activation it binds its zoom-in, zoom-out, zoom-to-fit and
 * zoom-window buttons to the matching commands of a view model created in its constructor, and it
 * disposes those bindings on deactivation.
 */
using System.Reactive.Disposables;
using System.Windows;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
  public partial class MenuZoom : ReactiveUserControl<MenuZoomViewModel>
  {
    public MenuZoom()
    {
      InitializeComponent();

      this.WhenActivated(d =>
      {
        this.BindCommand(ViewModel, vm => vm.ZoomInCommand, v => v.ZoomIn)
            .DisposeWith(d);

        this.BindCommand(ViewModel, vm => vm.ZoomOutCommand, v => v.ZoomOut)
          .DisposeWith(d);

        this.BindCommand(ViewModel, vm => vm.ZoomFitCommand, v => v.ZoomFit)
           .DisposeWith(d);

        this.BindCommand(ViewModel, vm => vm.ZoomWindowCommand, v => v.ZoomWindow)
             .DisposeWith(d);
      });

      ViewModel = new MenuZoomViewModel();
    }
  }
}
