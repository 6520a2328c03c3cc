/*
 * A user control that creates its own view model and makes it the data context of its Border, so
 * markup inside the Border binds to that same instance. On activation it wires five buttons to the
 * view model's switch commands. It shows each Ref flag as full opacity when true and dimmed when
 * false, and it disables the four point buttons while Ref.Enabled is false. A TargetCanvasID
 * dependency property, defaulting to -1, copies every changed value into the view model.
 */
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;
using System.Windows;

namespace Wellemex.Apps.Editor.SharedUI
{
    /// <summary>
    /// Lógica de interacción para MenuEntityRef.xaml
    /// </summary>
    public partial class MenuEntityRef : ReactiveUserControl<MenuEntityRefViewModel>
    {
        public MenuEntityRef()
        {
            InitializeComponent();
            // The view model is created before WhenActivated runs, so the bindings below always
            // find a non-null ViewModel.
            ViewModel = new MenuEntityRefViewModel();
            this.Border.DataContext = ViewModel;
            // Each binding is passed to d, so it is disposed when the control deactivates and
            // rebuilt on the next activation.
            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.SwitchFinalCommand, v => v.FinalButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.SwitchMiddleCommand, v => v.MiddleButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.SwitchNearestCommand, v => v.NearestButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.SwitchPointMaskCommand, v => v.PointMaskButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.SwitchEnabledCommand, v => v.EnableRef.Command));
                // For example, FinalPoint false gives opacity 0.65 and true gives 1.
                d(this.OneWayBind(ViewModel, vm => vm.Ref.FinalPoint, v => v.FinalButton.Opacity,
                    v => v ? 1 : 0.65));
                d(this.OneWayBind(ViewModel, vm => vm.Ref.MiddlePoint, v => v.MiddleButton.Opacity,
                    v => v ? 1 : 0.65));
                d(this.OneWayBind(ViewModel, vm => vm.Ref.NearestPoint, v => v.NearestButton.Opacity,
                    v => v ? 1 : 0.65));
                d(this.OneWayBind(ViewModel, vm => vm.Ref.PointMask, v => v.PointMaskButton.Opacity,
                    v => v ? 1 : 0.65));
                // The enable toggle dims less (0.8) than the point buttons, so it stays readable
                // while the other buttons are switched off.
                d(this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.EnableRef.Opacity,
                    v => v ? 1 : 0.8));
                // Ref.Enabled drives IsEnabled on the four point buttons but not on EnableRef
                // itself, so the user can always switch the reference back on.
                d(this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.FinalButton.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.MiddleButton.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.NearestButton.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.Ref.Enabled, v => v.PointMaskButton.IsEnabled));
            });
        }

        public static readonly DependencyProperty TargetCanvasIDProperty =
            DependencyProperty.Register(
                "TargetCanvasID",
                typeof(int),
                typeof(MenuEntityRef),
                new PropertyMetadata(-1, TargetCanvasIDPropertyChanged));
        /// <summary>
        /// The callback runs only when the value differs from the old one, so until something sets
        /// a value other than -1, the view model keeps its own TargetCanvasID.
        /// </summary>
        private static void TargetCanvasIDPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
    ((MenuEntityRef)sender).ViewModel.TargetCanvasID = (int)e.NewValue;

        public int TargetCanvasID
        {
            get => (int)GetValue(TargetCanvasIDProperty);
            set => SetValue(TargetCanvasIDProperty, value);
        }
    }
}
