/*
 * Provides a dropdown whose three buttons run the measure, measure-XY and remove-measures commands
 * of a view model the control creates itself. The command bindings are made on each activation and
 * dropped on deactivation.
 */
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;

namespace Wellemex.App.Editor.SharedUI
{
    public partial class MenuMeasureDropdown : ReactiveUserControl<MenuMeasureViewModel>
    {
        public MenuMeasureDropdown()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                this.BindCommand(ViewModel, vm => vm.MeasureCommand, v => v.MeasureButton).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.MeasureXYCommand, v => v.MeasureXYButton).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.RemoveMeasuresCommand, v => v.RemoveMeasuresButton).DisposeWith(d);
            });

            // Assigned after the activation handler is registered. Activation happens later, so
            // the bindings see this view model.
            this.ViewModel = new MenuMeasureViewModel();
        }
    }
}
