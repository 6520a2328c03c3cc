/*
 * Toolbar control for vertex edits. On each activation it binds its insert, remove, remove-range
 * and remove-window buttons to the matching commands of its own view model, and it releases those
 * bindings on deactivation.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
  public partial class MenuVertexManipulation :
    ReactiveUserControl<MenuVertexManipulationViewModel>
  {
    public MenuVertexManipulation()
    {
      InitializeComponent();

      this.WhenActivated(d =>
      {
        this.BindCommand(ViewModel, vm => vm.AddCommand, v => v.InsertVertex)
            .DisposeWith(d);

        this.BindCommand(ViewModel, vm => vm.RemoveCommand, v => v.RemoveVertex)
          .DisposeWith(d);

        this.BindCommand(ViewModel, vm => vm.RemoveRangeCommand,
                  v => v.RemoveRangeVertex)
           .DisposeWith(d);

        this.BindCommand(ViewModel, vm => vm.RemoveWindowCommand,
                  v => v.RemoveWindowVertex)
             .DisposeWith(d);
      });

      // Each instance builds its own view model, and that happens before activation runs the
      // bindings above.
      ViewModel = new MenuVertexManipulationViewModel();
    }
  }
}
