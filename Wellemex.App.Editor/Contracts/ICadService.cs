/*
 * Declares the CAD facade an editor works through. It exposes the layer, entity, canvas and
 * command-line services. It publishes current state through Subjects: layers, the active layer,
 * command state, mouse position, scale and visor coordinates. Many operations come in two forms,
 * one returning an IObservable and one ending in Sync that returns its value directly.
 */
using Wellemex.App.Editor.Contracts.Requests;
using Wellemex.App.Editor.Contracts.Responses;
using Wellemex.Cad;
using Wellemex.Cad.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface ICadService
    {
        Subject<IEnumerable<CADLayer>> CurrentLayers { get; }
        ILayerService Layer { get; }
        IEntityService Entity { get; }
        ICanvasService Canvas { get; }
        ICommandLineService CommandLine { get; }
        Subject<CADLayer> CurrentActiveLayer { get; }
        Subject<bool> CurrentHasEntities { get; }
        Subject<bool> CurrentHasLayers { get; }
        Subject<bool> CurrentInCommand { get; }
        Subject<bool> CurrentHasCursorOver { get; }
        Subject<CAD_COMMAND_STATE> CurrentCommandState { get; }
        Subject<Tuple<double, double>> MousePosition { get; }
        Subject<System.Windows.Media.Media3D.Vector3D> Scale { get; }
        Subject<VisorCoordinates> VisorCoordinates { get; }

        ICadCanvas GetCurrentCanvas();
        IObservable<System.Reactive.Unit> SetCurrentLayer(string layerName);
        IObservable<CADLayer> GetCurrentLayer();
        CADLayer GetCurrentLayerSync();
        IObservable<IEnumerable<CADLayer>> GetCurrentLayers();
        IEnumerable<CADLayer> GetCurrentLayersSync();
        void EnableLayersUpdatesNotifications(bool enable);
        IObservable<System.Reactive.Unit> RegisterCadControl(CadControl control, ICADCommand command);
        IObservable<System.Reactive.Unit> ChangeLayerService(ILayerService service);
        IObservable<System.Reactive.Unit> ChangeEntityService(IEntityService service);
        /// <summary>
        /// onlyCurrentCanvas defaults to true when the argument is left out.
        /// </summary>
        void CancelCurrentCommand(bool onlyCurrentCanvas = true);
        /// <summary>
        /// Unlike ExecuteCommand, this synchronous form lets parameters be omitted, passing null.
        /// </summary>
        void ExecuteCommandSync(ICADCommand command, ICADCommandParameters parameters = null);
        IObservable<System.Reactive.Unit> ExecuteCommand(ICADCommand command, ICADCommandParameters parameters);
    }
}
