/*
 * Scale selector whose combo box lists the view model's Scales. It mirrors the Current scale in
 * both directions and is disabled while InCommand is true. Hosts set TargetCanvasID as a
 * dependency property, and each change to it is copied into the view model.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;

namespace Wellemex.App.Editor.SharedUI
{
  public partial class MenuVerticalFactor : ReactiveUserControl<MenuVerticalFactorViewModel>
  {
    /// <summary>
    /// The default of -1 never reaches the view model here, because the callback runs only when the
    /// value changes.
    /// </summary>
    public static readonly DependencyProperty TargetCanvasIDProperty = 
      DependencyProperty.Register("TargetCanvasID", typeof(int), 
        typeof(MenuVerticalFactor), new PropertyMetadata(-1, TargetCanvasIDPropertyChanged));

    public MenuVerticalFactor()
    {
      InitializeComponent();

      this.WhenActivated(d =>
      {

        // Null or empty lists are skipped, so the combo box keeps the last non-empty list.
        this.WhenAnyValue(v => v.ViewModel.Scales)
          .Where(x => x != null && x.Any())
          .Subscribe(x => Scale.ItemsSource = x)

        .DisposeWith(d);

        // The selector is disabled while a command runs.
        this.OneWayBind(ViewModel, vm => vm.InCommand, v => v.Scale.IsEnabled, v => !v)
          .DisposeWith(d);

        this.Bind(ViewModel, vm => vm.Current, v => v.Scale.SelectedItem)
          .DisposeWith(d);
      });

      ViewModel = new MenuVerticalFactorViewModel();
    }

    private static void TargetCanvasIDPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var instance = (MenuVerticalFactor)sender;
      instance.ViewModel.TargetCanvasID = (int)e.NewValue;
    }

    public int TargetCanvasID
    {
      get { return (int)GetValue(TargetCanvasIDProperty); }
      set { SetValue(TargetCanvasIDProperty, value); }
    }
  }
}
