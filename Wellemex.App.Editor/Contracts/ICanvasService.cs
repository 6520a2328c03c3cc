/*
 * Declares the canvas registry and view state: canvases are registered and looked up by an
 * unsigned id, one is current, and colours, mouse button states and the current canvas are
 * published through Subjects.
 */
using System;
using System.Reactive.Subjects;
using Wellemex.App.Editor.Contracts.Requests;
using Wellemex.App.Editor.Contracts.Responses;
using Wellemex.Cad;

namespace Wellemex.App.Editor.Contracts
{
    public interface ICanvasService
    {
        Subject<ICadCanvas> Current { get; }
        Subject<System.Windows.Media.Color> ClearColor { get; }
        Subject<System.Windows.Media.Color> FontColor { get; }
        Subject<ButtonState> LeftClickState { get; }
        Subject<ButtonState> MiddleClickState { get; }
        Subject<ButtonState> RightClickState { get; }

        IObservable<System.Reactive.Unit> Register(ICadCanvas canvas);
        ICadCanvas FindCanvas(uint id);
        void SetCurrentSync(uint id);
        IObservable<System.Reactive.Unit> SetCurrent(uint id);
        IObservable<System.Reactive.Unit> ChangeGridVisibility();
        /// <summary>
        /// Returns a nullable Color, so callers must handle a null result.
        /// </summary>
        System.Windows.Media.Color? GetClearColor();
        IObservable<System.Reactive.Unit> SetClearColor(System.Windows.Media.Color clearColor);
        /// <summary>
        /// Each axis defaults to 1.0 when left out.
        /// </summary>
        IObservable<System.Reactive.Unit> ChangeScale(double x = 1.0f, double y = 1.0f, double z = 1.0f);
        IObservable<VisorCoordinates> GetVisorCoordinates();
        void CancelCurrentCommand();
    }
}
