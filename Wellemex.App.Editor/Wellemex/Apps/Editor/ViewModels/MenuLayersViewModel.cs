/*
 * Keeps a bindable list of the CAD service's non-private layers in step with the CAD, syncs the
 * selected layer in both directions, and exposes commands for the layers dialog, grid visibility
 * and coordinate marks. Layer lists from Services.Cad.CurrentLayers are throttled and diffed by
 * name into _layersData, which is bound to Layers on the dispatcher. Every change set then
 * re-selects the CAD's current layer through UpdateCurrentLayer. Setting SelectedLayer pushes the
 * choice back to the CAD. CurrentIsTarget, derived from TargetCanvasID and the current canvas,
 * gates every CAD-driven update, so an instance bound to another canvas ignores them.
 */
using Wellemex.App.Editor.ViewModels;
using Wellemex.Cad;
using Wellemex.Cad.Command.Canvas;
using DynamicData;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Media;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuLayersViewModel : ViewModelBase
    {
        /// <summary>
        /// Mutable source of layer view models; _layers is its read-only, dispatcher-bound
        /// projection for the view.
        /// </summary>
        private readonly SourceList<LayerViewModel> _layersData;
        private readonly ReadOnlyObservableCollection<LayerViewModel> _layers;
        /// <summary>
        /// Guards UpdateCurrentLayer, which runs from both the dispatcher and
        /// RxApp.MainThreadScheduler pipelines.
        /// </summary>
        private readonly object _selectedLayerLock;

        /// <summary>
        /// Written only by the setter of SelectedLayer.
        /// </summary>
        private LayerViewModel _SelectedLayer;
        public ReadOnlyObservableCollection<LayerViewModel> Layers => _layers;

        /// <summary>
        /// A negative value means no specific target, so whichever canvas is current is accepted.
        /// </summary>
        [Reactive] public int TargetCanvasID { get; set; }
        [Reactive] public bool HasLayers { get; private set; }
        [Reactive] public int SelectedIndex { get; set; }
        [Reactive] public Color BackgroundColor { get; set; }

        public ReactiveCommand<Unit, Unit> LayersPropertiesCommand { get; }

        public Interaction<Unit, Unit> LayersInteraction { get; }

        public ReactiveCommand<Unit, Unit> ChangeGridVisibilityCommand { get; }
        public ReactiveCommand<Unit, Unit> ChangeLinealMarksVisibilityCommand { get; }

        [Reactive] private ICadCanvas _currentCanvas { get; set; }
        [Reactive] private bool CurrentIsTarget { get; set; }
        [Reactive] private string SelectedLayerName { get; set; }

        public LayerViewModel SelectedLayer
        {
            get { return _SelectedLayer; }
            set
            {
                if (_SelectedLayer != value)
                {
                    // The CAD is told only when the new value is non-null, so a name that has no
                    // match clears the selection locally without changing the CAD's current layer.
                    this.RaiseAndSetIfChanged(ref _SelectedLayer, value);
                    if (_SelectedLayer != null)
                        Services.Cad.SetCurrentLayer(_SelectedLayer.Name);
                }
            }
        }

        /// <summary>
        /// Each read of this property creates a new subscription, so the constructor reads it
        /// exactly once and keeps the result in Disposables.
        /// </summary>
        private IDisposable SetCadClearColor => this
            .WhenAnyValue(x => x.BackgroundColor)
            .Subscribe(x =>
            {
                if (!CurrentIsTarget)
                    return;
                if (_currentCanvas != null)
                    Services.Cad.Canvas.SetClearColor(x);
            });

        /// <summary>
        /// For example, layers {A, B} in the list and an incoming set {B, C}: A is removed, C is
        /// added, and the existing B view model stays as it is, so references to it, such as
        /// SelectedLayer, remain valid.
        /// </summary>
        private IDisposable GetCadLayers => Services.Cad.CurrentLayers
            .Throttle(TimeSpan.FromMilliseconds(100))
            .Select(layers => layers.Where(x => !x.PrivateLayer).ToList())
            .ObserveOnDispatcher()
            .Subscribe(layers =>
            {
                if (!CurrentIsTarget)
                    return;

                HasLayers = layers.Any();

                var removes = _layersData.Items.ToArray();
                // New view models are built for all incoming layers, but only those whose names
                // are not already listed are added.
                var adds = layers.Select(l => new LayerViewModel(l)).ToArray();

                foreach (var remove in removes)
                {
                    if (!adds.Any(l => l.Name == remove.Name))
                        _layersData.Remove(remove);
                }

                foreach (var add in adds)
                {
                    if (!_layersData.Items.Any(l => l.Name == add.Name))
                        _layersData.Add(add);
                }

                UpdateCurrentLayer();
            });

        private IDisposable ChangeCurrentLayerFromCad => Services.Cad.CurrentActiveLayer
            .Where(x => x != null && !x.PrivateLayer && (string.IsNullOrEmpty(SelectedLayerName) || x.Name != SelectedLayerName))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(layer =>
            {
                if (!CurrentIsTarget)
                    return;

                // Nothing to select until the layer list has been filled.
                if (_layersData == null || !_layersData.Items.Any())
                    return;

                UpdateCurrentLayer();
            });

        public MenuLayersViewModel()
        {
            TargetCanvasID = -1;

            // The stored setting is parsed with BrushConverter and cast to SolidColorBrush to get
            // its Color.
            BackgroundColor = ((SolidColorBrush)new BrushConverter().ConvertFromString(App.Editor.Properties.Settings.Default.ClearColor)).Color;
            SelectedLayerName = string.Empty;
            _selectedLayerLock = new object();

            LayersInteraction = new Interaction<Unit, Unit>();

            // The command is enabled only while CurrentHasLayers reports true; Handle is
            // subscribed so that the interaction handler actually runs.
            LayersPropertiesCommand = ReactiveCommand.Create(
                () => { LayersInteraction.Handle(Unit.Default).Subscribe(); },
                Services.Cad.CurrentHasLayers);

            _layersData = new SourceList<LayerViewModel>();

            ChangeGridVisibilityCommand = ReactiveCommand.Create(() =>
            {
                if (_currentCanvas != null)
                    new ChangeGridVisibilityCommand().Execute(_currentCanvas, null);
            });

            ChangeLinealMarksVisibilityCommand = ReactiveCommand.Create(() =>
            {
                if (_currentCanvas != null && _currentCanvas.CADDisplay != null)
                {
                    // Sets activaMarcasCoordenadas2d to the negation of
                    // marcasCoordenadas2dVisibles and redraws, then stores the resulting state in
                    // the settings so it persists.
                    _currentCanvas.CADDisplay.activaMarcasCoordenadas2d(!_currentCanvas.CADDisplay.marcasCoordenadas2dVisibles());
                    _currentCanvas.ForceRedisplay(false);
                    App.Editor.Properties.Settings.Default.CadHighlightCoordsVisible = _currentCanvas.CADDisplay.marcasCoordenadas2dVisibles();
                    App.Editor.Properties.Settings.Default.Save();
                }
            });

            // DisposeMany disposes view models as they leave the list; the Do step re-selects the
            // CAD's current layer after each change set has been bound.
            _layersData
                .Connect()
                .ObserveOnDispatcher()
                .Bind(out _layers)
                .Do(OnLayerChange)
                .DisposeMany()
                .Subscribe()
                .DisposeWith(Disposables);

            Services.Cad.Canvas.Current
                .Subscribe(OnCurrentCanvasChange)
                .DisposeWith(Disposables);

            this
                .WhenAnyValue(x => x.TargetCanvasID)
                .Subscribe(OnTargetCanvasID)
                .DisposeWith(Disposables);

            // Order matters: _layersData and the canvas subscriptions above must exist before
            // these subscriptions can deliver values into them.
            SetCadClearColor.DisposeWith(Disposables);
            GetCadLayers.DisposeWith(Disposables);
            ChangeCurrentLayerFromCad.DisposeWith(Disposables);
        }

        private void UpdateCurrentLayer()
        {
            lock (_selectedLayerLock)
            {
                var currentLayer = Services.Cad.GetCurrentLayerSync();
                // The selection is left unchanged when the list is empty or the CAD has no current
                // layer.
                if (_layersData != null && _layersData.Count > 0 && currentLayer != null)
                    SelectedLayer = _layersData.Items.FirstOrDefault(l => l.Name == currentLayer.Name);
            }
        }

        private void OnLayersPropertiesCommandClick()
        {
            LayersInteraction.Handle(Unit.Default).Subscribe();
        }

        private void OnChangeGridVisibilityCommandClick()
        {
            if (_currentCanvas != null)
                new ChangeGridVisibilityCommand().Execute(_currentCanvas, null);
        }

        private void OnChangeLinealMarksVisibilityCommandClick()
        {
            if (_currentCanvas != null && _currentCanvas.CADDisplay != null)
            {
                _currentCanvas.CADDisplay.activaMarcasCoordenadas2d(!_currentCanvas.CADDisplay.marcasCoordenadas2dVisibles());
                _currentCanvas.ForceRedisplay(false);
                App.Editor.Properties.Settings.Default.CadHighlightCoordsVisible = _currentCanvas.CADDisplay.marcasCoordenadas2dVisibles();
                App.Editor.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The change set itself is ignored; any change triggers a full re-selection.
        /// </summary>
        private void OnLayerChange(IChangeSet<LayerViewModel> changes)
        {
            UpdateCurrentLayer();
        }

        private void OnCurrentCanvasChange(ICadCanvas canvas)
        {
            if (canvas != null)
            {
                // For example, with TargetCanvasID 2 and a canvas with ID 3, CurrentIsTarget
                // becomes false and _currentCanvas keeps the last accepted canvas; a null canvas
                // changes nothing.
                if (TargetCanvasID < 0 || (int)canvas.ID == TargetCanvasID)
                {
                    _currentCanvas = canvas;
                    CurrentIsTarget = true;
                }
                else
                    CurrentIsTarget = false;
            }
        }

        private void OnTargetCanvasID(int id)
        {
            // Re-evaluated against the last accepted canvas, so changing the target can switch
            // updates on or off without a canvas change.
            CurrentIsTarget = id < 0 || (_currentCanvas != null && (int)_currentCanvas.ID == id);
        }
    }
}
