/*
 * Dropdown form of the vertex menu. It binds the same insert, remove, remove-range and
 * remove-window buttons, plus an erase-entity button, to commands of a view model it creates
 * itself. The bindings are made on each activation and released through the disposable on
 * deactivation.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
  public partial class MenuVertexManipulationDropdown :
    ReactiveUserControl<MenuVertexManipulationViewModel>
  {
    public MenuVertexManipulationDropdown()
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

        // Erase is the only command this form adds over MenuVertexManipulation.
        this.BindCommand(ViewModel, vm => vm.EraseCommand, v => v.EraseEntity)
            .DisposeWith(d);
      });

      ViewModel = new MenuVertexManipulationViewModel();
    }
  }
}
