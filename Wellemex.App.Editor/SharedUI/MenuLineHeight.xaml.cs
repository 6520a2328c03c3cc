/*
 * Code-behind for a line-height menu control, which creates its own view model in the constructor.
 * When the control activates, the view model's LineHeight is two-way bound to the Value of the
 * LineHeight element, and the binding is disposed on deactivation. The IgnoredLayers dependency
 * property passes every new value to the view model's IgnoredLayers.
 */
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Logica di interazione per MenuLineHeight.xaml
    /// </summary>
    public partial class MenuLineHeight : ReactiveUserControl<MenuLineHeightViewModel>
    {
        public MenuLineHeight()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                this.Bind(ViewModel,
                    vm => vm.LineHeight,
                    v => v.LineHeight.Value)
                    .DisposeWith(d);
            });
            ViewModel = new MenuLineHeightViewModel();
        }

        /// <summary>
        /// Casts the new value to IEnumerable&lt;string&gt;; a null value reaches the view model as
        /// null.
        /// </summary>
        private static void IgnoredLayersPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) => ((MenuLineHeight)sender).ViewModel.IgnoredLayers = (IEnumerable<string>)e.NewValue;
        /// <summary>
        /// Because of BindsTwoWayByDefault, a XAML binding with no explicit Mode is two-way. The
        /// default is null, and the callback does not run for that default.
        /// </summary>
        public static readonly DependencyProperty IgnoredLayersProperty = DependencyProperty.Register("IgnoredLayers", typeof(IEnumerable<string>), typeof(MenuLineHeight), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(IgnoredLayersPropertyChanged)));
        public IEnumerable<string> IgnoredLayers
        {
            get => (IEnumerable<string>)GetValue(IgnoredLayersProperty);
            set => SetValue(IgnoredLayersProperty, value);
        }
    }
}
