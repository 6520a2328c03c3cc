/*
 * Provides a dropdown for toggling reference options on a view model the control creates itself,
 * and takes a canvas ID from its host. The TargetCanvasID dependency property forwards each new
 * value into that view model. Bindings made on activation wire the buttons to the switch commands
 * and dim or disable them from the Ref flags.
 */
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
    public partial class MenuEntityRefDropdown : ReactiveUserControl<MenuEntityRefViewModel>
    {
        /// <summary>
        /// Defaults to -1. The change callback runs only when a different value is set, so this
        /// path never pushes the default into the view model.
        /// </summary>
        public static readonly DependencyProperty TargetCanvasIDProperty =
            DependencyProperty.Register("TargetCanvasID", typeof(int), typeof(MenuEntityRefDropdown), new PropertyMetadata(-1, TargetCanvasIDPropertyChanged));

        public MenuEntityRefDropdown()
        {
            InitializeComponent();

            this.ViewModel = new MenuEntityRefViewModel();
            Root.DataContext = this.ViewModel;

            // Bindings are created on each activation and disposed through the CompositeDisposable
            // when the control deactivates.
            this.WhenActivated(SetBindings);
        }

        private void SetBindings(CompositeDisposable d)
        {
            this.OneWayBind(ViewModel, vm => vm.SwitchFinalCommand, v => v.FinalButton.Command).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.SwitchMiddleCommand, v => v.MiddleButton.Command).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.SwitchNearestCommand, v => v.NearestButton.Command).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.SwitchPointMaskCommand, v => v.PointMaskButton.Command).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.SwitchEnabledCommand, v => v.EnableRef.Command).DisposeWith(d);

            // A set flag shows its button fully opaque and a cleared flag shows it at 0.65. For
            // example, FinalPoint false gives FinalButton an opacity of 0.65.
            this.OneWayBind(ViewModel, vm => vm.Ref.FinalPoint, v => v.FinalButton.Opacity, v => v ? 1.0 : 0.65).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Ref.MiddlePoint, v => v.MiddleButton.Opacity, v => v ? 1.0 : 0.65).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Ref.NearestPoint, v => v.NearestButton.Opacity, v => v ? 1.0 : 0.65).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Ref.PointMask, v => v.PointMaskButton.Opacity, v => v ? 1.0 : 0.65).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.EnableRef.Opacity, v => v ? 1.0 : 0.8).DisposeWith(d);

            // While Ref.Enabled is false, the four option buttons are disabled. EnableRef's
            // IsEnabled is not bound here.
            this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.FinalButton.IsEnabled).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.MiddleButton.IsEnabled).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.NearestButton.IsEnabled).DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.PointMaskButton.IsEnabled).DisposeWith(d);
        }

        private static void TargetCanvasIDPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var that = (MenuEntityRefDropdown)sender;
            // Relies on the constructor having already assigned ViewModel.
            that.ViewModel.TargetCanvasID = (int)e.NewValue;
        }

        public int TargetCanvasID
        {
            get { return (int)GetValue(TargetCanvasIDProperty); }
            set { SetValue(TargetCanvasIDProperty, value); }
        }
    }
}
