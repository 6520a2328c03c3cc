/*
 * Declares entity storage on layers: add or update, move to another layer, remove, clear, and list
 * a layer's entities.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

using Wellemex.Cad;
using System.Reactive;

namespace Wellemex.App.Editor.Contracts
{
    public interface IEntityService
    {
        /// <summary>
        /// layerName defaults to an empty string.
        /// </summary>
        IObservable<ICADRenderable> AddOrUpdate(ICADRenderable entity, string layerName = "");
        IObservable<ICADRenderable> SetLayer(ICADRenderable entity, string layerName);
        IObservable<Unit> Remove(ICADRenderable entity);
        IObservable<Unit> Clear();
        IEnumerable<ICADRenderable> GetEntitiesOnLayer(string layerName);
    }
}
