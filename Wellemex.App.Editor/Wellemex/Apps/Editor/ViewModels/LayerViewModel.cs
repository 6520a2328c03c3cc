/*
 * Mirrors one CAD layer into bindable properties and writes edits back through the CAD layer
 * service. The constructor copies the layer's values in with SetValues and copies them again each
 * time the layer raises PropertyChanged. While IsPropertyPanel is false, a change to visibility,
 * color, line width or deletability is pushed at once through ChangeLayerProperties on the UI
 * dispatcher. While it is true, edits stay local until UpdateLayer applies them, together with any
 * rename and current-layer choice. Reset drops pending edits by reading the layer again.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.ViewModels;
using Wellemex.Apps.Services;
using Wellemex.Cad;
using Wellemex.Cad.Wpf.Command;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class LayerViewModel : ViewModelBase
    {
        private CADLayer _layer;
        private readonly ICanvasInteractionService canvasInteractionService;

        /// <summary>
        /// When true, the automatic push in the constructor is suppressed and edits wait for
        /// UpdateLayer; switching it back to false emits too, which pushes every current value.
        /// </summary>
        [Reactive] public bool IsPropertyPanel { get; set; } = false;

        [Reactive] public bool CanBeDeleted { get; set; } = true;
        [Reactive] public bool CanBeRenamed { get; set; } = true;
        [Reactive] public bool IsVisible { get; set; } = true;
        [Reactive] public System.Windows.Media.Color Color { get; set; } = System.Windows.Media.Color.FromRgb(0, 255, 255);
        [Reactive] public string Name { get; set; }
        [Reactive] public double LineHeight { get; set; } = 0.6;
        [Reactive] public bool IsCurrent { get; set; }


        public ReactiveCommand<bool, Unit> VisibilityCommand { get; }
        public ReactiveCommand<Unit, Unit> ChangeColorCommand { get; }
        public ReactiveCommand<Unit, Unit> RemoveCommand { get; }

        public LayerViewModel(CADLayer layer)
        {
            canvasInteractionService = Wellemex.App.Editor.Services.ServicesHandler.GetService<ICanvasInteractionService>();

            _layer = layer;
            // Compares by reference here, while Reset compares by layer name.
            IsCurrent = Services.Cad.GetCurrentLayerSync() == layer;
            // CAD-side changes overwrite the view model's values through SetValues, and outside
            // the property panel those assignments can start the push pipeline below.
            layer.PropertyChanged += Layer_PropertyChanged;
            SetValues(layer);

            VisibilityCommand = ReactiveCommand.Create<bool, Unit>(visible =>
                {
                    IsVisible = visible;
                    return Unit.Default;
                }
            );

            ChangeColorCommand = ReactiveCommand.Create(() =>
            {

            });

            // Enabled only while CanBeDeleted is true; the layer to remove is looked up by the
            // current Name property.
            RemoveCommand = ReactiveCommand
                .Create(() => { Services.Cad.Layer.Remove(Name)
                    .Subscribe()
                    .DisposeWith(Disposables); },
                    this.WhenAnyValue(x => x.CanBeDeleted)
                ).DisposeWith(Disposables);

            // Skip(1) drops the value WhenAnyValue emits on subscription, so building the view
            // model pushes nothing back to the layer.
            this.WhenAnyValue(
                x => x.IsPropertyPanel,
                x => x.IsVisible,
                x => x.Color,
                x => x.LineHeight,
                x => x.CanBeDeleted)
                .Skip(1)
                .Where(x => x.Item1 == false)
                .Subscribe(async x =>
                {
                    // Only a real change of visibility (layer's Visible versus the new Item2)
                    // clears canvas interaction and deselects every model.
                    if (_layer != null && _layer.Visible != x.Item2)
                    {
                        canvasInteractionService.ForceCleanUp();
                        foreach ( var m in Services.Model.GetModelsSync())
                        {
                            m.SelectByCad(-1);
                        }
                    }

                    // Deletability is written directly onto the layer object rather than through
                    // ChangeLayerProperties.
                    layer.CanBeDeleted = x.Item5;

                    // The values sent are read from the properties when the dispatcher runs, not
                    // taken from the tuple x.
                    await Application.Current.Dispatcher.InvokeAsync(async () =>
                    {
                        await Services.Cad.Layer.ChangeLayerProperties(LineHeight, Color, IsVisible, _layer.Name);
                    });
                })
                .DisposeWith(Disposables);
        }

        private void Layer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetValues((CADLayer)sender);
        }

        ~LayerViewModel()
        {
            if (_layer != null)
            {
                _layer.PropertyChanged -= Layer_PropertyChanged;
            }
        }

        /// <summary>
        /// The layer's LineWidth feeds the LineHeight property.
        /// </summary>
        private void SetValues(CADLayer layer)
        {
            IsVisible = layer.Visible;
            CanBeDeleted = layer.CanBeDeleted;
            CanBeRenamed = layer.CanBeRenamed;
            Color = layer.LayerColor;
            Name = layer.Name;
            LineHeight = layer.LineWidth;
        }

        public void Reset()
        {
            SetValues(_layer);
            // Unlike the constructor, the current layer is matched by name.
            IsCurrent = Services.Cad.GetCurrentLayerSync().Name == _layer.Name;
        }

        public async Task UpdateLayer()
        {
            if (_layer != null && _layer.Visible != IsVisible)
            {
                canvasInteractionService.ForceCleanUp();
                foreach (var m in Services.Model.GetModelsSync())
                {
                    m.SelectByCad(-1);
                }
            }

            // InvokeAsync with an async lambda yields an operation wrapping a Task; the first
            // await gets that Task and the second waits for the lambda to finish.
            await await Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                // Captured first because ChangeLayerProperties can raise PropertyChanged on the
                // layer, and SetValues would then reset Name to the layer's old name.
                var newName = Name;
                await Services.Cad.Layer.ChangeLayerProperties(LineHeight, Color, IsVisible, _layer.Name);

                // Properties are applied under the old name before renaming, since the layer is
                // addressed by name.
                if (_layer.Name != newName)
                {
                    var result = await Services.Cad.Layer.Rename(_layer.Name, newName);
                    // On a failed rename, Name falls back to the layer's current name so the UI
                    // matches the CAD state.
                    if (result == false )
                    {
                        Name = _layer.Name;
                    }
                    else
                    {
                        Name = newName;
                    }
                }

                // Runs after the rename so the current layer is set by its final name.
                if (IsCurrent)
                {
                    await Services.Cad.SetCurrentLayer(Name);
                }
            });
        }
    }
}
