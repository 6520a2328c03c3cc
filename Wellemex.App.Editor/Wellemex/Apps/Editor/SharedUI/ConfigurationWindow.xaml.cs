/*
 * Window that hosts a ConfigurationControl and passes its DataContext on as the control's view
 * model. HideDynamicPoints defaults to true and shows or hides the dynamic-points label and
 * checkbox. The visibility is applied in the constructor for the default value and in the change
 * callback for later values. Both event handlers are removed again when the window closes.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace Wellemex.Apps.Editor.SharedUI
{
    public partial class ConfigurationWindow
    {
        /// <summary>
        /// The default is true, so dynamic points stay hidden unless a caller sets the property to
        /// false.
        /// </summary>
        public static readonly DependencyProperty HideDynamicPointsProperty = DependencyProperty.Register(
            "HideDynamicPoints", typeof(bool), typeof(ConfigurationWindow), new PropertyMetadata(true, HideDynamicPointsPropertyChanged));

        public ConfigurationWindow()
        {
            InitializeComponent();
            this.DataContextChanged += ConfigurationWindow_DataContextChanged;
            this.Closed += ConfigurationWindow_Closed;

            // The change callback does not run for the default value, so the initial visibility is
            // set here.
            var view = ConfigurationControl;
            view.DynamicPointsLabel.Visibility = HideDynamicPoints ? Visibility.Collapsed : Visibility.Visible;
            view.DynamicPoints.Visibility = HideDynamicPoints ? Visibility.Collapsed : Visibility.Visible;
        }

        private void ConfigurationWindow_Closed(object sender, System.EventArgs e)
        {
            // Unsubscribes both handlers, so the window keeps no subscriptions to itself after
            // closing.
            this.Closed -= ConfigurationWindow_Closed;
            this.DataContextChanged -= ConfigurationWindow_DataContextChanged;
        }

        private void ConfigurationWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast sets the control's ViewModel to null when the new DataContext is not a
            // ConfigurationViewModel.
            ConfigurationControl.ViewModel = e.NewValue as ViewModels.ConfigurationViewModel;
        }

        private static void HideDynamicPointsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on ConfigurationWindow, so d is expected to be that
            // window.
            var config = d as ConfigurationWindow;
            var view = config.ConfigurationControl;
            view.DynamicPointsLabel.Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible;
            view.DynamicPoints.Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible;
        }

        public bool HideDynamicPoints
        {
            get { return (bool) GetValue(HideDynamicPointsProperty); }
            set { SetValue(HideDynamicPointsProperty, value); }
        }
    }
}
