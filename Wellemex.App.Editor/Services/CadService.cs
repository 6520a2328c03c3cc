/*
 * Keeps one current CAD canvas and republishes its state through Rx subjects that the editor
 * subscribes to. Whenever the canvas service emits a different canvas, InitializeCanvas detaches
 * the handlers from the old canvas and attaches them to the new one. It then pushes an initial
 * layer, active-layer and scale snapshot, and hands the canvas to the registered controls and to
 * the layer, entity and command-line services. After that, canvas events and two 20 ms polling
 * timers feed the subjects, while command-state and entity values gate the registered controls on
 * the dispatcher. The layer lock guards the current layer, and the camera lock keeps the camera
 * correction and the scale shift from interleaving.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Media.Media3D;
using Wellemex.App.Editor.Contracts;
using Wellemex.Cad;
using Wellemex.Cad.Wpf.Controls;
using ReactiveUI;

namespace Wellemex.App.Editor.Services
{
    public class CadService : ExecuteBase, ICadService, IDisposable
    {
        /// <summary>
        /// Maps each registered control to its command. Keys are unique, so registering the same
        /// control twice makes Dictionary.Add throw.
        /// </summary>
        private readonly Dictionary<CadControl, ICADCommand> _cadControls;
        private readonly object _layersUpdateLock = new object();
        private readonly object _cameraUpdateLock = new object();
        /// <summary>
        /// Read by canvas event handlers that may run on other threads. While it is false, the
        /// layer list and has-layers values are not pushed.
        /// </summary>
        private volatile bool _layersNotificationEnabled;
        private ICadCanvas _currentCanvas;
        private CADLayer _currentLayer;
        private VisorCoordinates _visorCoordinates = new VisorCoordinates();
        /// <summary>
        /// Last published visor rectangle. It is null until the first poll, so the first tick
        /// always publishes, and it is not reset when the canvas changes.
        /// </summary>
        private VisorCoordinates _prevCoordinates;
        private Vector3D _scale = new Vector3D(0, 0, 0);
        private bool _disposed;
        /// <summary>
        /// Y scale the camera was last aligned to. A later scale change shifts the camera by the
        /// difference from this value.
        /// </summary>
        private double _currentYScale = 1;
        /// <summary>
        /// Handles of the two polling timers. Each is disposed before being replaced, so only one
        /// of each runs at a time.
        /// </summary>
        private IDisposable rendererDisposable;
        private IDisposable cameraFixDisposable;


        /// <summary>
        /// All these are plain Subjects that keep no last value, so a subscriber sees only what is
        /// pushed after it subscribes.
        /// </summary>
        public Subject<IEnumerable<CADLayer>> CurrentLayers { get; }

        public Subject<CADLayer> CurrentActiveLayer { get; }

        public Subject<bool> CurrentHasEntities { get; }

        public Subject<bool> CurrentHasLayers { get; }

        public Subject<bool> CurrentInCommand { get; }

        public Subject<bool> CurrentHasCursorOver { get; }

        public Subject<CAD_COMMAND_STATE> CurrentCommandState { get; }

        public Subject<Tuple<double, double>> MousePosition { get; }

        public Subject<Vector3D> Scale { get; }

        public Subject<VisorCoordinates> VisorCoordinates { get; }

        public ICanvasService Canvas { get; private set; }

        public ILayerService Layer { get; private set; }

        public IEntityService Entity { get; private set; }

        public ICommandLineService CommandLine { get; private set; }

        public CadService()
        {
            // The subjects and the control map are created before Canvas.Current is subscribed,
            // because InitializeCanvas pushes into them and walks the map.
            Canvas = new CanvasService();
            _cadControls = new Dictionary<CadControl, ICADCommand>();
            _layersNotificationEnabled = true;
            CurrentLayers = new Subject<IEnumerable<CADLayer>>();
            CurrentActiveLayer = new Subject<CADLayer>();
            CurrentHasEntities = new Subject<bool>();
            CurrentHasLayers = new Subject<bool>();
            CurrentInCommand = new Subject<bool>();
            CurrentHasCursorOver = new Subject<bool>();
            CurrentCommandState = new Subject<CAD_COMMAND_STATE>();
            MousePosition = new Subject<Tuple<double, double>>();
            Scale = new Subject<Vector3D>();
            VisorCoordinates = new Subject<VisorCoordinates>();
            Canvas.Current.Subscribe(InitializeCanvas);

            // This subscription and the next both set CanExecute on every registered control, so
            // whichever value arrives last decides the state.
            CurrentHasEntities.ObserveOnDispatcher().Subscribe(x =>
            {
                foreach (var cadCommand in _cadControls)
                {
                    cadCommand.Key.CanExecute = x;
                }
            });
            CurrentInCommand.ObserveOnDispatcher().Subscribe(inCommand =>
            {
                foreach (var cadCommand in _cadControls)
                {
                    cadCommand.Key.CanExecute = !inCommand;
                }
            });

            // The state is moved to the main thread before being translated. InCommand is true
            // exactly while a command has started and not yet ended.
            CurrentCommandState.ObserveOn(RxApp.MainThreadScheduler).Subscribe(state =>
            {
                CurrentInCommand.OnNext(state == CAD_COMMAND_STATE.Started);
            });
        }

        public void Dispose()
        {
            // Repeat calls return at once. Only the first call removes the canvas handlers and
            // stops both timers.
            if (_disposed)
            {
                return;
            }

            if (_currentCanvas != null)
            {
                RemoveSubscriptions(_currentCanvas);
            }

            rendererDisposable?.Dispose();
            rendererDisposable = null;

            cameraFixDisposable?.Dispose();
            cameraFixDisposable = null;

            _disposed = true;
        }

        ~CadService()
        {
            // The finalizer runs the same teardown as an explicit Dispose.
            Dispose();
        }

        public ICadCanvas GetCurrentCanvas()
        {
            return _currentCanvas;
        }

        public IObservable<Unit> SetCurrentLayer(string layerName)
        {
            // A lookup happens only for a non-empty name that differs from the current layer. The
            // update below runs under the same condition, so requesting the layer that is already
            // current emits nothing.
            return Execute(() =>
                           {
                               lock(_layersUpdateLock)
                               {
                                   CADLayer cadLayer = null;

                                   if(string.IsNullOrEmpty(layerName))
                                   {
                                       cadLayer = null;
                                   }
                                   else if(_currentLayer == null || layerName != _currentLayer.Name)
                                   {
                                       cadLayer = _currentCanvas.GetLayer(layerName);
                                   }

                                   // With a current layer named A, asking for B stores the
                                   // looked-up layer, sends B to capaActual and emits it. Asking
                                   // for null stores null, sends "0" and emits null.
                                   if(_currentLayer == null || _currentLayer.Name != layerName)
                                   {
                                       _currentLayer = cadLayer;
                                       _currentCanvas.CADControl.capaActual(layerName ?? "0");
                                       CurrentActiveLayer.OnNext(cadLayer);
                                   }
                               }
                           });
        }

        public IObservable<CADLayer> GetCurrentLayer()
        {
            // Wraps the value read at call time, so the observable does not follow later changes.
            return Observable.Return(GetCurrentLayerSync());
        }

        public CADLayer GetCurrentLayerSync()
        {
            return _currentLayer;
        }

        public IObservable<IEnumerable<CADLayer>> GetCurrentLayers()
        {
            // Returns the canvas's Layers object itself, whereas the notifications send a ToList
            // snapshot.
            return Observable.Return(_currentCanvas.Layers);
        }

        public IEnumerable<CADLayer> GetCurrentLayersSync()
        {
            return _currentCanvas.Layers;
        }

        public void EnableLayersUpdatesNotifications(bool enable)
        {
            // Only a change of state has any effect. Turning notifications back on pushes a fresh
            // layer list and has-layers flag, so subscribers catch up on changes suppressed in the
            // meantime.
            if(_layersNotificationEnabled != enable)
            {
                _layersNotificationEnabled = enable;

                if(_layersNotificationEnabled)
                {
                    CurrentLayers.OnNext(_currentCanvas.Layers.ToList());
                    CurrentHasLayers.OnNext(_currentCanvas.Layers.Any());
                }
            }
        }

        public IObservable<Unit> RegisterCadControl(CadControl control, ICADCommand command)
        {
            return Execute(() =>
                               {
                                   // The control gets its command and is recorded so that later
                                   // canvases are handed to it in InitializeCanvas.
                                   control.Command = command;

                                   _cadControls.Add(control, command);
                               });
        }

        public IObservable<Unit> ChangeLayerService(ILayerService service)
        {
            return Execute(() =>
                               {
                                   Layer = service;
                               });
        }

        public IObservable<Unit> ChangeEntityService(IEntityService service)
        {
            return Execute(() =>
                               {
                                   Entity = service;
                               });
        }

        public void CancelCurrentCommand(bool onlyCurrentCanvas = true)
        {
            // By default this cancels only on the current canvas and does nothing when there is
            // none. Otherwise it delegates to the canvas service.
            if (onlyCurrentCanvas)
            {
                _currentCanvas?.CADControl?.cancelaComando();
            }
            else
            {
                Canvas.CancelCurrentCommand();
            }
        }

        public IObservable<Unit> ExecuteCommand(ICADCommand command, ICADCommandParameters parameters)
        {
            return Execute(() =>
                           {
                               ExecuteCommandSync(command, parameters);
                           });
        }

        public void ExecuteCommandSync(ICADCommand command, ICADCommandParameters parameters = null)
        {
            // Needs a current canvas. Any interactive command is cancelled before CanExecute is
            // asked, so it is cancelled even when the new command then declines to run.
            if(_currentCanvas.InInteractiveCommand)
            {
                _currentCanvas.CADControl.cancelaComando();
            }

            if(command.CanExecute(_currentCanvas))
            {
                command.Execute(_currentCanvas, parameters);
            }
        }

        private void InitializeCanvas(ICadCanvas canvas)
        {
            // Ignores null and the canvas already current, so re-emitting the same canvas does not
            // attach handlers twice.
            if(canvas == null || canvas == _currentCanvas)
            {
                return;
            }

            if(_currentCanvas != null)
            {
                RemoveSubscriptions(_currentCanvas);
            }

            _currentCanvas = canvas;
            // The baseline Y scale comes from the new canvas, so later scale changes are measured
            // against it.
            _currentYScale = canvas.CADCRS.Scale.Y;

            CurrentLayers.OnNext(_currentCanvas.Layers.ToList());
            // The active layer is read back from the control through capaActual instead of being
            // carried over from the previous canvas.
            _currentLayer = canvas.GetLayer(canvas.CADControl.capaActual());
            CurrentActiveLayer.OnNext(_currentLayer);
            Scale.OnNext(_currentCanvas.CADCRS.Scale);

            RefreshSubscriptions(canvas);

            foreach(var cadCommand in _cadControls)
            {
                cadCommand.Key.Canvas = canvas;
                cadCommand.Value.CanExecute(canvas);
            }

            // A service set through ChangeLayerService must be a LayerService, or this cast
            // throws. When none is set, one is created and kept. The same holds for the entity and
            // command-line services below.
            var layerService = (LayerService)(Layer ?? new LayerService());

            if(Layer == null)
            {
                Layer = layerService;
            }

            layerService.SetCanvas(canvas);

            var entityService = (EntityService)(Entity ?? new EntityService());

            if(Entity == null)
            {
                Entity = entityService;
            }

            entityService.SetCanvas(canvas);

            var commandLineService = (CommandLineService)(CommandLine ?? new CommandLineService());

            if(CommandLine == null)
            {
                CommandLine = commandLineService;
            }

            commandLineService.SetCanvas(canvas);
        }

        private void RemoveSubscriptions(ICadCanvas canvas)
        {
            // Mirrors AddSubscriptions handler for handler, so detaching leaves none of this
            // service's handlers on the old canvas.
            canvas.CADLayerUpdatedEvent -= CanvasOnCadLayerUpdatedEvent;
            canvas.CADLayerCollectionChangedEvent -= CanvasOnCadLayerCollectionChangedEvent;
            canvas.Entities.CollectionChanged -= EntitiesOnCollectionChanged;
            canvas.CADCommandStateChangedEvent -= CanvasOnCadCommandStateChangedEvent;
            canvas.CADCRS.PropertyChanged -= CadcrsOnPropertyChanged;
            canvas.MouseMove -= CanvasOnMouseMove;
            canvas.MouseEnter -= CanvasOnMouseEnter;
            canvas.MouseLeave -= CanvasOnMouseLeave;
        }

        private void AddSubscriptions(ICadCanvas canvas)
        {
            canvas.CADLayerUpdatedEvent += CanvasOnCadLayerUpdatedEvent;
            canvas.CADLayerCollectionChangedEvent += CanvasOnCadLayerCollectionChangedEvent;
            canvas.CADCommandStateChangedEvent += CanvasOnCadCommandStateChangedEvent;
            canvas.Entities.CollectionChanged += EntitiesOnCollectionChanged;
            canvas.CADCRS.PropertyChanged += CadcrsOnPropertyChanged;
            canvas.MouseMove += CanvasOnMouseMove;
            canvas.MouseEnter += CanvasOnMouseEnter;
            canvas.MouseLeave += CanvasOnMouseLeave;
        }

        private void RefreshSubscriptions(ICadCanvas canvas)
        {
            // Handlers are only added here. The caller must already have removed them from any
            // previous canvas.
            AddSubscriptions(canvas);

            rendererDisposable?.Dispose();
            rendererDisposable = null;

            // StartWith emits 0 at once, so the first reading happens immediately and then every
            // 20 ms. Interval runs on the Rx default scheduler, so VisorCoordinates is pushed from
            // a background thread.
            rendererDisposable = 
                Observable.StartWith(Observable.Interval(TimeSpan.FromMilliseconds(20)), 0)
                    .Subscribe(x =>
                               {
                                   if (_currentCanvas != null &&
                                       _currentCanvas.CADControl != null)
                                   {
                                       _visorCoordinates = _currentCanvas.GetVisorCoordinates();

                                       // Publishes only when MinX, MaxX, MinY, MaxY or Z differs
                                       // from the last published reading.
                                       if (_prevCoordinates != null &&
                                           _visorCoordinates.MinX == _prevCoordinates.MinX &&
                                           _visorCoordinates.MaxX == _prevCoordinates.MaxX &&
                                           _visorCoordinates.MinY == _prevCoordinates.MinY &&
                                           _visorCoordinates.MaxY == _prevCoordinates.MaxY &&
                                           _visorCoordinates.Z == _prevCoordinates.Z)
                                       {
                                           return; 
                                       }

                                       VisorCoordinates.OnNext(_visorCoordinates); 
                                       _prevCoordinates = _visorCoordinates;
                                   }
                               });

            cameraFixDisposable?.Dispose();
            cameraFixDisposable = null;

            // A second 20 ms poll that forces the camera back whenever its direction drifts from
            // straight along Z.
            cameraFixDisposable =
                Observable.StartWith(Observable.Interval(TimeSpan.FromMilliseconds(20)), 0)
                    .Subscribe(_ => 
                               {
                                   lock (_cameraUpdateLock)
                                   {
                                       if (_currentCanvas != null &&
                                           _currentCanvas.CADControl != null)
                                       {

                                           Double x = 0;
                                           Double y = 0;
                                           Double z = 0;
                                           _currentCanvas.CADControl.getDireccionCamara(ref x, ref y, ref z);

                                           // The direction must be (0, 0, 1) within 1e-6 on each
                                           // axis. For example, z = 0.9999 gives |1 - z| = 0.0001,
                                           // which triggers the reset.
                                           if(Math.Abs(x) > 0.000001 || Math.Abs(y) > 0.000001 || Math.Abs(1 - z) > 0.000001)
                                           {
                                                Double alzado = 0;
                                               Double latitud = 0;
                                               Double planta = 0;
                                               // The current camera position is passed back to
                                               // setPosicionOrientacion with three zeros. The
                                               // display then gets PROYECCION_PARALELA,
                                               // setModo2D(true) and guardaVistaActual before a
                                               // redraw.
                                               _currentCanvas.CADControl.getPosicionCamara(ref alzado, ref latitud, ref planta);

                                               _currentCanvas.CADDisplay.setPosicionOrientacion(alzado, latitud, planta, 0, 0, 0);

                                               _currentCanvas.CADDisplay.setProyeccion(WraperVisor.WrapVisor.proyeccion.PROYECCION_PARALELA);
                                               _currentCanvas.CADControl.setModo2D(true);
                                               _currentCanvas.CADControl.guardaVistaActual();

                                               _currentCanvas.ForceRedisplay(false);
                                           }
                                       }
                                   }
                               });
        }

        private void CanvasOnCadLayerUpdatedEvent(CADLayer layer)
        {
            // Sends a fresh copy of the whole layer list rather than only the updated layer, so
            // subscribers always hold the full set.
            if(_layersNotificationEnabled)
            {
                CurrentLayers.OnNext(_currentCanvas.Layers.ToList());
                CurrentHasLayers.OnNext(_currentCanvas.Layers.Any());
            }
        }

        private void CanvasOnCadLayerCollectionChangedEvent(CAD_LAYER_COLLECTION_CHANGE change, int index, CADLayer layer)
        {
            List<CADLayer> layers;

            // Under the layer lock, a null or private current layer is replaced by the first
            // non-private layer, or cleared when none exists. SetCurrentLayer takes the same lock,
            // which Monitor allows again on the same thread.
            lock(_layersUpdateLock)
            {
                if(_currentLayer == null || (_currentLayer.PrivateLayer))
                {
                    SetCurrentLayer(_currentCanvas.Layers.FirstOrDefault(l => !l.PrivateLayer)?.Name)
                        .Subscribe();
                }

                layers = _currentCanvas.Layers.ToList();

                if(_layersNotificationEnabled)
                {
                    CurrentLayers.OnNext(layers);
                    CurrentHasLayers.OnNext(layers.Any());
                }
            }

            // Runs after the lock on the snapshot taken inside it. If the current layer is missing
            // from the list, the first layer is chosen whether or not it is private. For example,
            // removing active layer B from [0, B] selects 0, and an empty list clears the
            // selection.
            if(_currentLayer == null || !layers.Any(l => l.Name == _currentLayer.Name))
            {
                var firstLayer = layers.FirstOrDefault();
                SetCurrentLayer(firstLayer?.Name).Subscribe();
            }
        }

        private void CanvasOnCadCommandStateChangedEvent(CAD_COMMAND_STATE commandState)
        {
            // Forwards raw states; the constructor turns them into CurrentInCommand on the main
            // thread.
            CurrentCommandState.OnNext(commandState);
        }

        private void EntitiesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Counts only entities with no layer or on a non-private layer, so entities that sit
            // only on private layers leave the flag false.
            var entityVisibleNoPrivateLayers = _currentCanvas.Entities.Where(x => x.Layer == null || !x.Layer.Resolve(_currentCanvas).PrivateLayer);
            CurrentHasEntities.OnNext(entityVisibleNoPrivateLayers.Count() > 0);
        }

        private void CanvasOnMouseMove(object sender, EventArgs e)
        {
            // Divides the canvas mouse values by the CRS scale on each axis. For example, MouseX
            // 200 at X scale 2 reports 100.
            MousePosition.OnNext(new Tuple<double, double>(_currentCanvas.MouseX / _currentCanvas.CADCRS.Scale.X,
                                                           _currentCanvas.MouseY / _currentCanvas.CADCRS.Scale.Y));
        }

        private void CanvasOnMouseEnter(object sender, EventArgs e)
        {
            CurrentHasCursorOver.OnNext(true);
        }

        private void CanvasOnMouseLeave(object sender, EventArgs e)
        {
            CurrentHasCursorOver.OnNext(false);
        }

        private void CadcrsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only on Scale changes from a CRS whose scale matches the current canvas's, and
            // only when the Y scale moved. A change to X alone emits nothing.
            if (e.PropertyName.Equals("Scale"))
            {
                Vector3D scale = ((CRS)sender).Scale;

                if (_currentCanvas.CADCRS.Scale == scale)
                {
                    if (_currentYScale != _currentCanvas.CADCRS.Scale.Y)
                    {
                        lock (_cameraUpdateLock)
                        {
                            Double alzado = 0;
                            Double latitud = 0;
                            Double planta = 0;

                            _currentCanvas.CADControl.getPosicionCamara(ref alzado, ref latitud, ref planta);
                            // Shifts the camera by the change in the scaled position. With latitud
                            // 100 and the Y scale going from 1 to 2, delta is |100 / 1 * 2 - 100|
                            // = 100 and the shift is +100. Going from 1 to 0.5 gives a delta of 50
                            // with modificator -1, so the shift is -50.
                            var delta = Math.Abs((latitud / _currentYScale * _currentCanvas.CADCRS.Scale.Y) - latitud);

                            var modificator = _currentYScale > _currentCanvas.CADCRS.Scale.Y ? -1 : 1;

                            _currentCanvas.CADDisplay.desplazaCamara(0, delta * modificator);

                            // The new Y scale becomes the baseline and is published inside the
                            // camera lock, so the camera poll cannot run between the shift and the
                            // update.
                            _currentYScale = _currentCanvas.CADCRS.Scale.Y;

                            _scale = _currentCanvas.CADCRS.Scale;
                            Scale.OnNext(_scale);
                        }
                    }
                }
            }
        }
    }
}
