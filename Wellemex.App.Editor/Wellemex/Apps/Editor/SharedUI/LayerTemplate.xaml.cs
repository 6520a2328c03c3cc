/*
 * A reusable row view for one layer, shown either in a compact menu or in the layer properties
 * panel, depending on IsPropertyPanel. The constructor binds the row's controls to the layer view
 * model each time the control is activated, and ties every binding and event subscription to that
 * activation so they are released on deactivation. The IsPropertyPanel change callback switches
 * the visible controls between the two modes. In menu mode, clicking the colour swatch opens the
 * modal LayersPropertiesWindow instead of the colour picker. The view model is taken from the
 * DataContext by hand.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ReactiveUI;
using Wellemex.Apps.Editor.ViewModels;

namespace Wellemex.Apps.Editor.SharedUI
{
    /// <summary>
    /// Interaction logic for LayerTemplate.xaml
    /// </summary>
    public partial class LayerTemplate : ReactiveUserControl<LayerViewModel>
    {
        /// <summary>
        /// Defaults to false, and its change callback pushes the new value into the view model and
        /// re-lays the row out.
        /// </summary>
        public static readonly DependencyProperty IsPropertyPanelProperty =
            DependencyProperty.Register(
                "IsPropertyPanel",
                typeof(bool),
                typeof(LayerTemplate),
                new PropertyMetadata(false, IsPropertyPanelPropertyChanged));

        public LayerTemplate()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                this.Bind(ViewModel, vm => vm.IsCurrent, v => v.IsCurrent.IsChecked)
                    .DisposeWith(d);

                this.Bind(ViewModel, vm => vm.Name, v => v.ProfileName.Text)
                    .DisposeWith(d);

                this.OneWayBind(ViewModel, vm => vm.CanBeRenamed, v => v.ProfileName.IsReadOnly, v => !v)
                    .DisposeWith(d);


                // The picker always shows the layer colour as fully opaque by forcing alpha to
                // 255, while the view model may hold a translucent colour.
                this.OneWayBind(ViewModel, vm => vm.Color, v => v.LayerColor.SelectedColor, color =>
                {
                    return  Color.FromArgb(255, color.R, color.G, color.B);
                }).DisposeWith(d);

                this.Bind(ViewModel, vm => vm.LineHeight, v => v.LineHeight.Value).DisposeWith(d);
                // Rounds the line height for the read-only label, so 13.6 shows as "14".
                this.OneWayBind(ViewModel, vm => vm.LineHeight, v => v.LineHeightTb.Text, lh => $"{(int)Math.Round(lh)}").DisposeWith(d);

                // Show and Hide are shown as a pair, so only one is ever visible: a visible layer
                // offers Hide, and a hidden one offers Show.
                this.OneWayBind(ViewModel, vm => vm.IsVisible, v => v.Show.Visibility, v => v ? Visibility.Collapsed : Visibility.Visible).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.IsVisible, v => v.Hide.Visibility, v => v ? Visibility.Visible : Visibility.Collapsed).DisposeWith(d);

                this.OneWayBind(ViewModel, vm => vm.RemoveCommand, v => v.Delete.Command).DisposeWith(d);

                // Reading CommandShow and CommandHide creates a fresh subscription on each read,
                // so each activation gets its own handlers, released with it.
                CommandShow.DisposeWith(d);
                CommandHide.DisposeWith(d);


                Observable.FromEventPattern<RoutedPropertyChangedEventHandler<Color?>, RoutedPropertyChangedEventArgs<Color?>>(
                        x => LayerColor.SelectedColorChanged += x,
                        x => LayerColor.SelectedColorChanged -= x)
                    .Subscribe(e =>
                    {
                        // The picker shows the colour opaque, so the layer keeps its own alpha.
                        var c = e.EventArgs.NewValue.Value;
                        ViewModel.Color = Color.FromArgb(ViewModel.Color.A, c.R, c.G, c.B);
                    })
                    .DisposeWith(d);


                Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                        x => LayerColor.PreviewMouseLeftButtonDown += x,
                        x => LayerColor.PreviewMouseLeftButtonDown -= x)
                    .Subscribe(e =>
                    {
                        // In the properties panel the picker keeps its normal behaviour, so this
                        // handler does nothing there.
                        if (IsPropertyPanel)
                            return;

                        // The dialog is scheduled on the main-thread scheduler rather than opened
                        // inside the mouse handler itself.
                        Observable.Start(() =>
                        {
                            Window window = new LayersPropertiesWindow();
                            window.Owner = Application.Current.MainWindow;
                            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            window.ShowDialog();
                        }, RxApp.MainThreadScheduler);
                        // Marking the preview click as handled keeps it from reaching the picker,
                        // so in menu mode the picker does not open.
                        e.EventArgs.Handled = true;
                    })
                    .DisposeWith(d);

                Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                        x => LayerColor.PreviewMouseRightButtonUp += x,
                        x => LayerColor.PreviewMouseRightButtonUp -= x)
                    .Subscribe(e =>
                    {
                        if (IsPropertyPanel)
                            return;

                        // In menu mode, right clicks on the swatch are swallowed as well.
                        e.EventArgs.Handled = true;
                    })
                    .DisposeWith(d);
            });

            this.DataContextChanged += OnDataContextChanged;

        }





        /// <summary>
        /// WPF calls this only when the value actually changes, so a row left at the default false
        /// never runs InMenu.
        /// </summary>
        private static void IsPropertyPanelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LayerTemplate)d).ViewModel.IsPropertyPanel = (bool)e.NewValue;
            if ((bool)e.NewValue)
                ((LayerTemplate)d).InPropertiesPanel();
            else
                ((LayerTemplate)d).InMenu();
        }
        public bool IsPropertyPanel
        {
            get => (bool)GetValue(IsPropertyPanelProperty);
            set { SetValue(IsPropertyPanelProperty, value); }
        }

        void InMenu()
        {
            IsCurrent.Visibility = Visibility.Collapsed;
            LineHeight.Visibility = Visibility.Collapsed;
            LineHeightTb.Visibility = Visibility.Collapsed;
            Delete.Visibility = Visibility.Collapsed;

            ProfileName.BorderThickness = new Thickness(0);
            ProfileName.IsHitTestVisible = false;
        }

        void InPropertiesPanel()
        {
            IsCurrent.Visibility = Visibility.Visible;
            LineHeight.Visibility = Visibility.Visible;
            LineHeightTb.Visibility = Visibility.Visible;
            Delete.Visibility = Visibility.Visible;

            // CanBeRenamed is read only at the moment of switching, so the name box's border and
            // hit testing are not refreshed if it changes later.
            ProfileName.BorderThickness = new Thickness(ViewModel.CanBeRenamed ? 1 : 0);
            ProfileName.IsHitTestVisible = ViewModel.CanBeRenamed;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;

            // the viewmodels location doesn't follow the normal rules, so it's not auto detected
            if (DataContext.GetType() == typeof(LayerViewModel))
            {
                ViewModel = (LayerViewModel)DataContext;
            }
        }

        IDisposable CommandShow =>
            Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                    x => Show.PreviewMouseDown += x,
                    x => Show.PreviewMouseDown -= x)
                .Subscribe(x =>
                {
                    // Sends true to VisibilityCommand to make the layer visible, and marks the
                    // event handled so the click goes no further.
                    Observable.Return(true).InvokeCommand(ViewModel.VisibilityCommand);
                    x.EventArgs.Handled = true;
                });

        IDisposable CommandHide =>
            Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                    x => Hide.PreviewMouseDown += x,
                    x => Hide.PreviewMouseDown -= x)
                .Subscribe(x =>
                {
                    // Sends false to VisibilityCommand to hide the layer.
                    Observable.Return(false).InvokeCommand(ViewModel.VisibilityCommand);
                    x.EventArgs.Handled = true;
                });
    }
}
