/*
 * Code-behind for a measuring menu. On activation it binds three buttons to the view model's
 * measure, XY-measure and remove-measures commands, and these bindings are disposed on
 * deactivation.
 */
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Logica di interazione per MenuMeasure.xaml
    /// </summary>
    public partial class MenuMeasure : ReactiveUserControl<MenuMeasureViewModel>
    {
        public MenuMeasure()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                this.BindCommand(ViewModel,
                    vm => vm.MeasureCommand,
                    v => v.MeasureButton)
                    .DisposeWith(d);
                this.BindCommand(ViewModel,
                    vm => vm.MeasureXYCommand,
                    v => v.MeasureXYButton)
                    .DisposeWith(d);
                this.BindCommand(ViewModel,
                    vm => vm.RemoveMeasuresCommand,
                    v => v.RemoveMeasuresButton)
                    .DisposeWith(d);
            });
            // Activation runs only after construction, so the bindings find this view model in
            // place.
            ViewModel = new MenuMeasureViewModel();
        }
    }
}
