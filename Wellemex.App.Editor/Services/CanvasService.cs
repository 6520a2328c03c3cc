/*
 * Keeps the registered CAD canvases, makes one of them current and publishes its state through Rx
 * subjects: the canvas, its clear color, a derived font color and a click state for each mouse
 * button. Register applies the colors, vertical scale and TAMANO_PICK value from settings to each
 * canvas, and makes the first canvas registered current through SetCurrentSync. SetCurrentSync
 * moves the click subscription to the new current canvas, so the button subjects follow only that
 * canvas. SetCanvasClearColor and SetGridColors derive the grid and font colors from the clear
 * color in HSV.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.Cad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Wellemex.App.Editor.Extensions;
using Wellemex.App.Editor.Properties;
using Wellemex.App.Editor.Colors;
using System.Windows.Media.Media3D;

namespace Wellemex.App.Editor.Services
{
    public class CanvasService : ExecuteBase, ICanvasService
    {
        /// <summary>
        /// Canvases are kept in registration order; FindCanvas and SetCurrentSync take the first
        /// one whose ID matches.
        /// </summary>
        private readonly List<ICadCanvas> _canvasCollection;
        public Subject<ICadCanvas> Current { get; }
        public Subject<Color> ClearColor { get; }
        public Subject<Color> FontColor { get; }
        public Subject<ButtonState> LeftClickState { get; }
        public Subject<ButtonState> MiddleClickState { get; }
        public Subject<ButtonState> RightClickState { get; }

        /// <summary>
        /// Null until the first canvas is registered; Register relies on this to make only the
        /// first canvas current.
        /// </summary>
        private ICadCanvas _current;
        private Color _fontColor;
        
        /// <summary>
        /// One tracker per mouse button; switching canvas does not reset them, so they keep their
        /// last state.
        /// </summary>
        private CadButton _leftButton;
        private CadButton _rightButton;
        private CadButton _middleButton;

        public CanvasService()
        {
            _canvasCollection = new List<ICadCanvas>();
            Current = new Subject<ICadCanvas>();
            ClearColor = new Subject<Color>();
            FontColor = new Subject<Color>();
            LeftClickState = new Subject<ButtonState>();
            MiddleClickState = new Subject<ButtonState>();
            RightClickState = new Subject<ButtonState>();
            
            _leftButton = new CadButton(MouseButton.Left);
            _rightButton = new CadButton(MouseButton.Right);
            _middleButton = new CadButton(MouseButton.Middle);
        }

        /// <summary>
        /// Register canvas
        /// </summary>
        public IObservable<Unit> Register(ICadCanvas canvas)
        {
            return Execute(() =>
            {
                if (canvas == null) 
                    return;

                // The setting is a color string parsed by WPF's BrushConverter, and the cast
                // expects a solid brush.
                var color = ((SolidColorBrush) new BrushConverter().ConvertFromString(Settings.Default.ClearColor))
                    .Color;

                // The font color computed here is not published; SetCurrentSync derives and
                // publishes it when this canvas becomes current.
                Color fontColor;
                SetCanvasClearColor(canvas, color, out fontColor);

                var verticalFactor = Settings.Default.UserVerticalFactor;
                // Only the Y scale takes the user setting; X and Z keep the canvas's existing
                // values.
                canvas.CADCRS.Scale = new Vector3D(canvas.CADCRS.Scale.X, verticalFactor, canvas.CADCRS.Scale.Z);

                // TAMANO_PICK is raised from its current value, by 10 in tablet mode and by 2
                // otherwise; for example 5 becomes 15 or 7.
                var currentPickSize = canvas.CADControl.getValorConfiguracion(WraperCAD.WrapDibujoCAD.valorElemento.TAMANO_PICK);
                if (DeviceInfo.ShouldEnableTabletMode())
                    canvas.CADControl.setValorConfiguracion(WraperCAD.WrapDibujoCAD.valorElemento.TAMANO_PICK, currentPickSize + 10);
                else
                    canvas.CADControl.setValorConfiguracion(WraperCAD.WrapDibujoCAD.valorElemento.TAMANO_PICK, currentPickSize + 2);

                _canvasCollection.Add(canvas);

                // Later canvases are only added, and the first canvas registered stays current
                // until SetCurrent is called.
                if (_current != null)
                    return;

                _current = canvas;
                _current.ShowGrid = true;

                SetCurrentSync(_current.ID);
            });
        }

        /// <summary>
        /// Returns null when no registered canvas has this ID.
        /// </summary>
        public ICadCanvas FindCanvas(uint id)
        {
            return _canvasCollection.FirstOrDefault(c => c.ID == id);
        }

        /// <summary>
        /// Set canvas that is selected by the user as the current canvas
        /// </summary>
        /// <param name="id">canvas identifier</param>
        public void SetCurrentSync(uint id)
        {
            if (!_canvasCollection.Any())
                throw new Exception("Register canvas before set current");

            _current = _canvasCollection.FirstOrDefault(x => x.ID == id);

            if (_current == null)
                throw new Exception("Canvas id sent not exist. Register canvas!!");

            // The font color is recomputed from the clear color with the same rule SetGridColors
            // uses, but the grid is not redrawn.
            _fontColor = InferCanvasFontColor(_current.ClearColor);

            Current.OnNext(_current);
            ClearColor.OnNext(_current.ClearColor);
            FontColor.OnNext(_fontColor);

            // The previous canvas's subscription is disposed first, so clicks on a canvas that is
            // no longer current stop reaching the button subjects.
            cadClickEvents?.Dispose();
            // Kept in a local so that the remove handler, which runs when this subscription is
            // disposed later, unhooks this canvas even after _current has changed.
            var current = _current;
            cadClickEvents = Observable.FromEventPattern<CadClickEventHandler, CadClickArgs>(
                    ev => current.CadClickEvent += ev,
                    ev => current.CadClickEvent -= ev
                ).Subscribe(
                    x =>
                    {
                        // Each click event advances all three trackers and emits all three states,
                        // even for buttons whose state did not change.
                        _leftButton.ChangeState(x.EventArgs);
                        LeftClickState.OnNext(_leftButton.NewValue);

                        _middleButton.ChangeState(x.EventArgs);
                        MiddleClickState.OnNext(_middleButton.NewValue);

                        _rightButton.ChangeState(x.EventArgs);
                        RightClickState.OnNext(_rightButton.NewValue);
                    });
        }

        private IDisposable cadClickEvents;

        public IObservable<Unit> SetCurrent(uint id)
        {
            return Execute(() => SetCurrentSync(id));
        }

        public IObservable<Unit> ChangeGridVisibility()
        {
            return Execute(() =>
            {
                // Toggles the grid and publishes the canvas again through Current.
                _current.ShowGrid = !_current.ShowGrid;
                Current.OnNext(_current);
            });
        }

        public Color? GetClearColor()
        {
            return _current?.ClearColor;
        }

        public IObservable<Unit> SetClearColor(Color clearColor)
        {
            return Execute(() =>
            {
                // With no current canvas nothing happens: nothing is published and nothing is
                // stored.
                if (_current != null)
                {
                    // The new font color is written into _fontColor, so the field and the
                    // published value match; other registered canvases keep their own clear color.
                    SetCanvasClearColor(_current, clearColor, out _fontColor);
                    ClearColor.OnNext(clearColor);
                    FontColor.OnNext(_fontColor);
                    ServicesHandler.GetService<IAppConfigurationService>().ChangeClearColor(clearColor);
                }
            });
        }

        private void SetCanvasClearColor(ICadCanvas canvas, Color clearColor, out Color fontColor)
        {
            canvas.ClearColor = clearColor;
            
            SetGridColors(canvas, clearColor, out fontColor);
        }

        /// <summary>
        /// All three colors are clones of the inverted clear color, and only their V is changed. If
        /// the inverted V is exactly 0, the fixed values 0.95, 0.90 and 0.25 are used. Otherwise,
        /// with an inverted V of 0.6 on desktop for example, the main grid V is 0.045 and the
        /// secondary 0.09. The font V is then 0.09 when the clear color's V is at least 0.55, and
        /// 0.51 when it is not.
        /// </summary>
        private void SetGridColors(ICadCanvas canvas, Color canvasClearColor, out Color fontColor)
        {
            var clearColor = canvasClearColor.ToHSV();
            var fontHSVColor = clearColor.Invert();
            var mainGridColor = fontHSVColor.Clone();
            var secondaryGridColor = fontHSVColor.Clone();
            var fontGridColor = fontHSVColor.Clone();

            if (fontHSVColor.V == 0)
            {
                mainGridColor.V = 0.95;
                secondaryGridColor.V = 0.90;

                fontGridColor.V = 0.25;
            }
            else
            {
                if (DeviceInfo.ShouldEnableTabletMode())
                {
                    mainGridColor.V *= 0.1;
                    secondaryGridColor.V *= 0.20;
                }
                else
                {
                    mainGridColor.V *= 0.075;
                    secondaryGridColor.V *= 0.15;
                }

                fontGridColor.V *= clearColor.V >= 0.55 ? .15 : .85;
            }

            // The font color goes back to the caller and is also passed to the canvas, in ABGR
            // form, together with the two grid colors.
            fontColor = fontGridColor.ToRGB();

            canvas.CADDisplay.coloresGrid2D(
                mainGridColor.ToRGB().ToABGR(), 
                secondaryGridColor.ToRGB().ToABGR(),
                fontColor.ToABGR());
            canvas.ForceRedisplay(false);
        }

        /// <summary>
        /// Applies the same font rule as SetGridColors but leaves the canvas alone: an inverted V
        /// of 0.4 with a clear V of 0.3 gives 0.34, and an inverted V of 0 gives 0.25.
        /// </summary>
        private Color InferCanvasFontColor(Color canvasClearColor)
        {
            var clearColor = canvasClearColor.ToHSV();
            var fontHSVColor = clearColor.Invert();

            if (fontHSVColor.V == 0)
                fontHSVColor.V = 0.25;
            else
                fontHSVColor.V *= clearColor.V >= 0.55 ? .15 : .85;

            return fontHSVColor.ToRGB();
        }

        /// <summary>
        /// Replaces all three axes; called with no arguments it resets the scale to 1,1,1,
        /// including the Y factor that Register took from settings.
        /// </summary>
        public IObservable<Unit> ChangeScale(double x = 1, double y = 1, double z = 1)
        {
            return Execute(() =>
            {
                _current.CADCRS.Scale = new Vector3D(x, y, z);
                _current.ForceRedisplay(false);
                Current.OnNext(_current);
            });
        }

        public IObservable<VisorCoordinates> GetVisorCoordinates()
        {
            // The coordinates are read when this method is called, not when the result is
            // subscribed, because the argument is evaluated first.
            return Observable.Return(_current.GetVisorCoordinates());
        }

        public void CancelCurrentCommand()
        {
            if (_canvasCollection == null) return;

            // Cancels on every registered canvas, not only the current one, and skips canvases
            // whose CADControl is null.
            foreach (var canvas in _canvasCollection)
            {
                canvas.CADControl?.cancelaComando();
            }
        }
    }

    /// <summary>
    /// Turns raw pressed and released readings for one mouse button into states that also mark the
    /// change. A press after Released or JustReleased gives JustPressed, and a further press gives
    /// StillPressed. A release after either pressed state gives JustReleased, and another release
    /// gives Released. For example, the readings pressed, pressed, released, released yield
    /// JustPressed, StillPressed, JustReleased, Released.
    /// </summary>
    public class CadButton
    {
        public MouseButton Button { get; }

        private ButtonState OldValue { get; set; }
        public ButtonState NewValue { get; private set; }

        public CadButton(MouseButton button)
        {
            Button = button;
            NewValue = ButtonState.Released;
            OldValue = ButtonState.Released;
        }

        /// <summary>
        /// A Button other than Left, Middle or Right matches no case, so its state stays unchanged.
        /// </summary>
        public void ChangeState(CadClickArgs arg)
        {
            switch (Button)
            {
                case MouseButton.Left:
                    SetValue(arg.LeftButton);
                    break;

                case MouseButton.Middle:
                    SetValue(arg.MiddleButton);
                    break;

                case MouseButton.Right:
                    SetValue(arg.RightButton);
                    break;
            }
        }

        private void SetValue(MouseButtonState state)
        {
            switch (OldValue)
            {
                case ButtonState.Released:
                    switch (state)
                    {
                        case MouseButtonState.Released:
                            NewValue = ButtonState.Released;
                            break;
                        case MouseButtonState.Pressed:
                            NewValue = ButtonState.JustPressed;
                            break;
                    }
                    break;
                case ButtonState.JustPressed:
                    switch (state)
                    {
                        case MouseButtonState.Released:
                            NewValue = ButtonState.JustReleased;
                            break;
                        case MouseButtonState.Pressed:
                            NewValue = ButtonState.StillPressed;
                            break;
                    }
                    break;
                case ButtonState.JustReleased:
                    switch (state)
                    {
                        case MouseButtonState.Released:
                            NewValue = ButtonState.Released;
                            break;
                        case MouseButtonState.Pressed:
                            NewValue = ButtonState.JustPressed;
                            break;
                    }
                    break;
                case ButtonState.StillPressed:
                    switch (state)
                    {
                        case MouseButtonState.Released:
                            NewValue = ButtonState.JustReleased;
                            break;
                        case MouseButtonState.Pressed:
                            NewValue = ButtonState.StillPressed;
                            break;
                    }
                    break;
            }

            // Storing the result lets the next call start from this state.
            OldValue = NewValue;
        }
    }
}
