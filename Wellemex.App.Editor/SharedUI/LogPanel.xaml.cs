/*
 * Shows the latest log message from a LogPanelViewModel and hides itself when there is none. Four
 * dependency properties let XAML configure the panel. Each change callback forwards the new value
 * either to the view model or to the child LogMessage control. The constructor creates the view
 * model first, so those callbacks can dereference it, and then wires activation bindings that
 * drive the panel's visibility and the child's content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using ReactiveUI;
using Wellemex.App.Editor.ViewModels;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Interaction logic for LogPanel.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class LogPanel : ReactiveUserControl<LogPanelViewModel>
    {
        public static readonly DependencyProperty TimestampVisibilityProperty =
            DependencyProperty.Register("TimestampVisibility", typeof(Visibility), typeof(LogPanel),
                new PropertyMetadata(Visibility.Visible, TimestampVisibilityPropertyChanged));

        private static void TimestampVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var source = (LogPanel)d;
            // The timestamp setting goes to the child control rather than the view model; WPF does
            // not raise the callback for the default Visible, so the child keeps its own default
            // until a different value is set.
            source.LogMessage.TimestampVisibility = (Visibility)e.NewValue;
        }

        public Visibility TimestampVisibility
        {
            get => (Visibility)GetValue(TimestampVisibilityProperty);
            set => SetValue(TimestampVisibilityProperty, value);
        }

        public static readonly DependencyProperty LookForSenderProperty =
            DependencyProperty.Register("LookForSender", typeof(object), typeof(LogPanel),
                new PropertyMetadata(null, LookForSenderPropertyChanged));

        private static void LookForSenderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var source = (LogPanel)d;
            // The callback relies on the constructor having already assigned ViewModel.
            source.ViewModel.SenderFilter = e.NewValue;
        }

        public object LookForSender
        {
            get => GetValue(LookForSenderProperty);
            set => SetValue(LookForSenderProperty, value);
        }

        public static readonly DependencyProperty AutoClearProperty =
            DependencyProperty.Register("AutoClear", typeof(bool), typeof(LogPanel),
                new PropertyMetadata(false, AutoClearPropertyChanged));

        private static void AutoClearPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((LogPanel)d).ViewModel.AutoClear = (bool)e.NewValue;

        public bool AutoClear
        {
            get => (bool)GetValue(AutoClearProperty);
            set => SetValue(AutoClearProperty, value);
        }

        public static readonly DependencyProperty ClearIntervalProperty =
            DependencyProperty.Register("ClearInterval", typeof(double), typeof(LogPanel),
                new PropertyMetadata(3000.0, ClearIntervalPropertyChanged));

        private static void ClearIntervalPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e) => ((LogPanel)d).ViewModel.ClearInterval = (double)e.NewValue;

        public double ClearInterval
        {
            get => (double)GetValue(ClearIntervalProperty);
            set => SetValue(ClearIntervalProperty, value);
        }

        public LogPanel()
        {
            InitializeComponent();
            // This runs before WhenActivated and before any XAML-set property fires a callback, so
            // the forwarding callbacks never see a null ViewModel.
            ViewModel = new LogPanelViewModel();
            this.WhenActivated(d =>
            {
                // A null LastLogMessage collapses the whole panel; any message makes it visible.
                this.OneWayBind(ViewModel,
                    vm => vm.LastLogMessage, v => v.Visibility, msg => msg == null ? Visibility.Collapsed : Visibility.Visible);

                // This hands the message view model to the nested LogMessage control, which
                // renders it.
                this.Bind(ViewModel, vm => vm.LastLogMessage, v => v.LogMessage.ViewModel);
            });
        }
    }
}
