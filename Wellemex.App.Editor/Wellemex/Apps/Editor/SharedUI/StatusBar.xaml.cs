/*
 * Hosts the editor status bar: coordinate labels, mouse position, the last command message and
 * three content slots that callers fill. Each dependency property's change callback copies the new
 * value into the StatusBarViewModel. The bindings made on activation then push view-model values
 * into the named XAML elements, so an outside value travels from property to view model to
 * element. Mouse coordinates and the last message have no dependency property and come only from
 * the view model.
 */
using System.Reactive.Disposables;
using System.Windows;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.Apps.Editor.SharedUI
{
    public partial class StatusBar
    {
        #region DependencyProperties
        /// <summary>
        /// The change callback only forwards to the view model; the getter returns the dependency
        /// property's own stored value, not the view model's.
        /// </summary>
        public static readonly DependencyProperty LabelXProperty = DependencyProperty.Register(
            "LabelX", typeof(string),
            typeof(StatusBar), new PropertyMetadata(LabelXPropertyChanged));

        /// <summary>
        /// The cast holds because the property is registered with StatusBar as its owner type, so
        /// the callback fires only for StatusBar instances.
        /// </summary>
        private static void LabelXPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((StatusBar)sender).ViewModel.LabelX = (string)args.NewValue;
        }

        public string LabelX
        {
            set { SetValue(LabelXProperty, value); }
            get { return (string)GetValue(LabelXProperty); }
        }

        public static readonly DependencyProperty LabelYProperty =
            DependencyProperty.Register("LabelY", typeof(string), typeof(StatusBar), new PropertyMetadata(LabelYPropertyChanged));

        private static void LabelYPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((StatusBar)sender).ViewModel.LabelY = (string)args.NewValue;
        }

        public string LabelY
        {
            set { SetValue(LabelYProperty, value); }
            get { return (string)GetValue(LabelYProperty); }
        }

        /// <summary>
        /// The three content properties accept any object and end up as the Content of
        /// ContentPresenters, so callers may pass elements or plain values.
        /// </summary>
        public static readonly DependencyProperty PreLeftContentProperty =
            DependencyProperty.Register("PreLeftContent", typeof(object), typeof(StatusBar), new PropertyMetadata(PreLeftContentPropertyChanged));

        private static void PreLeftContentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((StatusBar)sender).ViewModel.PreLeftContent = args.NewValue;
        }

        public object PreLeftContent
        {
            set { SetValue(PreLeftContentProperty, value); }
            get { return GetValue(PreLeftContentProperty); }
        }

        public static readonly DependencyProperty LeftContentProperty =
            DependencyProperty.Register("LeftContent", typeof(object), typeof(StatusBar), new PropertyMetadata(LeftContentPropertyChanged));

        private static void LeftContentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((StatusBar)sender).ViewModel.LeftContent = args.NewValue;
        }

        public object LeftContent
        {
            set { SetValue(LeftContentProperty, value); }
            get { return GetValue(LeftContentProperty); }
        }

        public static readonly DependencyProperty CenterContentProperty =
            DependencyProperty.Register("CenterContent", typeof(object), typeof(StatusBar), new PropertyMetadata(CenterContentPropertyChanged));

        private static void CenterContentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((StatusBar)sender).ViewModel.CenterContent = args.NewValue;
        }

        public object CenterContent
        {
            set { SetValue(CenterContentProperty, value); }
            get { return GetValue(CenterContentProperty); }
        }
        #endregion

        public StatusBar()
        {
            InitializeComponent();
            // The view model must exist before any dependency property changes, because every
            // change callback dereferences ViewModel. Properties set on a StatusBar instance from
            // markup arrive after this constructor returns.
            ViewModel = new StatusBarViewModel();
            // Bindings are created each time the view activates and are disposed through d on
            // deactivation, so they exist only while the control is active.
            this.WhenActivated(d =>
            {
                this.OneWayBind(ViewModel, vm => vm.MouseX, v => v.MouseX.Text).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.MouseY, v => v.MouseY.Text).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.LabelX, v => v.LabelXRun.Text).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.LabelY, v => v.LabelYRun.Text).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.LastMessage, v => v.CmdOutput.Text).DisposeWith(d);

                this.OneWayBind(ViewModel, vm => vm.PreLeftContent, v => v.LeftPreContentPresenter.Content).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.LeftContent, v => v.LeftContentPresenter.Content).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.CenterContent, v => v.CenterContentPresenter.Content).DisposeWith(d);
            });
        }
    }
}
