/*
 * A dialog body for editing layers that creates its own LayersPropertiesViewModel. On activation
 * it binds the accept, cancel and add-layer buttons and the layer list. It also answers the view
 * model's close request by closing whichever window hosts it.
 */
using System.Windows;
using System.Reactive;
using System.Reactive.Disposables;
using ReactiveUI;
using Wellemex.Apps.Editor.ViewModels;

namespace Wellemex.Apps.Editor.SharedUI
{
    /// <summary>
    /// Interaction logic for LayersPropertiesControl.xaml
    /// </summary>
    public partial class LayersPropertiesControl : ReactiveUserControl<LayersPropertiesViewModel>
    {
        public LayersPropertiesControl()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                this.BindCommand(ViewModel, vm => vm.AcceptCommand, v => v.Accept)
                    .DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.Cancel)
                    .DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.CreateLayerCommand, v => v.AddLayer)
                    .DisposeWith(d);


                this.OneWayBind(ViewModel, vm => vm.Layers, v => v.Layers.ItemsSource)
                    .DisposeWith(d);

                // The handler is registered on each activation but is not added to the
                // activation's disposables.
                ViewModel.CloseInteraction.RegisterHandler(interaction =>
                {
                    // If the control is not inside a window, nothing closes, but the interaction
                    // is still completed with Unit.
                    Window.GetWindow(this)?.Close();
                    interaction.SetOutput(Unit.Default);
                });
            });

            // The view model is assigned after the activation block is registered, and the
            // bindings run when the control is activated.
            ViewModel = new LayersPropertiesViewModel();
        }
    }
}
