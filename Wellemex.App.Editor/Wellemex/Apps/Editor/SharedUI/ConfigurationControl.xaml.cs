/*
 * Settings editor view. It binds a ConfigurationViewModel's options to checkbox, combo box, colour
 * picker and numeric inputs, and wires the accept and cancel commands. It lets the view model
 * close the host window through an interaction. All bindings are made on activation and disposed
 * on deactivation, so they follow whichever ViewModel is current.
 */
using MahApps.Metro.Controls;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Disposables;
using System.Windows;

namespace Wellemex.Apps.Editor.SharedUI
{
    public partial class ConfigurationControl
    {
        public ConfigurationControl()
        {
            InitializeComponent();
            // Default instance; ConfigurationWindow replaces it with the view model taken from its
            // DataContext.
            ViewModel = new ViewModels.ConfigurationViewModel();

            this.WhenActivated(d =>
            {
                this.OneWayBind(ViewModel, vm => vm.EditorSettingsContent, v => v.EditorContent.Content).DisposeWith(d);
                // The editor content host collapses when there is no content and appears once the
                // view model supplies some.
                this.OneWayBind(ViewModel, vm => vm.EditorSettingsContent, v => v.EditorContent.Visibility, content => content == null ? Visibility.Collapsed : Visibility.Visible).DisposeWith(d);

                this.BindCommand(ViewModel, vm => vm.AcceptCommand, v => v.Accept).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.Cancel).DisposeWith(d);

                this.Bind(ViewModel, vm => vm.DynamicPoints, v => v.DynamicPoints.IsChecked).DisposeWith(d);
                // Two-way bound to the list index, so the language setting depends on the order of
                // items in ComboLanguages.
                this.Bind(ViewModel, vm => vm.SelectedLanguage, v => v.ComboLanguages.SelectedIndex).DisposeWith(d);
                this.Bind(ViewModel, vm => vm.CadCursorColor, v => v.CadCursorColorPicker.SelectedColor).DisposeWith(d);
                this.Bind(ViewModel, vm => vm.CadHotSpotsColor, v => v.CadHotSpotsColorPicker.SelectedColor).DisposeWith(d);
                this.Bind(ViewModel, vm => vm.CadEntityRefColor, v => v.CadEntityRefColorPicker.SelectedColor).DisposeWith(d);
                this.Bind(ViewModel, vm => vm.CadSelectionColor, v => v.CadSelectionColorPicker.SelectedColor).DisposeWith(d);
                this.Bind(ViewModel, vm => vm.CadMarksScale, v => v.CadMarksScaleInput.Value).DisposeWith(d);

                // When the view model raises Close, the window that contains this control is
                // closed, if there is one. Unit.Default is returned so that the interaction
                // completes.
                ViewModel.Close.RegisterHandler(x =>
                {
                    Window.GetWindow(this)?.Close();
                    x.SetOutput(Unit.Default);
                }).DisposeWith(d);
            });
        }
    }
}
