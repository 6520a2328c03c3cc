/*
 * Layer operations on one shared canvas field, which SetCanvas must fill before any member except
 * Clear is called. The Add overloads and Rename do their work when called and wrap the result with
 * Observable.Return, while Remove, Clear and the ChangeLayerProperties overloads put their work
 * inside Execute. For the property overloads, an empty name means every non-private layer, and a
 * given name means that one layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Media;
using Wellemex.App.Editor.Contracts;
using Wellemex.Cad;

namespace Wellemex.App.Editor.Services
{
    /// <summary>
    /// Layer operations on the canvas set through SetCanvas. Members dereference it without checks
    /// except Clear.
    /// </summary>
    public class LayerService : ExecuteBase, ILayerService
    {
        /// <summary>
        /// Resolved once in the constructor, so IAppConfigurationService must already be registered
        /// with ServicesHandler when this service is built. Only the one-argument Add reads it.
        /// </summary>
        private readonly IAppConfigurationService _appConfigurationService;

        /// <summary>
        /// Stays null until SetCanvas is called, and is replaced on each later call.
        /// </summary>
        private ICadCanvas _currentCanvas;

        public LayerService()
        {
            _appConfigurationService = ServicesHandler.GetService<IAppConfigurationService>();
        }

        /// <summary>
        /// Replaces the target canvas for every later call. Layers already created or changed stay
        /// on the previous canvas.
        /// </summary>
        internal void SetCanvas(ICadCanvas canvas)
        {
            _currentCanvas = canvas;
        }

        public IObservable<CADLayer> Add(string name)
        {
            // Each Add creates the layer immediately, before any subscription. This overload takes
            // its width from the configured current line width.
            var newLayer = _currentCanvas.NewLayer(name);
            newLayer.LineWidth = _appConfigurationService.CurrentLineWidth;
            return Observable.Return(newLayer);
        }

        /// <summary>
        /// Takes the width from the caller instead of configuration. The colour is left as NewLayer
        /// set it.
        /// </summary>
        public IObservable<CADLayer> Add(string name, double lineWidth)
        {
            var newLayer = _currentCanvas.NewLayer(name);
            newLayer.LineWidth = lineWidth;
            return Observable.Return(newLayer);
        }

        /// <summary>
        /// Sets both width and colour, so nothing on the new layer depends on configuration.
        /// </summary>
        public IObservable<CADLayer> Add(string name, double lineWidth, Color layerColor)
        {
            var newLayer = _currentCanvas.NewLayer(name);
            newLayer.LineWidth = lineWidth;
            newLayer.LayerColor = layerColor;
            return Observable.Return(newLayer);
        }

        public IObservable<Unit> Remove(string name)
        {
            return Execute(() => {
                // Removal is skipped when the canvas has no CAD control.
                if (_currentCanvas.CADControl != null)
                    _currentCanvas.RemoveLayer(name);
            });
        }

        /// <summary>
        /// Only the entities are removed; the layer itself remains on the canvas.
        /// </summary>
        public IObservable<Unit> Clear(string name)
        {
            return Execute(() =>
            {
                if (_currentCanvas != null)
                {
                    // Matches on the entity's layer name directly, and skips entities with no
                    // layer.
                    var entitiesOnLayer =
                        _currentCanvas.Entities.Where(e => e.Layer != null && e.Layer.Name == name).ToArray();

                    if (entitiesOnLayer.Any())
                        foreach (var entity in entitiesOnLayer)
                            _currentCanvas.Entities.Remove(entity);
                }
            });
        }

        /// <summary>
        /// Sets width, colour and visibility together. The private-layer filter applies only to the
        /// empty-name case, so a private layer passed by name is still changed. For example, with
        /// layers A, B and a private P, an empty name updates A and B only, while the name "P"
        /// updates P.
        /// </summary>
        public IObservable<Unit> ChangeLayerProperties(double lineWidth, Color color, bool isVisible, string layerName = "")
        {
            return Execute(() =>
            {
                // An empty name applies the change to every non-private layer. A named layer that
                // is missing is silently skipped.
                if (string.IsNullOrEmpty(layerName))
                {
                    foreach (var layer in _currentCanvas.Layers.Where(x => !x.PrivateLayer))
                    {
                        layer.LineWidth = lineWidth;
                        layer.LayerColor = color;
                        layer.Visible = isVisible;
                    }
                }
                else
                {
                    var layer = _currentCanvas.GetLayer(layerName);
                    if (layer == null)
                        return;

                    layer.LineWidth = lineWidth;
                    layer.LayerColor = color;
                    layer.Visible = isVisible;
                }
            });
        }

        /// <summary>
        /// Width-only form with the same empty-name and named-layer rules as the other overloads.
        /// </summary>
        public IObservable<Unit> ChangeLayerProperties(double lineWidth, string layerName = "")
        {
            return Execute(() =>
            {
                if (string.IsNullOrEmpty(layerName))
                {
                    foreach (var layer in _currentCanvas.Layers.Where(x => !x.PrivateLayer))
                    {
                        layer.LineWidth = lineWidth;
                    }
                }
                else
                {
                    var layer = _currentCanvas.GetLayer(layerName);
                    if (layer != null)
                        layer.LineWidth = lineWidth;
                }
            });
        }

        /// <summary>
        /// Always walks every non-private layer and has no single-layer form. Names are compared
        /// with ==, so the match is exact and case-sensitive: ignoring "Grid" still updates a layer
        /// named "grid".
        /// </summary>
        public IObservable<Unit> ChangeLayerProperties(double lineWidth, IEnumerable<string> ignoredLayers)
        {
            return Execute(() =>
            {
                foreach (var layer in _currentCanvas.Layers.Where(x => !x.PrivateLayer))
                {
                    // A null ignore list excludes nothing.
                    if (ignoredLayers != null && ignoredLayers.Any(l => l == layer.Name)) continue;
                    
                    layer.LineWidth = lineWidth;
                }
            });
        }

        /// <summary>
        /// Colour-only form. Width and visibility are left untouched.
        /// </summary>
        public IObservable<Unit> ChangeLayerProperties(Color color, string layerName = "")
        {
            return Execute(() =>
            {
                if (string.IsNullOrEmpty(layerName))
                {
                    foreach (var layer in _currentCanvas.Layers.Where(x => !x.PrivateLayer))
                    {
                        layer.LayerColor = color;
                    }
                }
                else
                {
                    var layer = _currentCanvas.GetLayer(layerName);
                    if (layer != null)
                        layer.LayerColor = color;
                }
            });
        }

        /// <summary>
        /// Visibility-only form. A missing named layer is skipped without error.
        /// </summary>
        public IObservable<Unit> ChangeLayerProperties(bool isVisible, string layerName = "")
        {
            return Execute(() =>
            {
                if (string.IsNullOrEmpty(layerName))
                {
                    foreach (var layer in _currentCanvas.Layers.Where(x => !x.PrivateLayer))
                    {
                        layer.Visible = isVisible;
                    }
                }
                else
                {
                    var layer = _currentCanvas.GetLayer(layerName);
                    if (layer != null)
                        layer.Visible = isVisible;
                }
            });
        }

        /// <summary>
        /// The lookup runs when Get is called. A missing layer comes through as a null element
        /// rather than an error or an empty sequence.
        /// </summary>
        public IObservable<CADLayer> Get(string name)
        {
            return Observable.Return(_currentCanvas.GetLayer(name));
        }

        /// <summary>
        /// Same lookup as Get, without the observable wrapper; it returns null for an unknown name.
        /// </summary>
        public CADLayer GetSync(string name)
        {
            return _currentCanvas.GetLayer(name);
        }

        public IObservable<bool> Rename(string originalName, string newName)
        {
            // Evaluated eagerly; the result is false when the new name is already taken or the
            // original layer does not exist.
            return Observable.Return(RenameLayer(originalName, newName));
        }

        /// <summary>
        /// For example, renaming "A" to "B" while "B" exists returns false and leaves "A" as it
        /// was. Renaming "A" to "C" with no "C" present sets the name and returns true.
        /// </summary>
        private bool RenameLayer(string originalName, string newName)
        {
            // Refuses to rename onto an existing name, so layer names stay unique. Renaming a
            // layer to its own name also returns false.
            if (_currentCanvas.GetLayer(newName) == null)
            {
                var layer = _currentCanvas.GetLayer(originalName);
                if (layer != null)
                {
                    layer.Name = newName;
                    return true;
                }
            }

            return false;
        }
    }
}
