/*
 * Offers two export actions, a JPEG screenshot and a DXF copy, bound to MenuExportViewModel
 * commands. An ExportFilename dependency property lets XAML push a file name into the view model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Windows;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Interaction logic for MenuExport.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MenuExport : ReactiveUserControl<MenuExportViewModel>
    {
        public static readonly DependencyProperty ExportFilenameProperty =
            DependencyProperty.Register("ExportFilename", typeof(string), typeof(MenuExport),
                new PropertyMetadata("Drawing", ExportFilenamePropertyChanged));

        public string ExportFilename
        {
            get => (string)GetValue(ExportFilenameProperty);
            set => SetValue(ExportFilenameProperty, value);
        }

        private static void ExportFilenamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var menuExport = (MenuExport)d;
            // The guard stops a null dereference if the property changes while no view model is
            // attached.
            if (menuExport.ViewModel != null)
                menuExport.ViewModel.ExportFilename = (string)e.NewValue;
        }

        public MenuExport()
        {
            InitializeComponent();


            this.WhenActivated(d =>
            {
                this.BindCommand(ViewModel,
                    vm => vm.TakeScreenShotCommand,
                    v => v.SaveAsJpeg).DisposeWith(d);

                this.BindCommand(ViewModel,
                    vm => vm.ExportDxfCommand,
                    v => v.CopyDxf).DisposeWith(d);
            });
            // The assignment comes after WhenActivated is registered but still runs before
            // activation, so the command bindings find this view model.
            ViewModel = new MenuExportViewModel();
        }
    }
}
