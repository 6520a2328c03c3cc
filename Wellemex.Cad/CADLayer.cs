using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using WraperCAD;

namespace Wellemex.Cad {
    /// <summary>
    /// Represents a drawing layer in a CAD canvas.
    /// </summary>
    public class CADLayer : INotifyPropertyChanged {
        /// <summary>
        /// Every property change writes the layer back through this canvas's control via SaveLayer.
        /// </summary>
        ICadCanvas _OwnerCanvas;

        bool _PrivateLayer;
        /// <summary>
        /// If true, the layer won't be accessible from AutoCAD's GUI.
        /// </summary>
        public bool PrivateLayer {
            get {
                return _PrivateLayer;
            }
            set {
                if (_PrivateLayer != value) {
                    _PrivateLayer = value; Notify("PrivateLayer");
                }
            }
        }

        /// <summary>
        /// Returns a descriptor object with which the layer can be referenced.
        /// </summary>
        public CADLayerReference Reference {
            // A new reference on each call, holding only the current name. Renaming later does not
            // update references already handed out.
            get {
                return new CADLayerReference() {
                    Name = _Name
                };
            }
        }

        private bool _CanBeDeleted = true;
        /// <summary>
        /// Indicates if the layer can be deleted in the GUI or not.
        /// Note that some privileged software modules may override this.
        /// Attempting to delete an undeletable layer will throw an exception.
        /// </summary>
        public bool CanBeDeleted {
            get {
                return _CanBeDeleted;
            }
            set {
                if (_CanBeDeleted != value) {
                    _CanBeDeleted = value; Notify("CanBeDeleted");
                }
            }
        }

        private bool _CanBeRenamed = true;
        /// <summary>
        /// Indicates if the layer can be renamed in the GUI or not.
        /// Note that some priviliged software modules may override this.
        /// Attempting to rename an unrenamable layer will throw an exception.
        /// </summary>
        public bool CanBeRenamed {
            get {
                return _CanBeRenamed;
            }
            set {
                if (_CanBeRenamed != value) {
                    _CanBeRenamed = value; Notify("CanBeRenamed");
                }
            }
        }


        string _Name;
        /// <summary>
        /// The name of this layer.
        /// </summary>
        public string Name {
            get {
                return _Name;
            }
            set {
                if (_Name != value) {
                    _Name = value; Notify("Name");
                }
            }
        }

        private Color _LayerColor = Color.FromArgb(255, 255, 255, 255);
        /// <summary>
        /// The (default) color of the layer's contents.
        /// </summary>
        public Color LayerColor {
            get {
                return _LayerColor;
            }
            // LayerBrush is derived from this color, so it is notified too. Each notification
            // triggers a SaveLayer.
            set {
                // Should always re-assign, no checks.
                _LayerColor = value;
                // And notify
                Notify("LayerColor");
                Notify("LayerBrush");
            }
        }

        LINE_PATTERN _LinePattern;
        public LINE_PATTERN LinePattern {
            get {
                return _LinePattern;
            }
            set {
                // No checks, just assign and notify.
                _LinePattern = value;
                Notify("LinePattern");
            }
        }

        /// <summary>
        /// WPF translation of the layer's color.
        /// Used a lot in interface bindings in the CAVIAR framework.
        /// </summary>
        public System.Windows.Media.SolidColorBrush LayerBrush {
            // Builds a new brush on every read.
            get => new System.Windows.Media.SolidColorBrush(_LayerColor);
            // Assigning a brush raises LayerColor and LayerBrush through LayerColor, then
            // LayerBrush again. Each one triggers a SaveLayer.
            set { LayerColor = value.Color; Notify("LayerBrush"); }
        }

        /// <summary>
        /// Width of the layer's contents when drawn.
        /// <br/>
        /// Values below 0.25 will be ignored.
        /// </summary>
        private double _LineWidth = 1.0;
        public double LineWidth {
            get {
                return _LineWidth;
            }
            set {
                // A value below 0.25 is dropped silently and the old width kept. Setting 0.2
                // leaves 1.0.
                if (_LineWidth != value && value >= .25) {
                    _LineWidth = value; Notify("LineWidth");
                }
            }
        }

        /// <summary>
        /// Toggles layer visibility.
        /// </summary>
        private bool _Visible = true;
        public bool Visible {
            get {
                return _Visible;
            }
            set {
                // Notifies even when the value is unchanged, so every assignment saves the layer.
                _Visible = value; Notify("Visible");
            }
        }

        /// <summary>
        /// The save handler is attached here. From then on, every notified property set, including
        /// the initializer in GetLayer, calls SaveLayer.
        /// </summary>
        public CADLayer(ICadCanvas owner) {
            if (owner == null) {
                throw new NullReferenceException("CADCanvas can't be null");
            }
            this._OwnerCanvas = owner;
            PropertyChanged += CADLayer_PropertyChanged;
        }

