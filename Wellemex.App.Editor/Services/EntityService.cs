/*
 * Adds, replaces, sets the layer of and removes renderable entities on one canvas, which SetCanvas
 * must supply before any other call. Entities are matched by ID, and layers are found by name and
 * created when needed. AddOrUpdate, Remove and GetEntitiesOnLayer take the same lock while they
 * touch the canvas's entity list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Wellemex.App.Editor.Contracts;
using Wellemex.Cad;

namespace Wellemex.App.Editor.Services
{
    public class EntityService : ExecuteBase, IEntityService
    {
        private readonly object _entityLock = new object();

        private ICadCanvas _currentCanvas;
        
        internal void SetCanvas(ICadCanvas canvas)
        {
            _currentCanvas = canvas;
        }

        /// <summary>
        /// The work runs when this method is called; the returned observable only yields the
        /// entity. An entity with the same ID is removed first, so the new entity takes its place
        /// at the end of the list.
        /// </summary>
        public IObservable<ICADRenderable> AddOrUpdate(ICADRenderable entity, string layerName = "")
        {
            lock (_entityLock)
            {
                var oldEntity = _currentCanvas.Entities.FirstOrDefault(x => x.ID.Equals(entity.ID));

                if (oldEntity != null)
                    _currentCanvas.Entities.Remove(oldEntity);

                SetLayerToEntity(entity, layerName);
                _currentCanvas.Entities.Add(entity);
            }

            return Observable.Return(entity);
        }

        public IObservable<ICADRenderable> SetLayer(ICADRenderable entity, string layerName)
        {
            return Observable.Return(SetLayerToEntity(entity, layerName));
        }

        public IObservable<Unit> Remove(ICADRenderable entity)
        {
            return Execute(() =>
            {
                lock (_entityLock)
                {
                    var oldEntity = _currentCanvas.Entities.FirstOrDefault(x => x.ID.Equals(entity.ID));
                    if (oldEntity != null)
                    {
                        var cadMarkable = oldEntity as ICADMarkable;
                        
                        // Marks are removed one key at a time until none remain; the loop ends
                        // only if RemoveIndexesMarks drops the entry for the key it is given.
                        while (cadMarkable.MarkedCADHandlers.Count > 0)
                        {
                            var key = cadMarkable.MarkedCADHandlers.FirstOrDefault().Key;
                            cadMarkable.RemoveIndexesMarks(_currentCanvas, key);
                        }
                        
                        _currentCanvas.Entities.Remove(oldEntity);
                    }
                }
            });
        }

        public IObservable<Unit> Clear()
        {
            return Execute(() =>
                    _currentCanvas.Entities.Clear()
                );
        }

        /// <summary>
        /// An existing layer is reused, and a missing one is created only when the name is not
        /// empty; an empty name with no matching layer leaves the entity's layer unchanged.
        /// </summary>
        private ICADRenderable SetLayerToEntity(ICADRenderable entity, string layerName)
        {
            var layer = _currentCanvas.GetLayer(layerName);
            if (layer != null)
            {
                entity.Layer = layer.Reference;
            }
            else if (!string.IsNullOrEmpty(layerName))
            {
                layer = _currentCanvas.NewLayer(layerName);
                entity.Layer = layer.Reference;
            }

            return entity;
        }

        /// <summary>
        /// Returns null when the layer does not exist, and an empty list when the layer exists but
        /// holds no entities; entities are matched by the name their layer resolves to on this
        /// canvas.
        /// </summary>
        public IEnumerable<ICADRenderable> GetEntitiesOnLayer(string layerName)
        {
            var layer = _currentCanvas.GetLayer(layerName);
            if (layer == null)
                return null;

            lock (_entityLock)
            {
                // The list is taken under the lock, so later changes do not reach the caller's
                // enumeration.
                return _currentCanvas.Entities.Where(x => x.Layer.Resolve(_currentCanvas).Name == layerName).ToList();
            }
        }
    }
}
