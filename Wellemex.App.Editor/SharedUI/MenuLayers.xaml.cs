/*
 * Code-behind for a layers menu that ties its controls to a view model it creates itself. When the
 * control activates, it binds the controls and chooses a layout. The view model's BackgroundColor
 * is two-way bound to two colour pickers. The Layers, HasLayers and SelectedLayer values drive the
 * combo box and the properties button, and three buttons run the view model's commands. When the
 * view model raises its layers interaction, a modal properties window opens, and TargetCanvasID
 * forwards each new value to the view model.
 */
#nullable disable

using ReactiveUI;
using Wellemex.Apps.Editor.ViewModels;
using Wellemex.Apps.Editor.SharedUI;
using System.Reactive.Disposables;
using System.Windows;
using System;

namespace Wellemex.App.Editor.SharedUI;

/// <summary>
/// Logica di interazione per MenuLayers.xaml
/// </summary>
public partial class MenuLayers : ReactiveUserControl<MenuLayersViewModel>
{
    public MenuLayers()
    {
        InitializeComponent();
        // Each binding is added to d, so all of them are removed when the control deactivates and
        // rebuilt when it activates again.
        this.WhenActivated(d =>
        {
            this.Bind(ViewModel,
                vm => vm.BackgroundColor,
                v => v.ClearColor.SelectedColor)
                .DisposeWith(d);
            // Both pickers bind to the same BackgroundColor, so a change made in either one
            // reaches the other through the view model.
            this.Bind(ViewModel,
                vm => vm.BackgroundColor,
                v => v.ClearColorItem.SelectedColor)
                .DisposeWith(d);
            this.BindCommand(ViewModel,
                vm => vm.LayersPropertiesCommand,
                v => v.LayersProperties)
                .DisposeWith(d);
            this.OneWayBind(ViewModel,
                vm => vm.HasLayers,
                v => v.LayersProperties.IsEnabled)
                .DisposeWith(d);
            this.BindCommand(ViewModel,
                vm => vm.ChangeGridVisibilityCommand,
                v => v.CadGridVisibility)
                .DisposeWith(d);
            this.BindCommand(ViewModel,
                vm => vm.ChangeLinealMarksVisibilityCommand,
                v => v.CadCoordsVisibility)
                .DisposeWith(d);
            this.OneWayBind(ViewModel,
                vm => vm.Layers,
                v => v.LayersCombo.ItemsSource)
                .DisposeWith(d);
            this.OneWayBind(ViewModel,
                vm => vm.HasLayers,
                v => v.LayersCombo.IsEnabled)
                .DisposeWith(d);
            this.Bind(ViewModel,
                vm => vm.SelectedLayer,
                v => v.LayersCombo.SelectedItem)
                .DisposeWith(d);

            // Tablet mode shows only the dropdown and hides the combo and picker; otherwise the
            // reverse. The check runs on every activation.
            if (DeviceInfo.ShouldEnableTabletMode()) 
            {
                LayersCombo.Visibility = Visibility.Collapsed;
                ClearColorPicker.Visibility = Visibility.Collapsed;
                CadSettingsDropwdown.Visibility = Visibility.Visible;
            }
            else
            {
                LayersCombo.Visibility = Visibility.Visible;
                ClearColorPicker.Visibility = Visibility.Visible;
                CadSettingsDropwdown.Visibility = Visibility.Collapsed;
            }

            // Each read of OpenPropertiesWindow registers a new handler, so reading it once here
            // and disposing it with d keeps one handler per activation.
            OpenPropertiesWindow.DisposeWith(d);
        });
        ViewModel = new MenuLayersViewModel();
    }

    /// <summary>
    /// The handler runs on the main thread scheduler and sets the output only after ShowDialog
    /// returns, so whoever awaits the interaction resumes once the window closes.
    /// </summary>
    IDisposable OpenPropertiesWindow => ViewModel.LayersInteraction.RegisterHandler(
        interaction => System.Reactive.Linq.Observable.Start(() =>
        {
            Window window = new LayersPropertiesWindow();
            // Setting the owner lets CenterOwner centre the dialog over the main window.
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowDialog();
            interaction.SetOutput(System.Reactive.Unit.Default);
        }, RxApp.MainThreadScheduler));

    private static void TargetCanvasIDPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) => ((MenuLayers)sender).ViewModel.TargetCanvasID = (int)e.NewValue;
    /// <summary>
    /// The callback fires only on changes, so the default of -1 is never pushed to the view model.
    /// </summary>
    public static readonly DependencyProperty TargetCanvasIDProperty = DependencyProperty.Register("TargetCanvasID", typeof(int), typeof(MenuLayers), new PropertyMetadata(-1, TargetCanvasIDPropertyChanged));
    public int TargetCanvasID
    {
        get => (int)GetValue(TargetCanvasIDProperty);
        set => SetValue(TargetCanvasIDProperty, value);
    }
}
