/*
 * Drives a popup that follows the mouse and shows the CAD command line's current prompt, with an
 * input box the user can send back. A 100 ms timer polls the screen cursor on a pool thread and
 * posts each change to the captured context, which sets MousePoint. One subscription then copies
 * it to MouseX/MouseY, refills the input with the world coordinates under the cursor when
 * coordinates are requested, and recomputes Open. Each time a non-null canvas becomes current, the
 * per-canvas command and subscriptions are rebuilt in canvasDisposables. On send, valid coordinate
 * input is converted from world to that canvas's local coordinates before it reaches the command
 * line.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Translations;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Globalization;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;

namespace Wellemex.App.Editor.ViewModels
{
    public class CadLogMousePopupViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Resolved once for the type from the Splat locator in the static constructor, so every
        /// instance shares the service found when the class is first used.
        /// </summary>
        private static readonly ICadService cadService;
        static CadLogMousePopupViewModel()
        {
            cadService = Locator.Current.GetService<ICadService>();
        }
        private readonly bool RequiresTwoPoints;

        /// <summary>
        /// Set by the command-line handlers: true after a coordinate request, false after a log
        /// entry or value request. It switches on validation, the mouse-driven input fill and the
        /// world-to-local conversion on send.
        /// </summary>
        private bool RequiresCoordinates;

        /// <summary>
        /// Its Elapsed handler runs on a thread-pool thread, so it reaches the view model only
        /// through ctx.
        /// </summary>
        private System.Timers.Timer timer;

        /// <summary>
        /// Captured in the constructor and must not be null, since UpdateMousePosition calls Post
        /// on it.
        /// </summary>
        private SynchronizationContext ctx;

        /// <summary>
        /// Holds the command and subscriptions tied to the current canvas; it is replaced as a
        /// whole when another canvas arrives, and disposed in Dispose.
        /// </summary>
        private CompositeDisposable canvasDisposables;

        /// <summary>
        /// Two sequential 32-bit ints, the layout GetCursorPos fills with screen pixels.
        /// </summary>
        private struct POINT_API
        {
            public int X;
            public int Y;
        }
        [DllImport("user32.dll")]
        static extern bool GetCursorPos(out POINT_API lpPoint);
        /// <summary>
        /// Written only through ctx; its change notification drives the cursor subscription in the
        /// constructor.
        /// </summary>
        [Reactive]
        private POINT_API MousePoint { get; set; }

        /// <summary>
        /// Fed from Services.Cad.CurrentHasCursorOver; it gates Open while a message is shown.
        /// </summary>
        [ObservableAsProperty]
        private bool CursorOverCanvas { get; }

        [Reactive]
        public int MouseX { get; private set; }

        [Reactive]
        public int MouseY { get; private set; }

        [Reactive]
        public bool Open { get; private set; }

        [Reactive]
        public string Msg { get; private set; }

        [Reactive]
        public bool RequiresInput { get; private set; }

        [Reactive]
        public string InputValue { get; set;}

        [Reactive]
        public ReactiveCommand<Unit,Unit> SendInputCommand { get; private set; }

        // Here we manage the IDataErrorInfo interface of the validation
        public string Error
        {
            get
            {
                // No object-level error; validation is reported only per property through the
                // indexer.
                return String.Empty;
            }
        }

        public string this[string columnName]
        {
            get
            {
                // Only InputValue is validated; any other property name reports no error.
                switch (columnName)
                {
                    case "InputValue":
                        return ValidateInput();
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Three decimals with '.' whatever the user's culture, e.g. 12.3456 gives "12.346", which
        /// Double.Parse with the same culture reads back.
        /// </summary>
        private static string FormatInputDouble(double d)
        {
            return d.ToString("F3", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Returns the translated error text, or empty when valid; outside coordinate mode any
        /// value passes.
        /// </summary>
        private string ValidateInput()
        {
            if (RequiresCoordinates)
            {
                // Two or three comma-separated numbers, each an optional '-', digits and an
                // optional '.' fraction, with no spaces: "1.5,-2" and "1,2,3" pass, "1, 2" and
                // ".5,1" fail.
                Regex r = new Regex(@"^-?\d+(\.\d+)?,-?\d+(\.\d+)?(,-?\d+(\.\d+)?)?$");
                Match m = r.Match(InputValue);
                if (!m.Success)
                { 
                    return TranslationSource.Instance["BadlyFormattedCoordinates"];
                }
                else
                {
                    return String.Empty;
                }
            }
            else
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// Parses up to three comma-separated world values, as the box shows them, converts them to
        /// the canvas's local coordinates and returns only x and y. A missing z stays 0, parts past
        /// the third are ignored, and a part Double.Parse cannot read throws FormatException.
        /// </summary>
        private string CorrectCoordinates(string value, Wellemex.Cad.CRS crs)
        {
            double[] new_values= new double[3];
            var splitted_coordinates = value.Split(',');
            for(var i=0; i <Math.Min(3, splitted_coordinates.Length); i++)
            {
                new_values[i]=Double.Parse(splitted_coordinates[i], CultureInfo.InvariantCulture);
            }
            crs.FromWorldToLocal(ref new_values[0], ref new_values[1], ref new_values[2]);
            return FormatInputDouble(new_values[0]) + "," + FormatInputDouble(new_values[1]);
        } 

        private bool IsInMainWindowBoundAndActive(int x, int y)
        {
            // True only when a main window exists, is visible and is active; Application.Current
            // may be null, hence the ?.
            var current = Application.Current?.MainWindow;
            if (current is null
                || !current.IsVisible
                || !current.IsActive)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// The pointer's screen position is taken into the canvas control first, then its y is
        /// flipped against the viewport height, e.g. h = 600 and py = 100 give 500. The display
        /// then maps the point to local coordinates and the CRS maps it to world.
        /// </summary>
        private void UpdateInputFromMouse(Wellemex.Cad.ICadCanvas canvas, int px, int py)
        {
            // A canvas that is not a WPF Visual keeps the raw screen coordinates.
            if (canvas is System.Windows.Media.Visual control)
            {
                var inControl = control.PointFromScreen(new System.Windows.Point(px, py));
                // The cast truncates toward zero, e.g. 12.7 becomes 12.
                px = (int)inControl.X;
                py = (int)inControl.Y;
            }
            int w=0,h=0;
            canvas.CADDisplay.dimensionesViewPort(ref  w, ref h);
            double x=0,y=0,z=0;
            canvas.CADDisplay.coordenadas(px, h - py, ref x, ref y, ref z);
            canvas.CADCRS.FromLocalToWorld( ref x, ref y, ref z);
            // Only x and y are shown and z is dropped, so CorrectCoordinates later converts the
            // point back with z = 0.
            this.InputValue = FormatInputDouble(x) + "," + FormatInputDouble(y);
        }
        public CadLogMousePopupViewModel()
        {
            ctx = SynchronizationContext.Current;
            // Seeds MousePoint with the real position so the first tick posts only if the cursor
            // has moved.
            GetCursorPos(out POINT_API p);
            MousePoint=p;

            // Polls every 100 ms; AutoReset keeps it repeating until Dispose stops it.
            timer = new System.Timers.Timer(100);
            timer.AutoReset = true;
            timer.Enabled = true;
            timer.Elapsed +=UpdateMousePosition;


             this.Services.Cad.CurrentHasCursorOver.ToPropertyEx(this, v => v.CursorOverCanvas);
             cadService.Canvas.Current
               .Subscribe(canvas =>
               {
                   // A null canvas is ignored and leaves the previous canvas's subscriptions
                   // running.
                   if (canvas is null)
                       return;
                   // The old canvas's command and subscriptions are disposed first, so handlers
                   // for only one canvas stay live.
                   canvasDisposables?.Dispose();
                   canvasDisposables = null;
                   canvasDisposables=new CompositeDisposable();
                   // Rebuilt per canvas so the lambda captures that canvas's CRS; the property
                   // raises a change so the view rebinds to the new command.
                   SendInputCommand = ReactiveCommand.Create(
                      () => {
                          // Invalid input is dropped without a message. Outside coordinate mode
                          // InputValue is sent unchanged; in it, e.g. "10.500,20.250" is first
                          // converted to local x,y.
                          if (ValidateInput() == String.Empty)
                          {
                              var new_input = RequiresCoordinates ? CorrectCoordinates(InputValue, canvas.CADCRS) : InputValue;
                              cadService.CommandLine.Send(new_input);
                          }
                      }
                   ).DisposeWith(canvasDisposables);
                   
                   // While coordinates are requested this overwrites InputValue on every cursor
                   // move, so a typed value lasts only until the mouse moves. Open is recomputed
                   // only while a message is shown, narrowing it to an active main window with the
                   // cursor over the canvas.
                   this.WhenAnyValue(x => x.MousePoint)
                          .ObserveOn(RxApp.MainThreadScheduler)
                          .Subscribe(point =>
                          {
                              MouseX = point.X;
                              MouseY = point.Y;
                              
                              if (RequiresCoordinates) UpdateInputFromMouse(canvas, MouseX, MouseY);
                              if (!string.IsNullOrEmpty(Msg)) Open = IsInMainWindowBoundAndActive(MouseX, MouseY) && CursorOverCanvas;

                          })
                          .DisposeWith(canvasDisposables);

                    // Only null or empty entries pass the filter; such an entry leaves both input
                    // modes and sets an empty Msg, which closes the popup through the Msg
                    // subscription.
                    cadService.CommandLine.LogEntry
                         .ObserveOn(RxApp.MainThreadScheduler)
                         .Where(msg => String.IsNullOrEmpty (msg))
                         .Subscribe(msg =>
                         {
                             RequiresInput = false;
                             RequiresCoordinates = false;
                             Msg = msg;
                         })
                         .DisposeWith(canvasDisposables);

                   // The input box is shown only for a non-empty prompt, and the input is filled
                   // at once from the last known cursor position rather than on the next move.
                   cadService.CommandLine.CoordinateRequest
                        .ObserveOn(RxApp.MainThreadScheduler)                        
                        .Subscribe(msg =>
                        {
                            RequiresInput = !String.IsNullOrEmpty(msg);
                            RequiresCoordinates = true;
                            UpdateInputFromMouse(canvas, MouseX, MouseY);
                            Msg = msg;
                        })
                        .DisposeWith(canvasDisposables);
                   // A value request clears the input and turns coordinate mode off, so the mouse
                   // no longer overwrites it and it is sent as typed.
                   cadService.CommandLine.ValueRequest
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Subscribe(msg =>
                        {
                            RequiresInput = false;
                            RequiresCoordinates = false;
                            ResetInput();
                            Msg = msg;
                        })
                        .DisposeWith(canvasDisposables);

                    // Opens for any non-empty message and closes on an empty one; the cursor
                    // subscription can then close it while the window is inactive or the cursor is
                    // off the canvas.
                    this.WhenAnyValue(x => x.Msg)
                         .ObserveOn(RxApp.MainThreadScheduler)
                         .Subscribe(msg =>
                         {
                            Open = !string.IsNullOrEmpty(msg);
                         })
                         .DisposeWith(canvasDisposables);

               })
               .DisposeWith(Disposables);
        }
        void ResetInput()
        {
            this.InputValue = "";
        }
        /// <summary>
        /// Runs on the timer's thread; MousePoint is only compared here and set through ctx.Post,
        /// so a tick with no movement posts nothing. The point travels boxed as the post state and
        /// is unboxed on the context's thread.
        /// </summary>
        private void UpdateMousePosition(object sender, ElapsedEventArgs e)
        {
            POINT_API point;
            GetCursorPos(out point);
            if (point.X != MousePoint.X || point.Y != MousePoint.Y)
            {
                ctx.Post(newPos =>
                {
                    MousePoint = (POINT_API)newPos;
                    
                }, point);
            }
        }

        /// <summary>
        /// The outer canvas subscription lives in Disposables and ends with base.Dispose; the timer
        /// handler and the per-canvas set are released here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            timer.Stop();
            timer.Elapsed-=UpdateMousePosition;
            canvasDisposables?.Dispose();
            canvasDisposables=null;
        }
    }
}
