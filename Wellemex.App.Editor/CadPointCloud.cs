/*
 * Draws a cloud of points held as flat x, y, z arrays with matching colors, split into buffers
 * that SetData replaces and AddBuffer appends to. Every update and every render locks the buffer
 * list, and each update calls Notify with an empty name so all properties count as changed. At
 * render time each buffer maps its points into the canvas coordinate system, optionally through a
 * caller's function, and registers the result as a named handler. Along the way it can flatten
 * heights or use the layer color. The entity also follows its layer's color changes and zooms to
 * extents once after a render when a zoom was requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Wellemex.App.Editor
{
    using Wellemex.App.Editor.Extensions;
    using Wellemex.Cad;
    using System.ComponentModel;

    public class CadPointCloud : CADEntity, IDisposable
    {
        public object Source { get; private set; }
        protected List<PointsBuffer> _pointsBuffers = new List<PointsBuffer>();
        private CADLayer _currentLayer = null;
        private bool _zoomFit = false;
        protected bool _UseLayerColor;
        public bool UseLayerColor
        {
            get => _UseLayerColor;
            set
            {
                if (_UseLayerColor != value)
                {
                    _UseLayerColor = value;
                    Notify(nameof(UseLayerColor));
                }
            }
        }
        protected bool _IgnoreZ = true;
        public bool IgnoreZ
        {
            get => _IgnoreZ;
            set
            {
                if (_IgnoreZ != value)
                {
                    _IgnoreZ = value;
                    Notify(nameof(IgnoreZ));
                }
            }
        }

        /// <summary>
        /// Replaces all buffers with one copy of the given lists, and leaves the cloud empty if
        /// either list is null. The zoom request is always overwritten, so passing false cancels a
        /// zoom requested earlier.
        /// </summary>
        public void SetData(object source, List<double> points, List<int> colors, bool zoomAfterRender = false)
        {
            // Dropped after Dispose, as in AddBuffer.
            if (_pointsBuffers == null)
                return;
            lock (_pointsBuffers)
            {
                Source = source;
                _pointsBuffers.Clear();

                if (points != null && colors != null)
                {
                    _pointsBuffers.Add(new PointsBuffer(points.ToArray(), colors.ToArray()));
                }

                _zoomFit = zoomAfterRender;
            }

            Notify("");
        }

        /// <summary>
        /// Appends a buffer without clearing the others; a null zoom argument keeps any pending
        /// zoom request as it is.
        /// </summary>
        public void AddBuffer(object source, IEnumerable<double> points, IEnumerable<int> colors, bool? zoomAfterRender = null)
        {
            if (_pointsBuffers == null)
                return;
            lock (_pointsBuffers)
            {
                Source = source;
                if (points != null && colors != null)
                {
                    _pointsBuffers.Add(new PointsBuffer(points.ToArray(), colors.ToArray()));
                }
                if (zoomAfterRender != null)
                {
                    _zoomFit = zoomAfterRender.Value;
                }
            }

            Notify("");
        }

        public override bool RemovalRequested(long handler)
        {
            return false;
        }

        protected void RenderPointCloud(ICadCanvas Canvas, Func<Tuple<double, double, double>, Tuple<double, double, double>> transformFunc)
        {
            if (Canvas.CADControl == null)
            {
                return;
            }

            if (_pointsBuffers == null)
                return;
            lock (_pointsBuffers)
            {
                if (_pointsBuffers.Count == 0)
                {
                    return;
                }

                // When the resolved layer changes, the handler moves from the old layer to the new
                // one, so only color changes on the layer last rendered with are followed.
                var cadLayer = this.Layer.Resolve(Canvas);
                if (cadLayer != _currentLayer)
                {
                    if (_currentLayer != null)
                    {
                        _currentLayer.PropertyChanged -= OnCurrentLayerPropertyChanged;

                    }
                    _currentLayer = cadLayer;
                    _currentLayer.PropertyChanged += OnCurrentLayerPropertyChanged;
                }


                int? layerColor = null;
                // The layer color, packed by ToABGR, replaces each point's own color in every
                // buffer.
                if (UseLayerColor)
                {
                    layerColor = this.Layer.Resolve(Canvas).LayerColor.ToABGR();
                }

                foreach (var buffer in _pointsBuffers)
                {
                    buffer.Render(cadHandlers, Canvas, IgnoreZ, layerColor, transformFunc);
                }
            }

            // Runs outside the lock and is reached only when at least one buffer exists; clearing
            // the flag afterwards limits the zoom to one render per request.
            if (_zoomFit)
            {
                Canvas.CADControl?.comandoZoomExtension();
                _zoomFit = false;
            }
        }

        protected override void InternalRender(ICadCanvas Canvas)
        {
            // Plain rendering passes no transform function, so each buffer uses only its recorded
            // transformation and the canvas system.
            RenderPointCloud(Canvas, null);
        }

        /// <summary>
        /// Point clouds refuse every edit made through handlers, and ApplyEdition does nothing.
        /// </summary>
        protected override bool ValidateEdition(CADHandler handler, CAD_EDITION_STATE editionState, int index, double x, double y, double z)
        {
            return false;
        }

        protected override void ApplyEdition(CADEditionData editionData)
        {
        }




        private void OnCurrentLayerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a LayerColor change matters, and only while the layer color is in use; other
            // layer properties cause no re-render.
            if (_UseLayerColor)
            {
                if (e.PropertyName == nameof(CADLayer.LayerColor))
                {
                    Notify("");
                }
            }

        }


        public virtual void Dispose()
        {
            if (_currentLayer != null)
            {
                _currentLayer.PropertyChanged -= OnCurrentLayerPropertyChanged;
            }

            _currentLayer = null;

            if (_pointsBuffers != null)
            {
                // Taking the lock waits for a render or update that holds the list. After that,
                // each method sees null and returns early.
                lock (_pointsBuffers)
                {
                    _pointsBuffers = null;
                }
            }
        }

        ~CadPointCloud()
        {
            Dispose();
        }

        /// <summary>
        /// Holds one batch of points and their colors and turns it into a single CAD handler on
        /// each render.
        /// </summary>
        protected class PointsBuffer
        {
            private static int __lastID = 0;
            /// <summary>
            /// Each buffer takes the next number from a shared counter, which keeps the handler
            /// names Points_1, Points_2 and so on distinct.
            /// </summary>
            private int _id = ++__lastID;

            private CRS _currentTransformation = null;
            private double[] _points;
            private int[] _colors;


            public PointsBuffer(double[] points, int[] colors)
            {
                _points = points;
                _colors = colors;
            }

            public void Render(CADHandlerCollection cadHandlers, ICadCanvas canvas, bool ignoreZ, int? solidColor, Func<Tuple<double, double, double>, Tuple<double, double, double>> transformFunc)
            {
                if (_points == null || _points.Length == 0)
                    return;

                // With no transform function and heights kept, the stored array is rewritten in
                // place, so the points are kept in canvas-local coordinates after such a render.
                var transformedPoints = transformFunc == null && !ignoreZ ? _points : new double[_points.Length];

                int[] solidColors = null;
                if (solidColor != null)
                {
                    // One color per point: a 300-value array of 100 points gets 100 entries, each
                    // filled with the layer color in the loop.
                    solidColors = new int[_points.Length / 3];
                }

                //get transformed points
                var originDif = _currentTransformation == null ? new Vector3D() : this._currentTransformation.Origin - canvas.CADCRS.Origin;
                var scaleDif = _currentTransformation == null ? new Vector3D() : this._currentTransformation.Scale - canvas.CADCRS.Scale;
                // When the arrays are the same object, recomputing is skipped only if the canvas
                // origin and scale are unchanged since the stored array was last rewritten.
                if (_currentTransformation == null || solidColor != null || transformFunc != null || !Equals(_points, transformedPoints) || originDif.LengthSquared > 1e-10 || scaleDif.LengthSquared > 1e-10)
                {
                    // Reads three values per point, so the array length must be a multiple of
                    // three. For the skip test, an origin shift of 0.00001 along X has squared
                    // length 1e-10, which is not above the limit, so the loop is skipped. A shift
                    // of 0.0001 gives 1e-8 and forces a recompute.
                    for (var i = 0; i < _points.Length; i += 3)
                    {
                        double x = _points[i];
                        double y = _points[i + 1];
                        double z = _points[i + 2];

                        // Points rewritten in place are local to the recorded system, so they are
                        // first taken back to world coordinates; a transform function instead
                        // receives the stored values without this step.
                        if (_currentTransformation != null && transformFunc == null)
                        {
                            _currentTransformation.FromLocalToWorld(ref x, ref y, ref z);
                        }

                        if (transformFunc != null)
                        {
                            var transformed = transformFunc(new Tuple<double, double, double>(x, y, z));
                            x = transformed.Item1;
                            y = transformed.Item2;
                            z = transformed.Item3;
                        }


                        canvas.CADCRS.FromWorldToLocal(ref x, ref y, ref z);

                        if (ignoreZ)
                        {
                            // All points then share the same height, whatever their stored z.
                            z = -100.0;
                        }

                        transformedPoints[i] = x;
                        transformedPoints[i + 1] = y;
                        transformedPoints[i + 2] = z;


                        if (solidColor != null)
                        {
                            solidColors[i / 3] = solidColor.Value;
                        }
                    }

                }



                // Copies the canvas origin and scale the stored points are now local to, so later
                // changes to the canvas system are seen as a difference on the next render.
                if (Equals(_points, transformedPoints))
                    this._currentTransformation = new CRS() { Origin = new Point3D(canvas.CADCRS.Origin.X, canvas.CADCRS.Origin.Y, canvas.CADCRS.Origin.Z), Scale = new Vector3D(canvas.CADCRS.Scale.X, canvas.CADCRS.Scale.Y, canvas.CADCRS.Scale.Z) };

                //Show
                if (canvas.CADControl != null)
                {
                    // Uses the filled layer colors when there are any, otherwise the buffer's own
                    // colors; nothing is registered while the canvas has no CAD control.
                    cadHandlers.Add(new CADHandler("Points_" + _id, canvas.CADControl.nuevoGrupoPuntos(transformedPoints, solidColors ?? this._colors)));
                }
            }

        }
    }
}
