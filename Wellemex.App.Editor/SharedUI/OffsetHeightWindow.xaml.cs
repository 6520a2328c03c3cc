using System.Reactive;
using System.Windows;
using Wellemex.Apps.Editor.ViewModels;
using MahApps.Metro.Controls;

namespace Wellemex.App.Editor.SharedUI
{
  public partial class OffsetHeightWindow : MetroWindow
  {
    public OffsetHeightWindow()
    {
      InitializeComponent();

      this.DataContextChanged += OffsetHeightWindow_DataContextChanged;
    }

    private void OffsetHeightWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var vm = (OffsetHeightViewModel)e.NewValue;

      // Handlers are registered on every DataContext change and never removed, so reusing a window
      // with a new view model keeps the old handler too.
      vm?.CloseInteraction.RegisterHandler(ctx =>
      {
        Close();
        ctx.SetOutput(Unit.Default);
      });
    }

    /// <summary>
    /// Esta funcion devuelve el estado del dialog model.
    /// Se devuelve solo si el dialogo se ha cerrado con OK (true)
    /// </summary>
    public static bool ShowOffsetHeightDialog(IHeightOffsetable target)
    {
      var vm = new OffsetHeightViewModel(target);
      var window = new OffsetHeightWindow()
      {
        DataContext = vm
      };

      // Without an application or main window the dialog opens unowned at its default position.
      if (Application.Current != null &&
          Application.Current.MainWindow != null)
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
