/*
 * Code-behind for a transfer menu control with its own view model. On activation it shows the
 * whole control only while CanTransferEntities is true, and it binds the Transfer button to the
 * transfer command. Both bindings end on deactivation. The StationProvider dependency property
 * hands each new provider to the view model.
 */
using Wellemex.Apps.Editor.ViewModels;
using System.Reactive.Disposables;
using System.Windows;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI;

/// <summary>
/// Logica di interazione per MenuTransfer.xaml
/// </summary>
public partial class MenuTransfer : ReactiveUserControl<MenuTransferViewModel>
{
    public MenuTransfer()
    {
        InitializeComponent();
        this.WhenActivated(d =>
        {
            // True maps to Visible and false to Collapsed, so the control takes no layout space
            // when transfer is unavailable.
            this.OneWayBind(ViewModel,
                vm => vm.CanTransferEntities,
                v => v.Visibility,
                b => b ? Visibility.Visible : Visibility.Collapsed)
                .DisposeWith(d);
  
            this.BindCommand(ViewModel,
                vm => vm.TransferEntitiesCommand,
                v => v.Transfer)
                .DisposeWith(d);
        });
        ViewModel = new MenuTransferViewModel();
    }

    /// <summary>
    /// Casts the new value to IStationProvider; a cleared value reaches the view model as null.
    /// </summary>
    static void StationProviderPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((MenuTransfer)d).ViewModel.StationProvider = (IStationProvider)e.NewValue;
    /// <summary>
    /// Defaults to null. The callback runs only when the value changes, so the view model sees no
    /// provider until one is set.
    /// </summary>
    public static readonly DependencyProperty StationProviderProperty = DependencyProperty.Register(nameof(StationProvider), typeof(IStationProvider), typeof(MenuTransfer), new PropertyMetadata(null, StationProviderPropertyChangedCallback));
    public IStationProvider StationProvider
    {
        get => (IStationProvider)GetValue(StationProviderProperty);
        set => SetValue(StationProviderProperty, value);
    }
}
