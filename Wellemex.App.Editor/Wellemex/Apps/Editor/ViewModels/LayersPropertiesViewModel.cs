using Wellemex.Cad;
using Wellemex.Cad.Extensions;
using DynamicData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using System.ComponentModel;

namespace Wellemex.Apps.Editor.ViewModels
{
    /// <summary>
    /// Dialog that lists the drawing's non-private layers, keeps them in step with the document and
    /// applies or resets layer edits on accept or cancel.
    /// </summary>
    public class LayersPropertiesViewModel : ViewModelDialogBase
    {
        private SourceList<CADLayer> _layersData;
        private ReadOnlyObservableCollection<LayerViewModel> _layers;
        public ReadOnlyObservableCollection<LayerViewModel> Layers => _layers;

        public ReactiveCommand<Unit, Unit> CreateLayerCommand { get; }

        public LayersPropertiesViewModel() : base()
        {
            _layersData = new SourceList<CADLayer>();

            //Poblar la lista de layers por primera vez
            Services.Cad.GetCurrentLayers()
                .Subscribe(layers =>
                {
                    // Private layers are never shown; the same filter is used on every later
                    // update.
                    foreach (var layer in layers.Where(x => !x.PrivateLayer))
                    {
                        _layersData.Add(layer);
                    }
                });
            //Cuando se cargue un nuevo doc o se creen layers, añadirlos
            Services.Cad.CurrentLayers
                .ObserveOnDispatcher()
                .Subscribe(layers =>
                {
                   // Materialised once because it is searched for every listed layer below.
                   var currentLayers = layers.Where(x => !x.PrivateLayer).ToArray();

                    //Actualizar/Añadir el listado acual de documento
                    foreach (var layer in currentLayers)
                    {
                        //Si no existe en el listado actual se añade
                        if (_layersData.Items.FirstOrDefault(x => x.Name.Equals(layer.Name)) == null)
                        {
                            _layersData.Add(layer);
                        }
                    }
                    //Quitar desaparecidos
                    foreach (var layer in _layersData.Items)
                    {
                        //Si la capa no esta en las capas actuales se elimina
                        if (currentLayers.FirstOrDefault(x => x.Name.Equals(layer.Name)) == null)
                        {
                            _layersData.Remove(layer);
                        }
                    }
                })
                .DisposeWith(Disposables);

            //Comando Añadir nueva capa
            CreateLayerCommand = ReactiveCommand.CreateFromObservable(() => AddNewLayer());

            // Monitorizar cambios de la colección de sourcelist a Bind2ReadOnlyObservableCollection
            _layersData.Connect()
                .Transform(p => new LayerViewModel(p)).Bind(out _layers)
                .DisposeMany().Do(changes =>
                {
                    foreach (var change in changes)
                    {
                        // Single adds and range adds arrive with different change reasons, so both
                        // must hook up the current-layer rule below or layers added in bulk would
                        // not take part in it.
                        if (change.Reason == ListChangeReason.Add)
                        {
                            var item = change.Item.Current;
                            //Si la capa pasa a ser la capa actual
                            item.WhenAnyValue(x => x.IsCurrent).ObserveOn(RxApp.MainThreadScheduler)
                                                                             .Subscribe(current =>
                                                                             {
                                                                                 //Si una de las capas marcada como capa actual. Quitar como capa
                                                                                 //actual de las demás.
                                                                                 if (current)
                                                                                 {
                                                                                     // Keeps at most one current layer: setting a layer
                                                                                     // current clears IsCurrent on all the others. Each
                                                                                     // cleared layer then reports false, which does
                                                                                     // nothing, so the loop does not repeat.
                                                                                     foreach (var layer in Layers)
                                                                                     {
                                                                                         layer.IsCurrent = layer == item;
                                                                                     }
                                                                                 }
                                                                             });
                        }
                        else if (change.Reason == ListChangeReason.AddRange)
                        {
                            var items = change.Range;
                            //Si la capa pasa a ser la capa actual
                            foreach (var item in items)
                            {
                                item.WhenAnyValue(x => x.IsCurrent).ObserveOn(RxApp.MainThreadScheduler)
                                                                                 .Subscribe(current =>
                                                                                 {
                                                                                     //Si una de las capas marcada como capa actual. Quitar como capa
                                                                                     //actual de las demás.
                                                                                     if (current)
                                                                                     {
                                                                                         foreach (var layer in Layers)
                                                                                         {
                                                                                             layer.IsCurrent = layer == item;
                                                                                         }
                                                                                     }
                                                                                 });
                            }
                        }
                    }
                })
                .Subscribe();
        }

        private IObservable<Unit> AddNewLayer()
        {
            if (Layers != null)
            {
                // The new name counts the visible layers, e.g. 3 layers give "USR_3", moving on to
                // the next number while that name is taken.
                var n = Layers.Count;
                while (Layers.Any(l => l.Name == $"USR_{n}")) n++;
                Services.Cad.Layer.Add($"USR_{n}").Subscribe();
            }
            return Observable.Return(System.Reactive.Unit.Default);
        }

        /// <summary>
        /// async void: callers cannot await the updates, so the dialog can go on before every layer
        /// has been written.
        /// </summary>
        protected async override void AcceptExecute()
        {
            //Desactivar la escucha de cambios de las capas. Así creamos una sola operacion de 
            //cambios múltiples capas.
            Services.Cad.EnableLayersUpdatesNotifications(false);
            try
            {
                // Copied first because awaiting UpdateLayer can change Layers while the loop runs.
                var layers = Layers.ToList();
                foreach (var layer in layers)
                {
                    // Layers are updated one at a time, in list order, while notifications are off, so
                    // the document refresh comes once at the end instead of once per layer.
                    await layer.UpdateLayer();
                }
            }
            catch (Exception e)
            {
                // Nothing awaits this method, so a failed update is reported here.
                Services.Log.LogError(this, e.Message, true);
            }
            finally
            {
                //Activar la escucha de cambios de las capas.
                Services.Cad.EnableLayersUpdatesNotifications(true);
            }
        }

        protected override void CancelExecute()
        {
            // Reset discards each layer's unaccepted edits; a copy is taken so the loop does not
            // enumerate the bound collection directly.
            var layers = Layers.ToList();
            foreach (var layer in layers)
            {
                layer.Reset();
            }
        }
    }
}
