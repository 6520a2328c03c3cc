/*
 * Displays the state of an IProgressNotifier as a progress bar with percentage text. Setting the
 * ProgressNotifier dependency property passes the notifier to the control's own view model.
 * Bindings made while the control is active copy the view model's state to the bar and the text,
 * and they are disposed when the control deactivates.
 */
using Wellemex.App.Editor.Progress;
using Wellemex.App.Editor.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;

namespace Wellemex.App.Editor.SharedUI
{

    public partial class ProgressNotifierBar : ReactiveUserControl<ProgressNotifierViewModel>
    {
        public ProgressNotifierBar()
        {
            InitializeComponent();
            ViewModel = new ProgressNotifierViewModel();
            this.WhenActivated(d =>
            {
                // While progress is not determined, the bar shows an indeterminate animation
                // instead of a value.
                this.OneWayBind(ViewModel, vm => vm.IsDetermined,
                    v => v.ProgressBarControl.IsIndeterminate,
                    b => !b).DisposeWith(d);

                this.OneWayBind(ViewModel, vm => vm.Progress,
                   v => v.ProgressBarControl.Value).DisposeWith(d);

                // The text block appears only when progress is determined, and it shows Progress
                // with no decimals, so 42.6 reads as 43.
                this.OneWayBind(ViewModel, vm => vm.IsDetermined,
                   v => v.ProgressTb.Visibility,
                   b => b ? Visibility.Visible : Visibility.Collapsed).DisposeWith(d);

                this.OneWayBind(ViewModel, vm => vm.Progress,
                   v => v.ProgressText.Text,
                   v => v.ToString("F0")).DisposeWith(d);

            });

        }


        public static readonly DependencyProperty ProgressNotifierProperty =
         DependencyProperty.Register(
             nameof(ProgressNotifier), typeof(IProgressNotifier),
             typeof(ProgressNotifierBar), new PropertyMetadata(null, propertyChangedCallback: ProgressNotifierPropertyChanged));

        /// <summary>
        /// Runs on every change of the property, including a change back to null, and forwards the
        /// new notifier to the view model created in the constructor.
        /// </summary>
        private static void ProgressNotifierPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((ProgressNotifierBar)sender).ViewModel.SetProgressNotifier((IProgressNotifier)e.NewValue);
        }

        public IProgressNotifier ProgressNotifier
        {
            get => (IProgressNotifier)GetValue(ProgressNotifierProperty);
            set => SetValue(ProgressNotifierProperty, value);
        }
    }
}
