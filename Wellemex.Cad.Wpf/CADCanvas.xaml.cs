/*
 * Wraps a native CAD engine and its viewer in a WPF control. Dependency properties for 2D mode,
 * grid, reference axes, background colour and highlighted coordinates pass their changes to the
 * engine and force redraws. Entities sit in an observable collection, and a dictionary maps each
 * drawn entity to the native handles its render returned. Collection and item changes are diffed
 * against that dictionary and rendered on a Task that holds this control's mutex and the inner
 * control's render lock; requests arriving while a task is stored only bump a pending counter,
 * which is drained on the UI context. Layers and text styles are name-keyed and rename, hide,
 * reshow or rerender the entities that use them. Engine callbacks count interactive commands,
 * queue removals and turn edition events into Started, Modify, Confirm and Finished notifications.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using static WraperCAD.WrapDibujoCAD;
using System.Collections.Specialized;
using WraperCAD;
using WraperVisor;

namespace Wellemex.Cad.Wpf {
    public partial class CADCanvas : UserControl, ICadCanvas {
        /// <summary>
        /// Built in InitCAD over the inner control's engine instance and never replaced afterwards.
        /// </summary>
        public CadCommandLine CommandLine { get; private set; }

        #region ICadCanvas implementation

        /// <summary>
        /// Raised last by Is2DPropertyChanged, after the engine mode has been switched and a redraw
        /// forced, so subscribers see the new state.
        /// </summary>
        public event EventHandler<bool> Is2DChanged;
        private void RaiseIs2DChanged(bool value) { this.Is2DChanged?.Invoke(this, value); }

        /// <summary>
        /// Posted to the UI context at the end of each render task that does not throw, with the
        /// engine control and display as arguments.
        /// </summary>
        public event RenderCompletedEventHandler RenderCompletedEvent;

        public event CADCommandStateChangedEventHandler CADCommandStateChangedEvent;

        public event CADEntityEditionEventHandler CADEntityEditionEvent;

        public event CADLayerCollectionChangedEventHandler CADLayerCollectionChangedEvent;

        public event CADLayerUpdatedEventHandler CADLayerUpdatedEvent;

        public event CADTextStyleCollectionChangedEventHandler CADTextStyleCollectionChangedEvent;

        public event CADTextStyleUpdatedEventHandler CADTextStyleUpdatedEvent;

        public event CadClickEventHandler CadClickEvent;

        /// <summary>
        /// Same name as the inherited UIElement event, so only code holding a CADCanvas reference
        /// subscribes to this relay; it is raised from the inner control's mouse move before the
        /// cursor coordinates are read.
        /// </summary>
        public event EventHandler MouseMove;

        public event EventHandler MouseEnter;

        public event EventHandler MouseLeave;

        public event CadRendererEventHandler CadRenderStart;

        public event CadRendererEventHandler CadRenderEnd;

        #endregion

        #region DependencyProperties

        /// <summary>
        /// Shared by all instances; each new canvas takes the next value through the ID
        /// initializer, so the first gets 1 and the second 2.
        /// </summary>
        private static uint _ID = 0;

        public uint ID { get; private set; } = ++_ID;

        /// <summary>
        /// Get or set if the control is in 2d or 3d mode
        /// </summary>
        public static readonly DependencyProperty Is2DProp =
            DependencyProperty.Register("Is2D", typeof(bool), typeof(CADCanvas), new PropertyMetadata(true, Is2DPropertyChanged));

        /// <summary>
        /// Gets or sets if the canvas was in 2D mode or 3D mode
        /// </summary>
        public bool Is2D {
            // Bindings and styles set the value through SetValue without calling this setter, so
            // the changed callback is what updates the engine, redraws and raises Is2DChanged; the
            // setter's own Update2D also runs when the value is unchanged.
            get { return (bool)this.GetValue(CADCanvas.Is2DProp); }
            set {
                this.SetValue(CADCanvas.Is2DProp, value);
                this.Update2D();
            }
        }

        /// <summary>
        /// Runs only when the value actually changes. The engine mode is switched first, then the
        /// view is redrawn, then subscribers are told.
        /// </summary>
        private static void Is2DPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CADCanvas c = (CADCanvas)obj;
            c.Update2D();
            c.ForceRedisplay();
            c.RaiseIs2DChanged((bool)e.NewValue);
        }

        public static readonly DependencyProperty ShowGridProp =
            DependencyProperty.Register("ShowGrid", typeof(bool), typeof(CADCanvas), new PropertyMetadata(false, ShowGridPropChanged));

        /// <summary>
        /// Gets or sets if the grid is shown or not
        /// </summary>
        public bool ShowGrid {
            get { return (bool)this.GetValue(CADCanvas.ShowGridProp); }
            set { this.SetValue(CADCanvas.ShowGridProp, value); }
        }

        /// <summary>
        /// A grid change is applied to the display and then redrawn at once.
        /// </summary>
        private static void ShowGridPropChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CADCanvas c = (CADCanvas)obj;
            c.UpdateGrid();
            c.ForceRedisplay();
        }

        public static readonly DependencyProperty ShowHighlightedCoordinates2DProp =
            DependencyProperty.Register("ShowHighlightedCoordinates2D", typeof(bool), typeof(CADCanvas), new PropertyMetadata(false, ShowHighlightedCoordinates2DPropChanged));

        public bool ShowHighlightedCoordinates2D {
            get { return (bool)this.GetValue(CADCanvas.ShowHighlightedCoordinates2DProp); }
            set { this.SetValue(CADCanvas.ShowHighlightedCoordinates2DProp, value); }
        }

        /// <summary>
        /// Passes the new flag straight to the display and redraws; unlike the other callbacks
        /// there is no null check on the display here.
        /// </summary>
        private static void ShowHighlightedCoordinates2DPropChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            CADCanvas c = (CADCanvas)obj;
            c.CADDisplay.activaMarcasCoordenadas2d((bool)e.NewValue);
            c.ForceRedisplay();
        }

        /// <summary>
        /// Gets or sets if the reference axis are shown or not
        /// </summary>
        public static readonly DependencyProperty ShowRefAxisProp =
            DependencyProperty.Register("ShowRefAxis", typeof(bool), typeof(CADCanvas), new PropertyMetadata(false, OnShowRefAxisPropChanged));

        public bool ShowRefAxis {
            get { return (bool)this.GetValue(CADCanvas.ShowRefAxisProp); }
            set { this.SetValue(CADCanvas.ShowRefAxisProp, value); }
        }

        private static void OnShowRefAxisPropChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) { ((CADCanvas)obj).UpdateRefAxis(); }

        /// <summary>
        /// Defaults to opaque black.
        /// </summary>
        public static readonly DependencyProperty ClearColorProp =
            DependencyProperty.Register("ClearColor", typeof(Color), typeof(CADCanvas),
                new PropertyMetadata(new Color() { R = 0, G = 0, B = 0, A = 255 }, OnClearColorChanged));

        /// <summary>
        /// Background color
        /// </summary>
        public Color ClearColor {
            // A direct assignment also forces a redraw, unlike a binding change that runs only
            // through OnClearColorChanged.
            get { return (Color)this.GetValue(ClearColorProp); }
            set {
                this.SetValue(ClearColorProp, value);
                SetClearColor();
                ForceRedisplay();
            }
        }

        //Cambia el color del "clearColor" el cambio se verá reflejado en el siguiente repintado
        private static void OnClearColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((CADCanvas)d).SetClearColor();
        }

        /// <summary>
        /// Keyed by layer name; RenameLayer moves an entry to its new key when a layer's Name
        /// changes.
        /// </summary>
        private CADLayerCollection _Layers = new CADLayerCollection();

        /// <summary>
        /// A live view of the dictionary's values, not a copy, so it reflects later additions and
        /// removals.
        /// </summary>
        public Dictionary<string, CADLayer>.ValueCollection Layers { get { return _Layers.Values; } }

        private CadTextStyleCollection _TextStyles = new CadTextStyleCollection();

        public Dictionary<string, CadTextStyle>.ValueCollection TextStyles { get { return _TextStyles.Values; } }

        /// <summary>
        /// Enables automatic zoom when an entity is added or updated
        /// </summary>
        public bool AutoZoom { get; set; } = true;

        /// <summary>
        /// Has no change callback. While false, Render starts nothing and queues nothing, and
        /// setting it back to true renders nothing by itself.
        /// </summary>
        public static readonly DependencyProperty RenderEnabledProp =
            DependencyProperty.Register("RenderEnabled", typeof(bool), typeof(CADCanvas), new PropertyMetadata(true));

        public bool RenderEnabled {
            get { return (bool)this.GetValue(CADCanvas.RenderEnabledProp); }
            set {
                this.SetValue(CADCanvas.RenderEnabledProp, value);
            }
        }

        /// <summary>
        /// Written on every mouse move from the engine's cursor position; the engine's z value is
        /// discarded.
        /// </summary>
        public double MouseX {
            get { return (double)this.GetValue(MouseXProperty); }
            set { this.SetValue(MouseXProperty, value); }
        }
        public static readonly DependencyProperty MouseXProperty =
            DependencyProperty.Register("MouseX", typeof(double), typeof(CADCanvas), new PropertyMetadata(0.0));

        // Y coord of the cursor
        public double MouseY {
            get { return (double)this.GetValue(MouseYProperty); }
            set { this.SetValue(MouseYProperty, value); }
        }
        public static readonly DependencyProperty MouseYProperty =
            DependencyProperty.Register("MouseY", typeof(double), typeof(CADCanvas), new PropertyMetadata(0.0));

        #endregion

        #region Control Properties

        /// <summary>
        /// Set once in InitCAD from the inner control; code uses both this field and the CADControl
        /// property, which reads the same instance through CAD.
        /// </summary>
        private WraperCAD.WrapDibujoCAD cadControl;

        private WraperVisor.WrapVisor cadDisplay;

        /// <summary>
        /// Unmanaged control to interop with
        /// </summary>
        public WraperCAD.WrapDibujoCAD CADControl {
            // Null only while the inner CAD element is absent; callers must then expect a null
            // engine.
            get {
                if (this.CAD == null)
                    return null;
                return this.CAD.mCAD;
            }
        }

        public WraperVisor.WrapVisor CADDisplay {
            get {
                if (this.CAD == null)
                    return null;
                return this.CAD.mVisor;
            }
        }

        /// <summary>
        /// Its PropertyChanged pushes the Y scale to the engine and grid and rerenders everything.
        /// </summary>
        private CRS _CADCRS = new CRS();

        public CRS CADCRS {
            get { return _CADCRS; }
        }

        #endregion

        #region Mode Management

        /// <summary>
        /// Auto-magenmet for the entity referece mode that provides entity reference request routines
        /// </summary>
        private EntityReferenceMode _EntityRef;
        public EntityReferenceMode EntityRef { get { return _EntityRef; } }

        private ICADRenderablesCollection _Entities;
        public ICADRenderablesCollection Entities { get { return _Entities; } }

        /// <summary>
        /// One entry per entity that has been rendered, holding the native handles its Render
        /// returned. Keys that are no longer in Entities mark removed entities whose handles must
        /// be cleaned; entries stay after a layer hide cleans their handles.
        /// </summary>
        private Dictionary<ICADRenderable, CADHandlerCollection> _Handlers;

        /// <summary>
        /// Captured in the constructor; every RunOnUI call posts to it.
        /// </summary>
        private SynchronizationContext _syncCtx;

        /// <summary>
        /// Request queue to the UI controller
        /// </summary>
        private class RenderRequest {
            public IEnumerable<ICADRenderable> Entities { get; private set; }

            public RenderRequest(IEnumerable<ICADRenderable> toRender) {
                this.Entities = toRender;
            }
        }

        /// <summary>
        /// Render task
        /// </summary>
        private Task _RenderTask;

        //Execution and conditional bits
        private int _ActiveCommands;

        /// <summary>
        /// Gets if the CAD control is in interactive command mode
        /// </summary>
        public bool InInteractiveCommand { get { return _ActiveCommands > 0; } }

        /// <summary>
        /// Only tracks the last value set; it does not read the engine's mouse state.
        /// </summary>
        private bool _AllowUserInput = true;

        public bool AllowUserInput {
            get { return _AllowUserInput; }
            // Calls the engine on every set, even when the value is unchanged.
            set {
                _AllowUserInput = value;
                if (_AllowUserInput)
                    CAD.ActivarRaton();
                else
                    CAD.DesactivarRaton();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the control
        /// NOTE: The init process starts by setting the data context, so that handlers
        /// can be setup which depend on the canvas parent Window instance
        /// </summary>
        public CADCanvas() {
            this.InitializeComponent();

            // Set before InitCAD, as the class summary requires, so bindings inside the inner
            // control resolve against this canvas.
            this.CAD.DataContext = this;
            this.InitCAD();

            // Renderer events are relayed with this canvas, not the inner control, as sender.
            this.CAD.CadRenderStart += (s, e) => this.CadRenderStart?.Invoke(this, e);
            this.CAD.CadRenderEnd += (s, e) => this.CadRenderEnd?.Invoke(this, e);

            // The cursor is left alone while an interactive command runs, because the engine draws
            // its own cursor then.
            this.CAD.MouseEnter += (s, e) => {
                if (!this.InInteractiveCommand)
                    this.CAD.Cursor = Cursors.Cross; // Restore cursor
                this.MouseEnter?.Invoke(this, e);
            };

            this.CAD.MouseLeave += (s, e) => {
                // Sent before the cursor change and the relay, so highlighting is cleared even
                // when no one listens.
                this.CADDisplay.ratonArriba(0, 0, 0);
                if (!this.InInteractiveCommand)
                    this.CAD.Cursor = Cursors.None;
                this.MouseLeave?.Invoke(this, e);
            }; //Cancel highlighting

            this._EntityRef = new EntityReferenceMode(this);

            // We save the calling task synchronization context,
            // which we'll later use to sync
            this._syncCtx = SynchronizationContext.Current;

            // Created after InitCAD, so collection, load and render paths that run earlier find it
            // null and return without rendering.
            _Handlers = new Dictionary<ICADRenderable, CADHandlerCollection>();

            _Entities = new ICADRenderablesCollection();
            // Subscribed only once the handler dictionary exists, because the diff in
            // Entities_CollectionChanged reads it.
            _Entities.CollectionChanged += Entities_CollectionChanged;
            _Entities.ItemPropertyChanged += Entities_ItemPropertyChanged;

            this._CADCRS.PropertyChanged += CADCRS_PropertyChanged;
        }

        /// <summary> 
        /// Helper function to run some code on the synchronization context object
        /// </summary>
        /// <param name="action"></param>
        private void RunOnUI(Action action) {
            // Post is asynchronous: the action runs later on the UI thread and the caller does not
            // wait for it.
            this._syncCtx.Post(_ => action(), null);
        }
        #endregion

        #region CRS

        /// <summary>
        /// Runs for any CRS property change. With Scale.Y of 2 the engine gets a vertical factor of
        /// 2 and the grid gets 0.5, so the grid keeps pace with the scaled geometry.
        /// </summary>
        private void CADCRS_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            this.CADControl.setFactorVertical((float)this.CADCRS.Scale.Y);
            this.CADDisplay.factorVerticalGrid2D(1 / this.CADCRS.Scale.Y);

            // Each highlighted coordinate is re-applied so its mark follows the new scale; the
            // lock is the one shared with the highlight methods.
            lock (this._hightlightedCoordinates2d)
                this._hightlightedCoordinates2d.ForEach(c => c.Apply(this));

            // During an interactive command the render is only counted; CadStateChanged drains the
            // counter once the last command ends.
            if (this.InInteractiveCommand)
                Interlocked.Increment(ref pendingRenders);
            else
                this.Render(this.Entities);
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Ignores the change's action and diffs the whole collection against the handler keys, so
        /// adds, removes, replaces and resets are all handled alike. With keys {A, B} and entities
        /// [B, C], A is cleaned, dropped and disposed, and C is rendered.
        /// </summary>
        private void Entities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (this._Handlers == null)
                return;

            // Held while handlers are read and cleaned, so a render task cannot write the
            // dictionary at the same time.
            this.LockRendering();

            //Search for entities which doesn't exists yet
            var existing = new HashSet<ICADRenderable>();
            foreach (ICADRenderable entity in this._Handlers.Keys)
                existing.Add(entity);

            List<ICADRenderable> toRender = new List<ICADRenderable>();
            for (int i = 0; i < this.Entities.Count; i++) {
                ICADRenderable entity = this.Entities[i];

                if (existing.Contains(entity))
                    existing.Remove(entity);
                else
                    toRender.Add(entity);
            }

            //Remove handlers of entities which has been removed
            foreach (ICADRenderable entity in existing) {
                this._Handlers[entity].Clean(this.cadControl);
                this._Handlers.Remove(entity);

                // Disposes the removed entity when it implements IDisposable; a null from the cast
                // is allowed by using and does nothing.
                using (entity as IDisposable) { }
            }

            // Rendering starts only after the unlock, so the new task does not wait on this
            // handler's hold.
            this.UnlockRendering();

            // Only entities new to the dictionary are rendered, with zoom to extents when AutoZoom
            // is on.
            if (toRender.Count > 0)
                this.Render(toRender, this.AutoZoom);
        }

        /// <summary>
        /// Redraws just the changed entity. The InEdition flag turning true is skipped because the
        /// edition process redraws afterwards; if a render task is stored, this becomes a pending
        /// full render instead.
        /// </summary>
        private void Entities_ItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
            var entity = (ICADRenderable)sender;
            if ((entity is ICADEditable) && e.PropertyName == nameof(ICADEditable.InEdition) && ((ICADEditable)entity).InEdition)
                return; //Edition process will fire readraw event afterwards

            this.Render(new[] { entity });
        }

        #endregion

        #region CAD

        /// <summary>
        /// Creates and initialize the DibujoCAD instance
        /// </summary>
        private void InitCAD() {
            // Both fields come from the inner control here; later code relies on both being set
            // together.
            this.cadControl = this.CAD.mCAD;
            this.cadDisplay = this.CAD.mVisor;

            /// Command line setup
            this.CommandLine = new CadCommandLine(this.cadControl);

            /// Adapt cad control
            this.cadControl.setReactorInicioReferenciaEntidades(CadEntityRefStart);
            // The start and end reference callbacks take and release the render mutex, so renders
            // wait while the engine references entities.
            this.cadControl.setReactorFinReferenciaEntidades(CadEntityRefEnd);
            this.cadControl.setReactorComandoInteractivo(this.CadStateChanged);
            this.cadControl.setReactorInsercion(this.CadInsertionEventHandler);
            this.cadControl.setReactorEdicion(this.CadEditionEventHandler);

            this.CAD.MouseDown += this.CAD_MouseDown;
            this.CAD.MouseUp += this.CAD_MouseUp;
            this.CAD.MouseMove += CAD_MouseMove;

            // Loaded triggers the first render, since Render does nothing until the inner control
            // reports CadLoaded.
            this.Loaded += this.CADCanvas_Loaded;
            this.Unloaded += this.CADCanvas_Unloaded;

            // Releases any dispatcher frames that ForceRedisplay pushed while waiting for a render
            // to end.
            this.CadRenderEnd += this.OnRenderEnd;

            //Basic init
            this.SetClearColor();
            this.UpdateRefAxis();
            this.UpdateGrid();
            this.Update2D();
        }

        /// <summary>
        /// The mutex belongs to the thread that holds it and can be re-entered by that thread;
        /// every WaitOne needs a ReleaseMutex from the same thread, or the release throws.
        /// </summary>
        public void LockRendering() {
            this.mtx.WaitOne();
        }

        public void UnlockRendering() {
            this.mtx.ReleaseMutex();
        }

        /// <summary>
        /// The button states are read after the press, so a left click reports LeftButton as
        /// Pressed here and as Released in CAD_MouseUp.
        /// </summary>
        private void CAD_MouseDown(object sender, MouseButtonEventArgs e) {
            this.CadClickEvent?.Invoke(this, new CadClickArgs(e.LeftButton, e.RightButton, e.MiddleButton));

            //Change cursor
            if (!this.InInteractiveCommand)
                this.CAD.Cursor = Cursors.SizeAll;
        }

        private void CAD_MouseUp(object sender, MouseButtonEventArgs e) {
            this.CadClickEvent?.Invoke(this, new CadClickArgs(e.LeftButton, e.RightButton, e.MiddleButton));

            //Change cursor
            if (!this.InInteractiveCommand)
                this.CAD.Cursor = Cursors.Cross;
        }

        /// <summary>
        /// The relay fires even when the engine is missing, so subscribers still get moves before
        /// InitCAD completes.
        /// </summary>
        private void CAD_MouseMove(object sender, EventArgs e) {
            this.MouseMove?.Invoke(this, e); //Relay event

            if (this.cadControl == null)
                return; //Invalid state


            double x = 0, y = 0;
            int z = 0;
            this.cadControl.getCursor(ref x, ref y, ref z);
            this.MouseX = x;
            this.MouseY = y;
        }

        /// <summary>
        /// Maps pixel (0,0) and the viewport's far corner to world coordinates. The first becomes
        /// Min and the second Max, exactly as the engine returns them, and Z is the one from the
        /// second call.
        /// </summary>
        public VisorCoordinates GetVisorCoordinates() {
            double xmax = 0, xmin = 0, ymin = 0, z = 0, ymax = 0; //Initialized to hush
            int xPixel = 0, yPixel = 0;

            this.CAD.mVisor.coordenadas(0, 0, ref xmin, ref ymin, ref z);
            this.CAD.mVisor.dimensionesViewPort(ref xPixel, ref yPixel);
            this.CAD.mVisor.coordenadas(xPixel, yPixel, ref xmax, ref ymax, ref z);

            return new VisorCoordinates() { MinX = xmin, MaxX = xmax, MinY = ymin, MaxY = ymax, Z = z, ViewportWidth = xPixel, ViewportHeight = yPixel };
        }

        /// <summary>
        /// Renders every entity, with zoom to extents when AutoZoom is on.
        /// </summary>
        private void CADCanvas_Loaded(object sender, RoutedEventArgs e) {
            this.Render(this.Entities, this.AutoZoom);
        }

        private void CADCanvas_Unloaded(object sender, RoutedEventArgs e) {
            if (this._Handlers == null) return;
        }


        #endregion

        #region Layer Management

        /// <summary>
        /// The indexer replaces any layer already stored under the same name. The reported index is
        /// Count minus one after storing: with two layers, a new name is reported at index 2.
        /// </summary>
        public CADLayer NewLayer(string name) {
            CADLayer l = CADLayer.GetLayer(this, name, true);
            // Saved in the engine before it is subscribed or stored.
            l.SaveLayer(); //Necessary for the layer to appear in the specific layer change toolbutton
            l.PropertyChanged += Layer_PropertyChanged;
            this._Layers[name] = l;

            this.CADLayerCollectionChangedEvent?.Invoke(CAD_LAYER_COLLECTION_CHANGE.Added, this._Layers.Count - 1, l);

            return l;
        }

        private HashSet<CADLayer> _disabledLayers = new HashSet<CADLayer>();

        /// <summary>
        /// A Name change only rekeys the layer. Hiding it cleans the native handles of its
        /// entities; showing a layer that was hidden rerenders them without zoom. Other changes
        /// just redraw, and the updated event fires in every case.
        /// </summary>
        private void Layer_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            var layer = (CADLayer)sender;

            if (e.PropertyName == nameof(CADLayer.Name))
                this.RenameLayer(layer);
            else {
                if (!layer.Visible) {
                    //Mark all entities of this layer as dirty
                    this.CAD.LockRendering();
                    // Remembered so that only a layer first hidden here is rerendered when it
                    // becomes visible again.
                    _disabledLayers.Add(layer);

                    // Entities are matched by comparing the resolved layer object by reference
                    // with the sender.
                    foreach (var entity in this.Entities.Where(x => x.Layer?.Resolve(this) == layer)) {
                        CADHandlerCollection handlers;
                        if (this._Handlers.TryGetValue(entity, out handlers)) //After all layer might have just been created
                            handlers.Clean(this.CADControl);
                    }

                    this.CAD.UnlockRendering();
                } else if (this._disabledLayers.Contains(layer)) {
                    _disabledLayers.Remove(layer);
                    // A lazy query; Render turns it into a list on this thread before the task
                    // starts.
                    var toRender = this.Entities.Where(x => x.Layer?.Resolve(this) == layer);
                    if (toRender.Any())
                        this.Render(toRender, false);
                }

                this.ForceRedisplay();
            }

            this.CADLayerUpdatedEvent?.Invoke(sender as CADLayer);
        }

        /// <summary>
        /// An unknown name yields null, which the other overload ignores.
        /// </summary>
        public void RemoveLayer(string layerName) {
            CADLayer l = null;
            this._Layers.TryGetValue(layerName, out l);
            RemoveLayer(l);
        }

        /// <summary>
        /// The change handler is detached before any check, so it is gone even when the layer is
        /// not removed.
        /// </summary>
        public void RemoveLayer(CADLayer layer) {
            if (layer == null) return;

            layer.PropertyChanged -= this.Layer_PropertyChanged;

            // Entities on the layer are removed from Entities first. Each removal raises
            // CollectionChanged, which cleans that entity's handles; ToList is needed because
            // removing while enumerating the query would throw.
            if (this._Layers.ContainsKey(layer.Name)) {
                //Bail on invalid context
                if (!this.CADControl.existeCapa(layer.Name, false))
                    return;

                //Purge the layer if needed
                this.Entities.Where(x => x.Layer?.Resolve(this) == layer).ToList().ForEach(x => this.Entities.Remove(x));

                // The Deleted event, with index -1, fires only when the engine deletes the layer
                // and the name was in the dictionary.
                if (this.CADControl.borraCapa(layer.Name) && this._Layers.Remove(layer.Name))
                    this.CADLayerCollectionChangedEvent?.Invoke(CAD_LAYER_COLLECTION_CHANGE.Deleted, -1, layer);

                this.ForceRedisplay();
            }
        }

        /// <summary>
        /// Returns a layer in the collection
        /// </summary>
        /// <param name="name"></param>
        public CADLayer GetLayer(string name) {
            CADLayer ret = null;
            this._Layers.TryGetValue(name, out ret);
            return ret;
        }

        /// <summary>
        /// By the time this runs, the layer's Name already holds the new value while the dictionary
        /// key still holds the old one, so the entry is found by reference. A layer keyed "A" and
        /// renamed to "B" is removed under "A" and stored under "B".
        /// </summary>
        private void RenameLayer(CADLayer layer) {
            this.mtx.WaitOne();

            string oldName = null;
            foreach (var kvp in this._Layers) {
                if (kvp.Value == layer) {
                    oldName = kvp.Key;
                    break;
                }
            }

            if (string.IsNullOrEmpty(oldName)) {
                this.mtx.ReleaseMutex();
                return;
            }

            // Reassigning Layer can raise item property changes and so request renders; those
            // tasks wait on the mutex held here.
            this.Entities.Where(x => x.Layer?.Resolve(this) == layer).ToList().ForEach(x => x.Layer = layer.Reference);

            this._Layers.Remove(oldName);
            this._Layers[layer.Name] = layer;

            this.mtx.ReleaseMutex();
        }

        /// <summary>
        /// Subscribed after it is added, and reported at index Count minus one, so three existing
        /// styles give index 3.
        /// </summary>
        public CadTextStyle AddTextStyle(string name) {
            var s = new CadTextStyle(this) { Name = name };
            this._TextStyles.Add(name, s);
            s.PropertyChanged += TextStyle_PropertyChanged;

            this.CADTextStyleCollectionChangedEvent?.Invoke(CAD_TEXT_STYLES_COLLECTION_CHANGE.Added, this._TextStyles.Count - 1, s);

            return s;
        }

        /// <summary>
        /// Any change to any style redraws every entity, because the style-to-entity mapping is not
        /// tracked here.
        /// </summary>
        private void TextStyle_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.CADTextStyleUpdatedEvent?.Invoke(sender as CadTextStyle);
            this.Render(this.Entities);
        }

        /// <summary>
        /// Unknown names are ignored. Entities using the style are not rerendered.
        /// </summary>
        public void RemoveTextStyle(string name) {
            var s = this.GetTextStyle(name);
            if (s != null) {
                s.PropertyChanged -= TextStyle_PropertyChanged;

                this._TextStyles.Remove(name);

                this.CADTextStyleCollectionChangedEvent?.Invoke(CAD_TEXT_STYLES_COLLECTION_CHANGE.Deleted, -1, s);
            }
        }

        public void RemoveTextStyle(CadTextStyle style) {
            this.RemoveTextStyle(style.Name);
        }

        /// <summary>
        /// Returns a text style in the collection
        /// </summary>
        /// <param name="name"></param>
        public CadTextStyle GetTextStyle(string name) {
            CadTextStyle ret = null;
            this._TextStyles.TryGetValue(name, out ret);
            return ret;
        }

        #endregion

        #region Highlight coordinates

        /// <summary>
        /// Guarded by locking the list itself, both here and in the CRS handler that re-applies
        /// every entry.
        /// </summary>
        private List<CadHighlightedCoordinates2d> _hightlightedCoordinates2d = new List<CadHighlightedCoordinates2d>();

        /// <summary>
        /// Returns null while there is no display. The match tolerance is double.Epsilon, so only
        /// an exactly equal coordinate counts: 1.0 matches 1.0, but 1.0 plus 1e-15 creates a new
        /// entry. A repeat request only raises the reference count and does not redraw.
        /// </summary>
        public CadHighlightedCoordinates2d HighlightCoordinates2d(bool horizontal, double coord) {
            if (this.CADDisplay != null) {
                lock (this._hightlightedCoordinates2d) {
                    var current = this._hightlightedCoordinates2d.FirstOrDefault(c => c.Horizontal == horizontal && Math.Abs(c.Coord - coord) < double.Epsilon);

                    if (current == null) {
                        current = new CadHighlightedCoordinates2d(horizontal, coord);
                        current.Apply(this);

                        this._hightlightedCoordinates2d.Add(current);
                        ForceRedisplay();
                    } else
                        current.IncRefCounter();

                    return current;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes and clears the entry only when DecRefCounter returns true, and returns true only
        /// then; an entry that is not in the list, or null, gives false. No redraw is forced.
        /// </summary>
        public bool RemoveHighlightedCoordinates2d(CadHighlightedCoordinates2d coords) {
            if (coords != null) {
                lock (this._hightlightedCoordinates2d) {
                    if (this._hightlightedCoordinates2d.Any(c => c == coords)) {
                        if (coords.DecRefCounter()) {
                            if (this._hightlightedCoordinates2d.Remove(coords)) {
                                coords.Clear();
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears every entry whatever its reference count, without forcing a redraw.
        /// </summary>
        public void ClearHighlightedCoordinates2d() {
            lock (this._hightlightedCoordinates2d) {
                this._hightlightedCoordinates2d.ForEach(c => c.Clear());
                this._hightlightedCoordinates2d.Clear();
            }
        }
        #endregion

        #region Enity Management

        /// <summary>
        /// Held under the render mutex so the pick does not overlap a render task changing native
        /// entities.
        /// </summary>
        public long GetEntityOnCursor() {
            this.mtx.WaitOne();
            int px = 0, py = 0;
            this.CAD.GetCursorPixel(ref px, ref py);
            long handle = this.GetEntityOnPixel(px, py);
            this.mtx.ReleaseMutex();
            return handle;
        }

        public long GetEntityOnCursor(out ICADRenderable entity) {
            long ret = 0;

            this.mtx.WaitOne();
            entity = null;

            int px = 0, py = 0;
            this.CAD.GetCursorPixel(ref px, ref py);

            ret = this.GetEntityOnPixel(px, py);
            // Only a positive handle is looked up; the first entity whose handlers own it is
            // returned, otherwise entity stays null.
            if (ret > 0) {
                foreach (var e in this.Entities) {
                    if (e.CheckHandlers(ret)) {
                        entity = e;
                        break;
                    }
                }
            }

            this.mtx.ReleaseMutex();
            return ret;
        }

        /// <summary>
        /// The entity array runs parallel to the handles, with null where no entity owns a handle:
        /// handles [12, 40] with only 40 owned by E give [null, E]. A null from the engine yields
        /// two empty arrays.
        /// </summary>
        public long[] GetEntitiesOnCursor(out ICADRenderable[] entities) {
            long[] handles = null;
            entities = null;

            this.mtx.WaitOne();

            int px = 0, py = 0;
            this.CAD.GetCursorPixel(ref px, ref py);

            handles = this.CADControl.getEntidadesBajoPixel(px, py);
            if (handles != null) {
                entities = new ICADRenderable[handles.Length];
                for (int i = 0; i < entities.Length; i++)
                    entities[i] = this.Entities.FirstOrDefault(e => e.CheckHandlers(handles[i]));
            } else
                entities = new ICADRenderable[0];

            this.mtx.ReleaseMutex();

            return handles ?? new long[0];
        }

        private long GetEntityOnPixel(int x, int y) {
            return this.CADControl.getEntidadBajoPixel(x, y);
        }

        #endregion


        #region Utility functions

        /// <summary>
        /// Renders the CAD control as und BMP bitmap image and saves it or stores it in the clipboard
        /// </summary>
        /// <param name="saveToDisk">A boolean to indicate if we're saving to disk or to the clipboard</param>
        /// <param name="filePath">File path if we are saving to disk</param>
        /// <returns>If everything went well or not</returns>
        public bool SaveAsImg(bool saveToDisk = false, string filePath = null) {

            bool ret = false;

            // A null capture makes the method return false in both modes.
            System.Drawing.Bitmap img = this.CAD.CapturarPantalla(); //NOTE: Get and save picture on the same task as it uses OGL

            if (img != null) {
                if (saveToDisk) {
                    // In disk mode a blank path returns false; a save error, or a clipboard error
                    // such as calling off an STA thread, also gives false.
                    if (!string.IsNullOrWhiteSpace(filePath)) {
                        try {
                            // JPEG for a ".jpg"/".jpeg" path; any other keeps the default PNG.
                            string ext = System.IO.Path.GetExtension(filePath).ToLowerInvariant();
                            img.Save(filePath, ext == ".jpg" || ext == ".jpeg" ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
                            ret = true;
                        } catch { ret = false; }
                    } else
                        return false;
                } else {
                    try {
                        Clipboard.SetImage(img.ConvertToBitmapSource());
                        ret = true;
                    } catch { ret = false; }
                }
            }

            return ret;
        }

        /// <summary>
        /// Exports the current drawing as a DXF file
        /// </summary>
        /// <param name="filePath">We can export the drawing to an already existing directory</param>
        public bool SaveAsDXF(string filePath) {
            // A blank path returns false without calling the engine; the export runs under the
            // render mutex.
            var ret = false;
            this.mtx.WaitOne();
            if (!string.IsNullOrWhiteSpace(filePath))
                ret = this.cadControl.exportaDXF(filePath);
            this.mtx.ReleaseMutex();
            return ret;
        }

        #endregion

        #region Externally accessible rendering tasks(Clear/ResetView/Refresh/Update)

        /// <summary>
        /// Sets the clear color according to the CLearColorR/G/A properties
        /// </summary>
        public void SetClearColor() {
            // Does nothing before InitCAD. The engine gets only R, G and B, while the alpha
            // reaches only the WPF background brush.
            if (this.cadControl != null) {
                // Takes the inner control's lock, the same one a render task holds, so the colour
                // is not changed during a draw.
                this.CAD.LockRendering();

                this.cadControl.setColorConfiguracion(colorElemento.CONFIGURACION_COLOR_FONDO, this.ClearColor.R, this.ClearColor.G, this.ClearColor.B);
                this.CAD.Background = new SolidColorBrush(this.ClearColor);

                this.CAD.UnlockRendering();
            }
        }

        /// <summary>
        /// Updates reference axis visibility from property value
        /// </summary>
        public void UpdateRefAxis() {
            // Does nothing until InitCAD has set the display.
            if (this.cadDisplay != null) {
                if (this.ShowRefAxis)
                    this.cadDisplay.verEjesReferencia();
                else
                    this.cadDisplay.ocultarEjesReferencia();
            }
        }

        /// <summary>
        /// Updates the grid visibility from my properties
        /// </summary>
        public void UpdateGrid() {
            if (this.cadDisplay != null)
                this.cadDisplay.activaGrid2D(this.ShowGrid, false);
        }

        /// <summary>
        /// Based on the Is2D boolean we update our CAD in accordance
        /// </summary>
        public void Update2D() {
            // Entering 2D forces a top view with parallel projection and saves it as the current
            // view before switching mode; leaving 2D only clears the mode and keeps whatever view
            // is active.
            if (this.cadControl != null) {
                if (this.Is2D) {
                    //Get a top view
                    this.cadDisplay.setVista(WraperVisor.WrapVisor.vista.SUPERIOR);
                    this.cadDisplay.setProyeccion(WraperVisor.WrapVisor.proyeccion.PARALLEL);
                    this.cadControl.guardaVistaActual();
                }

                this.cadControl.setModo2D(Is2D);
            }
        }

        #endregion

        #region Renderable Management

        /// <summary>
        /// Filled by CadInsertionEventHandler and drained only from CadStateChanged once no command
        /// remains; each removal raises CollectionChanged, which cleans that entity's handles.
        /// </summary>
        private Queue<ICADRenderable> pendingRemovals = new Queue<ICADRenderable>();

        private void RunPendingRemovals() {
            while (pendingRemovals.Count > 0)
                this.Entities.Remove(pendingRemovals.Dequeue());
        }

        /// <summary>
        /// Any number of pending requests collapse into one full render: three pending give one
        /// render of all entities. If a task is still stored, Render counts it again and the task's
        /// continuation retries.
        /// </summary>
        private void RunPendingRenders() {
            if (pendingRenders > 0) {
                pendingRenders = 0;
                Render(this.Entities);
            }
        }

        /// <summary>
        /// Shared by the render task, entity picks, layer renames, DXF export, the collection diff
        /// and the engine's reference callbacks.
        /// </summary>
        private Mutex mtx = new Mutex();

        /// <summary>
        /// Returns false only when the request is counted behind a stored task. It returns true
        /// both when a task starts and when the control is not loaded, rendering is disabled or no
        /// entity collection exists, in which case nothing is drawn or counted.
        /// </summary>
        private bool Render(IEnumerable<ICADRenderable> entities, bool zoomFit = false) {

            if (this.CAD.CadLoaded && this.Entities != null && this.RenderEnabled && this._Handlers != null) {
                if (this._RenderTask != null) { 
                    Interlocked.Increment(ref pendingRenders);
                    return false;
                }

                // The entities are listed here, on the caller's thread, so the task never enumerates
                // a collection that the UI thread is changing.
                entities = entities.ToList();

                // Takes this control's mutex before the inner control's lock, and releases both in
                // the finally block.
                this._RenderTask = new Task(() => {
                    this.LockRendering();
                    this.CAD.LockRendering();

                    // Released whatever an entity's render throws; a failed render also frees the
                    // task slot, so later renders are not queued for good.
                    try {
                        string currentLayer = this.CADControl.capaActual();

                        var q = new Queue<ICADRenderable>(entities);
                        while (q.Any()) {
                            var entity = q.Dequeue();

                            var editable = entity as ICADEditable;
                            // An entity being edited is left alone; the edition process fires its own
                            // redraw when it finishes. One removed since the request is skipped too: its
                            // removal cleans only the handlers it already had.
                            if ((editable == null || !editable.InEdition) && this.Entities.Contains(entity)) {
                                // Each entity is drawn with layer "0" current and then its own
                                // layer applied, so one without a layer lands on "0"; the engine's
                                // original current layer is restored after the loop.
                                this.cadControl.capaActual("0");
                                var layer = entity.Layer?.Resolve(this);
                                if (layer != null) {
                                    // An entity on a hidden layer is skipped without a handler
                                    // entry being written.
                                    if (!layer.Visible)
                                        continue;

                                    layer.Apply();
                                }

                                CADHandlerCollection handler = entity.Render(this);
                                // Overwrites the previous entry for the entity, so the dictionary
                                // keeps only the latest handles.
                                this._Handlers[entity] = handler;
                            }
                        }

                        this.cadControl.capaActual(currentLayer);

                        q = null;
                    } catch {
                        this._RenderTask = null;
                        throw;
                    } finally {
                        this.UnlockRendering();
                        this.CAD.UnlockRendering();
                    }

                    // The zoom is posted to the UI thread and runs there under the render mutex,
                    // after the render locks are released.
                    if (zoomFit) {
                        this.RunOnUI(delegate {
                            this.LockRendering();

                            this.cadControl.comandoZoomExtension();

                            this.UnlockRendering();
                        });
                    }

                    RunOnUI(() => this.RenderCompletedEvent?.Invoke(this.cadControl, this.cadDisplay));

                    // Cleared on the task's thread before the continuation posts
                    // RunPendingRenders, so the drain can start a new task.
                    this._RenderTask = null; //nullify at the end

                });
                // Runs after the task finishes, whether it completed or faulted.
                this._RenderTask.ContinueWith((Task t) => RunOnUI(RunPendingRenders));
                this._RenderTask.Start();
            }

            return true;
        }

        /// <summary>
        /// Increased with Interlocked on any thread and reset by a plain store in RunPendingRenders
        /// on the UI thread.
        /// </summary>
        private volatile int pendingRenders = 0;

        /// <summary>
        /// With waiting, a nested dispatcher frame keeps the UI thread pumping messages until
        /// OnRenderEnd ends every queued frame, so one render end releases all waiters. Waiting
        /// happens only while the inner control is loaded and visible.
        /// </summary>
        public void ForceRedisplay(bool waitForRenderEnd = false) {
            if (waitForRenderEnd && this.CAD.IsLoaded && this.CAD.IsVisible) {
                var frame = new DispatcherFrame();
                _framesWaitingForFrameEnd.Enqueue(frame);

                this.CAD.Redibuja();
                if (Dispatcher.CurrentDispatcher != null)
                    Dispatcher.PushFrame(frame);
            } else
                this.CAD.Redibuja();
        }

        /// <summary>
        /// False when the engine is missing; otherwise the engine's own result.
        /// </summary>
        public bool LoadMsgFile(string path) {
            if (this.CADControl == null)
                return false;

            return this.CADControl.cargarFicheroMensajes(path);
        }

        Queue<DispatcherFrame> _framesWaitingForFrameEnd = new Queue<DispatcherFrame>();

        void OnRenderEnd(ICadCanvas sender, EventArgs args) {
            while (_framesWaitingForFrameEnd.Count > 0)
                _framesWaitingForFrameEnd.Dequeue().Continue = false;
        }

        #endregion

        #region AUTONOMOUS-BS

        /// <summary>
        /// Holds the render mutex from reference start to end. Because the mutex belongs to a
        /// thread, the engine must call start and end on the same thread.
        /// </summary>
        void CadEntityRefStart() {
            this.LockRendering();
        }

        void CadEntityRefEnd() {
            this.UnlockRendering();
        }

        /// <summary>
        /// Counts nested commands. Cancel and end are ignored at zero, so the count never goes
        /// negative and an event fires only when it changes. After START, START and END the count
        /// is 1 and nothing is drained; the second END brings it to 0 and drains.
        /// </summary>
        void CadStateChanged(WraperCAD.estadoComandoInteractivo state) {
            switch (state) {
                case estadoComandoInteractivo.INTERACTIVECOMMAND_START:
                    this._ActiveCommands++;
                    this.CADCommandStateChangedEvent?.Invoke(CAD_COMMAND_STATE.Started);
                    break;
                case estadoComandoInteractivo.INTERACTIVECOMMAND_CANCEL:
                    if (this._ActiveCommands > 0) {
                        this._ActiveCommands--;
                        this.CADCommandStateChangedEvent?.Invoke(CAD_COMMAND_STATE.Cancelled);
                    }
                    break;
                case estadoComandoInteractivo.INTERACTIVECOMMAND_END:
                    if (this._ActiveCommands > 0) {
                        this._ActiveCommands--;
                        this.CADCommandStateChangedEvent?.Invoke(CAD_COMMAND_STATE.Finished);
                    }

                    break;
            }

            // Posted to the UI thread: the cursor is hidden during commands, and queued removals
            // and renders run once none remain.
            this.RunOnUI(delegate {
                this.CAD.Cursor = this.InInteractiveCommand ? Cursors.None : Cursors.Cross;

                if (!this.InInteractiveCommand) {
                    this.RunPendingRemovals();
                    this.RunPendingRenders();
                }
            });
        }

        /// <summary>
        /// For BORRANDO, or any kind during a command, the first entity owning the handle is found;
        /// if that entity accepts the removal it is queued for RunPendingRemovals, and the method
        /// returns false. Handles not owned by an entity, and other kinds outside commands, return
        /// true.
        /// </summary>
        private bool CadInsertionEventHandler(long handle, WraperCAD.tipoInsercionEntidades tipo) {
            //Only intercept purge action
            if (tipo == WraperCAD.tipoInsercionEntidades.BORRANDO || this.InInteractiveCommand) {
                for (int i = 0; i < this.Entities.Count; i++) {
                    ICADRenderable entity = this.Entities[i];

                    if (entity.CheckHandlers(handle)) {
                        if (entity.RemovalRequested(handle))
                            this.pendingRemovals.Enqueue(entity);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// With no subscriber, true is returned at once and no mapping is done.
        /// </summary>
        private bool CadEditionEventHandler(long handle, WraperCAD.tipoEdicionEntidades tipo, int index, double x, double y, double z) {
            if (this.CADEntityEditionEvent == null)
                return true;

            // Edition kinds outside the mapped cases reach subscribers as Cancelled.
            CAD_EDITION_STATE state = CAD_EDITION_STATE.Cancelled;
            switch (tipo) {
                case WraperCAD.tipoEdicionEntidades.EDICION_MOVIENDO_START:
                    state = CAD_EDITION_STATE.Started;
                    break;
                case WraperCAD.tipoEdicionEntidades.EDICION_MOVIENDO_TICK:
                    state = CAD_EDITION_STATE.Modify;
                    break;
                case WraperCAD.tipoEdicionEntidades.EDICION_MOVIENDO_END:
                    state = CAD_EDITION_STATE.Confirm;
                    break;
                case WraperCAD.tipoEdicionEntidades.EDICION_MOVIENDO_CANCEL:
                    state = CAD_EDITION_STATE.Cancelled;
                    break;
                case WraperCAD.tipoEdicionEntidades.EDICION_EDITANDO_START:
                    state = CAD_EDITION_STATE.Started;
                    break;
                case WraperCAD.tipoEdicionEntidades.EDICION_EDITANDO_TICK:
                    state = CAD_EDITION_STATE.Modify;
                    break;
                case WraperCAD.tipoEdicionEntidades.EDICION_EDITANDO_END:
                    state = CAD_EDITION_STATE.Confirm;
                    break;
                case WraperCAD.tipoEdicionEntidades.EDICION_EDITANDO_CANCEL:
                    state = CAD_EDITION_STATE.Cancelled;
                    break;
            }

            // Subscribers may set restore. For an END kind, Confirm is sent first and Finished
            // follows with a copy of that value; any change Finished makes is discarded, and the
            // Confirm result is returned. A subscriber setting restore on Confirm makes Finished
            // start with true and the method return true.
            bool restore = false;
            this.CADEntityEditionEvent(handle, state, index, x, y, z, ref restore);
            // An ended edition is confirmed first, then reported finished.
            if (state == CAD_EDITION_STATE.Confirm) {
                bool finished = restore;
                this.CADEntityEditionEvent(handle, CAD_EDITION_STATE.Finished, index, x, y, z, ref finished);
            }
            return (restore);
        }

        #endregion
    }
}
