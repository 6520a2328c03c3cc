/*
 * Declares layer management by name: adding, fetching, renaming, removing, clearing and changing
 * line width, colour or visibility, with results returned as observables.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Wellemex.Cad;

namespace Wellemex.App.Editor.Contracts
{
    public interface ILayerService
    {
        /// <summary>
        /// Each overload adds one more property to the new layer: first the line width, then the
        /// colour.
        /// </summary>
        IObservable<CADLayer> Add(string name);
        IObservable<CADLayer> Add(string name, double lineWidth);
        IObservable<CADLayer> Add(string name, double lineWidth, System.Windows.Media.Color layerColor);

        IObservable<CADLayer> Get(string name);
        CADLayer GetSync(string name);

        IObservable<bool> Rename(string originalName, string newName);
        IObservable<System.Reactive.Unit> Remove(string name);
        IObservable<System.Reactive.Unit> Clear(string name);

        /// <summary>
        /// In these overloads an omitted layerName is an empty string; the IEnumerable form takes a
        /// list of ignored layers instead of one name.
        /// </summary>
        IObservable<System.Reactive.Unit> ChangeLayerProperties(double lineWidth, System.Windows.Media.Color color, bool isVisible, string layerName = "");
        IObservable<System.Reactive.Unit> ChangeLayerProperties(double lineWidth, string layerName = "");
        IObservable<System.Reactive.Unit> ChangeLayerProperties(double lineWidth, IEnumerable<string> ignoredLayers);
        IObservable<System.Reactive.Unit> ChangeLayerProperties(System.Windows.Media.Color color, string layerName = "");
        IObservable<System.Reactive.Unit> ChangeLayerProperties(bool isVisible, string layerName = "");

    }
}