        private void CADLayer_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            SaveLayer();
        }

        /// <summary>
        /// Returns the <see cref="CADLayer"/> that corresponds to the given name, if it exists.
        /// <para>
        /// Returns null otherwise. When create is true, creates a new layer with that name and returns it.
        /// </para>
        /// </summary>
        /// <param name="name"></param>
        /// <param name="create"></param>
        /// <returns></returns>
        public static CADLayer GetLayer(ICadCanvas Canvas, string name, bool create = false) {
            // Returns a new CADLayer object on each call, so two calls with the same name give
            // distinct instances.
            if (!Canvas.CADControl.existeCapa(name, false)) {
                // The default color comes from palette index Layers.Count + 1, cast to byte. With
                // 255 layers the index wraps to 0.
                if (create) {
                    // Probably do not need beginUpdate and endUpdate before and after layer creation.
                    byte colorIndex = (byte)(Canvas.Layers.Count + 1);
                    byte r, g, b;
                    Canvas.CADControl.getColorIndice(colorIndex, out r, out g, out b);
                    Canvas.CADControl.nuevaCapa(name, false);
                    Canvas.CADControl.colorCapa(name, r, g, b);
                } else {
                    return null;
                }
            }
            // Now we're sure the layer exists.
            byte rp = 0, gp = 0, bp = 0, ap = 255;
            Canvas.CADControl.getColorCapa(name, ref rp, ref gp, ref bp);
            // Everything is read before the initializer, whose sets each trigger SaveLayer: Name
            // first, which addresses the layer, saves it with the other properties at defaults.
            bool visible = Canvas.CADControl.capaVisible(name);
            double width = Canvas.CADControl.grosorLineaCapa(name);
            ushort pattern = Canvas.CADControl.patronLineaCapa(name);
            return new CADLayer(Canvas) {
                Name = name,
                Visible = visible,
                LineWidth = width,
                LinePattern = TranslateModoLinea(pattern),
                LayerColor = new Color() {
                    R = rp, G = gp, B = bp, A = ap
                }
            };
        }

        /// <summary>
        /// Patterns without a mapping fall back to continuous.
        /// </summary>
        private static WrapDibujoCAD.modo_linea TranslateLinePattern(LINE_PATTERN pattern) {
            switch (pattern) {
                case LINE_PATTERN.Continuous:
                    return WrapDibujoCAD.modo_linea.LINEA_CONTINUA;
                case LINE_PATTERN.Dashed:
                    return WrapDibujoCAD.modo_linea.LINEA_DISCONTINUA;
                case LINE_PATTERN.Dotted:
                    return WrapDibujoCAD.modo_linea.LINEA_PUNTEADA;
                default:
                    return WrapDibujoCAD.modo_linea.LINEA_CONTINUA;
            }
        }

        /// <summary>
        /// Raw value from the control. Unrecognised values map to Continuous.
        /// </summary>
        private static LINE_PATTERN TranslateModoLinea(ushort mode) {
            switch ((WrapDibujoCAD.modo_linea)mode) {
                case WrapDibujoCAD.modo_linea.LINEA_CONTINUA:
                    return LINE_PATTERN.Continuous;
                case WrapDibujoCAD.modo_linea.LINEA_DISCONTINUA:
                    return LINE_PATTERN.Dashed;
                case WrapDibujoCAD.modo_linea.LINEA_PUNTEADA:
                    return LINE_PATTERN.Dotted;
                default:
                    return LINE_PATTERN.Continuous;
            }
        }

        /// <summary>
        /// Creates the layer if it is absent, then pushes its color, visibility, width and pattern.
        /// The current layer is read first and restored last, so saving leaves the same layer
        /// current.
        /// </summary>
        public void SaveLayer() {
            WrapDibujoCAD CADControl = _OwnerCanvas.CADControl;
            string prevCAPlayer = CADControl.capaActual();
            if (!CADControl.existeCapa(Name, true)) {
                CADControl.nuevaCapa(Name, true);
            }
            CADControl.colorCapa(Name, LayerColor.R, LayerColor.G, LayerColor.B);
            CADControl.visibilidadCapa(Name, Visible);
            CADControl.setGrosorLineaCapa(Name, LineWidth);
            CADControl.setPatronLineaCapa(Name, TranslateLinePattern(LinePattern));
            CADControl.capaActual(prevCAPlayer);
        }

        /// <summary>
        /// Removal is delegated to the owner canvas.
        /// </summary>
        public void RemoveLayer() {
            _OwnerCanvas.RemoveLayer(this);
        }

        /// <summary>
        /// Triggers changes applied to the layer since the last SaveLayer call to take effect.
        /// </summary>
        public void Apply() {
            // Makes this layer current on the control. SaveLayer is not called here.
            _OwnerCanvas.CADControl.capaActual(this.Name);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void Notify(string prop) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
        #endregion
    }

}
