/*
 * Backs a geo-referenced screenshot dialog for the current CAD canvas. It reads the viewport size
 * and the visible world area, and keeps the screenshot's pixel size and its map-units-per-pixel
 * scale in step, optionally locked to the viewport's aspect ratio. On accept it writes one image
 * per frame, each with an optional .jpgw world file. Sizes above the allowed texture limit are
 * captured as a grid of tiles. Assigning a canvas fills in viewport, area, size and scale in that
 * order, and later edits to size or scale recompute the other through the backing fields. The
 * frame provider decides how many frames are captured and how their files are named.
 */
using Wellemex.App.Editor.Progress;
using Wellemex.App.Editor.Services;
using Wellemex.App.Editor.SharedUI.ViewModels.GeoScreenshotDialog;
using Wellemex.App.Editor.ViewModels;
using Wellemex.Apps.Editor.ViewModels;
using Wellemex.App.Translations;
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Globalization;
using System.IO;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Wellemex.App.Editor.ViewModels
{
    public class GeoScreenshotDialogViewModel : ViewModelDialogBase
    {
        /// <summary>
        /// Created anew on each accept. CancelExecute signals it, and the multi-frame loop checks
        /// it only between frames, so a frame already being captured runs to completion.
        /// </summary>
        private CancellationTokenSource? _cancellationToken;

        /// <summary>
        /// Upper bound on either capture side, applied even when the display reports a larger
        /// texture limit.
        /// </summary>
        private const int MAX_SIZE_ALLOWED = 16384;

        private int _MaxTextureDimSupported;
        /// <summary>
        /// The smaller of the display-reported limit and MAX_SIZE_ALLOWED. A requested width or
        /// height above it switches capture to tiles.
        /// </summary>
        private int _MaxTextureSizeAllowed;

        /// <summary>
        /// 0 means one capture at full size. Otherwise it is the tile count along each axis, a
        /// power of two from 2 up, so reductions² images are written. Example: with a 16384 limit,
        /// 40000×20000 tries 2 (20000 is still too large), then 4, giving 16 tiles of 10000×5000.
        /// </summary>
        private int _Reductions = 0;

        private int _ViewportWidth;
        private int _ViewportHeight;
        /// <summary>
        /// _ViewportWidth / _ViewportHeight, used when KeepAspectRatio ties the screenshot width to
        /// the height.
        /// </summary>
        private double _AspectRatio = 1;
        /// <summary>
        /// |dx/dy| of one pixel in world units, set by GetVisibleArea. It ties PixelScaleX to
        /// PixelScaleY under KeepAspectRatio.
        /// </summary>
        private double _PixelAspectRatio = 1;

        /// <summary>
        /// World extent of the viewport, always non-negative. It is the numerator of both pixel
        /// scales.
        /// </summary>
        private double _VisibleWidth;
        private double _VisibleHeight;

        private int _ScreenshotWidth;
        private int _ScreenshotHeight;

        /// <summary>
        /// Map units per screenshot pixel along each axis.
        /// </summary>
        private double _PixelScaleX = 1;
        private double _PixelScaleY = 1;

        [Reactive]
        private ICadCanvas Canvas { get; set; }

        public double ViewportWidth => _ViewportWidth;
        public double ViewportHeight => _ViewportHeight;
        public double VisibleWidth => _VisibleWidth;
        public double VisibleHeight => _VisibleHeight;

        [Reactive] public double MinVisibleX { get; private set; }
        [Reactive] public double MinVisibleY { get; private set; }
        [Reactive] public double MaxVisibleX { get; private set; }
        [Reactive] public double MaxVisibleY { get; private set; }

        [Reactive] public double OriginX { get; set; } = 0;
        [Reactive] public double OriginY { get; set; } = 0;

        /// <summary>
        /// With KeepAspectRatio, setting the width derives the height by rounding up. Example: a
        /// 1600×800 viewport gives a ratio of 2, so width 1001 makes the height ceil(500.5) = 501.
        /// The height is written to its field, not through its setter, so the two setters never
        /// call each other; the pixel scale then follows the new size.
        /// </summary>
        public int ScreenshotWidth
        {
            get { return _ScreenshotWidth; }
            set
            {
                if (_ScreenshotWidth != value)
                {
                    _ScreenshotWidth = value;
                    this.RaisePropertyChanged(nameof(ScreenshotWidth));

                    if (KeepAspectRatio)
                    {
                        _ScreenshotHeight = (int)Math.Ceiling(_ScreenshotWidth / _AspectRatio);
                        this.RaisePropertyChanged(nameof(ScreenshotHeight));
                    }

                    RecalculatePixelScale();
                }
            }
        }

        /// <summary>
        /// Mirror of ScreenshotWidth: with KeepAspectRatio the width becomes ceil(ratio × height),
        /// then the pixel scale is recomputed.
        /// </summary>
        public int ScreenshotHeight
        {
            get { return _ScreenshotHeight; }
            set
            {
                if (_ScreenshotHeight != value)
                {
                    _ScreenshotHeight = value;
                    this.RaisePropertyChanged(nameof(ScreenshotHeight));

                    if (KeepAspectRatio)
                    {
                        _ScreenshotWidth = (int)Math.Ceiling(_AspectRatio * _ScreenshotHeight);
                        this.RaisePropertyChanged(nameof(ScreenshotWidth));
                    }

                    RecalculatePixelScale();
                }
            }
        }

        /// <summary>
        /// Setting a scale keeps the visible area fixed and changes the screenshot size instead.
        /// Example: a visible width of 800 units at 0.25 units per pixel gives a width of ceil(800
        /// / 0.25) = 3200. With KeepAspectRatio, Y follows as X / _PixelAspectRatio.
        /// </summary>
        public double PixelScaleX
        {
            get { return _PixelScaleX; }
            set
            {
                if (_PixelScaleX != value)
                {
                    _PixelScaleX = value;

                    if (KeepAspectRatio)
                    {
                        _PixelScaleY = _PixelScaleX / _PixelAspectRatio;
                        this.RaisePropertyChanged(nameof(PixelScaleY));
                    }

                    RecalculateResolutionFromPixelScale();
                }
            }
        }

        /// <summary>
        /// Mirror of PixelScaleX: with KeepAspectRatio, X follows as _PixelAspectRatio × Y before
        /// the size is recomputed.
        /// </summary>
        public double PixelScaleY
        {
            get { return _PixelScaleY; }
            set
            {
                if (_PixelScaleY != value)
                {
                    _PixelScaleY = value;

                    if (KeepAspectRatio)
                    {
                        _PixelScaleX = _PixelAspectRatio * _PixelScaleY;
                        this.RaisePropertyChanged(nameof(PixelScaleX));
                    }

                    RecalculateResolutionFromPixelScale();
                }
            }
        }

        [Reactive] public bool KeepAspectRatio { get; set; } = true;

        [Reactive] public bool GenerateGeoRef { get; set; } = true;

        [Reactive] public bool IncludeOrigin { get; set; } = true;

        /// <summary>
        /// CanCaptureMultipleFrames only reads through to this provider. The constructor therefore
        /// raises its change notification whenever the provider is swapped.
        /// </summary>
        [Reactive] public IFrameProvider FrameProvider { get; set; } = new DefaultFrameProvider();
        public bool CanCaptureMultipleFrames => FrameProvider.CanCaptureMultiple;
        [Reactive] public bool CaptureMultipleFrames { get; set; } = true;

        /// <summary>
        /// When set, it is used as the output path and no save dialog is shown.
        /// </summary>
        public string? ImgPath { get; set; }

        public ProgressNotifier Progress { get; }

        public ReactiveCommand<Unit, Unit> SetVisibleAreaCommand { get; }

        /// <summary>
        /// A current canvas must exist at construction: the texture limit is read from it before
        /// any subscription runs.
        /// </summary>
        public GeoScreenshotDialogViewModel()
        {
            Progress = new ProgressNotifier();

            Canvas = Services.Cad.GetCurrentCanvas()!;
            _MaxTextureDimSupported = Canvas.CADDisplay.tamMaximoTextura();
            _MaxTextureSizeAllowed = Math.Min(_MaxTextureDimSupported, MAX_SIZE_ALLOWED);

            // Runs GrabCanvasParameters on the dispatcher whenever a non-null canvas is assigned,
            // including the initial one.
            this.WhenAnyValue(x => x.Canvas)
                .Where(canvas => canvas is not null)
                .ObserveOnDispatcher()
                .Subscribe(GrabCanvasParameters)
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.Canvas, x => x.ScreenshotWidth, x => x.ScreenshotHeight)
                .Subscribe(data =>
                {
                    // The tile count is chosen from the larger side. The warning is logged while
                    // the size exceeds the limit, and the log is cleared once the size fits again.
                    if (data.Item2 > _MaxTextureSizeAllowed || data.Item3 > _MaxTextureSizeAllowed)
                    {
                        _Reductions = 2;
                        double greaterAxe = Math.Max(data.Item2, data.Item3);
                        while (greaterAxe / _Reductions > _MaxTextureSizeAllowed)
                        {
                            _Reductions *= 2;
                        }
                        Services.Log.LogWarning(this, TranslationSource.Instance[Texts.ResolutionNotSupported], false);
                    }
                    else
                    {
                        _Reductions = 0;
                        Services.Log.Clear();
                    }

                    // Accept is enabled only with a canvas and both sides positive.
                    CanAccept = data.Item1 is not null && data.Item2 > 0 && data.Item3 > 0;
                });

            this.WhenAnyValue(x => x.FrameProvider)
                .ObserveOnDispatcher()
                .Subscribe(_ => this.RaisePropertyChanged(nameof(CanCaptureMultipleFrames)))
                .DisposeWith(Disposables);

            SetVisibleAreaCommand = ReactiveCommand.CreateFromObservable(SetVisibleArea).DisposeWith(Disposables);
        }

        /// <summary>
        /// Captures with the size and tile count in effect at the moment of accepting. An empty or
        /// cancelled path from the save dialog ends the method before anything changes.
        /// </summary>
        protected override void AcceptExecute()
        {
            string? path = ImgPath ?? Services.FileDialog.SaveFileDialogSync("captura.jpg", FileDescriptors.JpgDescriptor);
            if (string.IsNullOrEmpty(path)) return;

            // Accept stays disabled and the main window ignores mouse input while capturing; hit
            // testing is turned back on once capture ends.
            CanAccept = false;
            _cancellationToken = new CancellationTokenSource();
            var mw = System.Windows.Application.Current?.MainWindow;
            if (mw != null)
                mw.IsHitTestVisible = false;

            bool result = true;

            if (FrameProvider.CanCaptureMultiple && CaptureMultipleFrames)
            {
                // The frame shown before capture is remembered and reinstated after the loop,
                // whether it finished, failed or was cancelled.
                int currentFrame = FrameProvider.CurrentFrame;
                Progress.Initialize(true, FrameProvider.FrameCount);

                for (int frame = 0; frame < FrameProvider.FrameCount; frame++)
                {
                    // result accumulates with &=, so one failed frame stops the loop and is
                    // reported once below.
                    result &= CaptureFrame(path, _ScreenshotWidth, _ScreenshotHeight, _Reductions, FrameProvider, frame);
                    if (!result || _cancellationToken.IsCancellationRequested) break;
                    Progress.Iteration();
                }

                FrameProvider.GoToFrame(currentFrame);
            }
            else
            {
                Progress.Initialize(false, 0);
                result = CaptureFrame(path, _ScreenshotWidth, _ScreenshotHeight, _Reductions, FrameProvider, FrameProvider.CurrentFrame);
            }

            if (mw != null)
                mw.IsHitTestVisible = true;

            // The error names the base path, even when the frame files carry suffixes.
            if (!result)
                Services.Log.LogError(this, TranslationSource.Instance[Texts.CouldntWriteFile] + " " + path, true);
        }

        protected override void CancelExecute()
        {
            _cancellationToken?.Cancel();
        }

        /// <summary>
        /// Returns once the canvas has drawn the next frame, so the capture that follows holds it.
        /// </summary>
        private void WaitForCadFrameCompletion()
        {
            Canvas.ForceRedisplay(true);
        }

        /// <summary>
        /// Moves to the frame, then writes either one image or a reductions×reductions grid of
        /// tiles, each optionally with a world file. It returns false if the frame can't be reached
        /// or, for a single image, if the world file or the image wasn't written.
        /// </summary>
        private bool CaptureFrame(string path, int screenshotWidth, int screenshotHeight, int reductions, IFrameProvider frameProvider, int frame)
        {
            bool result = frameProvider.GoToFrame(frame);
            if (!result) return result;
            string frameFilePath = path;
            // In multi-frame mode the suffix goes between the name and the extension in the same
            // folder, so captura.jpg with suffix S becomes captura + S + .jpg.
            if (CanCaptureMultipleFrames && CaptureMultipleFrames)
            {
                frameFilePath =
                    Path.GetFileNameWithoutExtension(path) +
                    frameProvider.GetFrameSuffix(frame) +
                    Path.GetExtension(path);
                frameFilePath = Path.Combine(Path.GetDirectoryName(path)!, frameFilePath);
            }
            // Briefly resizes the display to the requested size, or to one tile's with a
            // reduction, to read the world coordinates of its two corners, then restores the
            // viewport size.
            void GetCornerCoordinates(out double _ox, out double _oy, out double _ex, out double _ey, int reduction)
            {
                // _fix receives the third coordinate, which passes through the transform but is
                // not returned.
                _ox = 0; _oy = 0; _ex = 0; _ey = 0; double _fix = 0;
                Canvas.CADDisplay.redimensiona(screenshotWidth / reduction, screenshotHeight / reduction);
                Canvas.CADDisplay.coordenadas(0, 0, ref _ox, ref _oy, ref _fix);
                Canvas.CADCRS.FromLocalToWorld(ref _ox, ref _oy, ref _fix);
                Canvas.CADDisplay.coordenadas(screenshotWidth / reduction, screenshotHeight / reduction, ref _ex, ref _ey, ref _fix);
                Canvas.CADCRS.FromLocalToWorld(ref _ex, ref _ey, ref _fix);
                // The final call passes back the viewport size stored by GetScreenParameters.
                Canvas.CADDisplay.redimensiona(_ViewportWidth, _ViewportHeight);
            }
            double ox, oy, ex, ey;
            // These are the corners of the whole screenshot area at full size. w and h are one
            // tile's world size and are used only in the tiled branch.
            GetCornerCoordinates(out ox, out oy, out ex, out ey, 1);
            double w = (ex - ox) / reductions;
            double h = (ey - oy) / reductions;
            Canvas.ForceRedisplay();
            WaitForCadFrameCompletion();
            if (reductions > 0)
            {
                // The camera position is saved so it can be restored after the tiles.
                // zoom(1/reductions) before the loop and zoom(reductions) after it bracket the
                // tile loop.
                double saveX = 0, saveY = 0, saveZ = 0;
                Canvas.CADControl.getPosicionCamara(ref saveX, ref saveY, ref saveZ);
                Canvas.CADDisplay.zoom(1.0 / reductions);
                Canvas.ForceRedisplay();
                double x = 0, y = 0, z = 0;
                // The camera moves to each tile centre in turn, starting half a tile in from (ox,
                // oy) and stepping by w along a row and h between rows. Example: ox 0, w 100,
                // reductions 2 gives centres at 50 and 150. desplazaCamara takes an offset, so the
                // position is read again before each move.
                double currentY = oy + h / 2.0;
                for (int iy = 0; iy < reductions; iy++)
                {
                    double currentX = ox + w / 2.0;
                    for (int ix = 0; ix < reductions; ix++)
                    {
                        Canvas.CADControl.getPosicionCamara(ref x, ref y, ref z);
                        Canvas.CADDisplay.desplazaCamara(currentX - x, currentY - y);
                        WaitForCadFrameCompletion();
                        // Tile files append _row_column, so captura_0_1.jpg is row 0, column 1.
                        string fileName = string.Format("{0}_{1}_{2}{3}", Path.GetFileNameWithoutExtension(frameFilePath), iy, ix, Path.GetExtension(frameFilePath));
                        string filePath = Path.Combine(Path.GetDirectoryName(frameFilePath)!, fileName);
                        Canvas.CADDisplay.guardarCaptura(filePath, screenshotWidth / reductions, screenshotHeight / reductions);
                        if (GenerateGeoRef)
                        {
                            double cox, coy, cex, cey;
                            // The tile's world origin comes from the tile's own corners. Without
                            // IncludeOrigin it is made relative to the whole area's corner (ox,
                            // oy).
                            GetCornerCoordinates(out cox, out coy, out cex, out cey, reductions);
                            if (!IncludeOrigin)
                            {
                                cox -= ox;
                                coy -= oy;
                            }
                            WriteGeoRef(filePath, screenshotWidth / reductions, screenshotHeight / reductions, cox, coy);
                        }
                        currentX += w;
                    }
                    currentY += h;
                }
                Canvas.CADDisplay.zoom(reductions);
                Canvas.CADControl.getPosicionCamara(ref x, ref y, ref z);
                Canvas.CADDisplay.desplazaCamara(saveX - x, saveY - y);
                Canvas.ForceRedisplay();
            }
            else
            {
                // The world file is written before the image, and a failure there skips the image.
                if (result && GenerateGeoRef)
                {
                    // Without IncludeOrigin, the world file places pixel (0,0) at the origin 0,0.
                    if (!IncludeOrigin)
                        ox = oy = 0.0;
                    result = WriteGeoRef(frameFilePath, screenshotWidth, screenshotHeight, ox, oy);
                }
                if (result)
                {
                    Canvas.CADDisplay.guardarCaptura(frameFilePath, screenshotWidth, screenshotHeight);
                    // Success is judged by whether the image file exists afterwards.
                    result = File.Exists(frameFilePath);
                }
                Canvas.ForceRedisplay();
            }
            return result;
        }

        /// <summary>
        /// Resets the screenshot to the viewport size. Order matters: the viewport size feeds the
        /// visible area, and both feed the pixel scale. Fields are set directly so the setters'
        /// aspect and scale updates don't fire midway.
        /// </summary>
        private void GrabCanvasParameters(ICadCanvas canvas)
        {
            if (canvas.CADCRS.Scale.Y != 1)
                Services.Log.LogWarning(this, TranslationSource.Instance["VerticalFactorApplied"], false);

            GetScreenParameters();

            _ScreenshotWidth = _ViewportWidth;
            _ScreenshotHeight = _ViewportHeight;

            this.RaisePropertyChanged(nameof(ScreenshotWidth));
            this.RaisePropertyChanged(nameof(ScreenshotHeight));

            GetVisibleArea();
            RecalculatePixelScale();
        }

        private void GetScreenParameters()
        {
            Canvas.CADDisplay.dimensionesViewPort(ref _ViewportWidth, ref _ViewportHeight);
            _AspectRatio = (double)_ViewportWidth / _ViewportHeight;

            this.RaisePropertyChanged(nameof(ViewportWidth));
            this.RaisePropertyChanged(nameof(ViewportHeight));
        }

        /// <summary>
        /// Takes the world points under screen positions (0,0) and (1,1). Their difference is one
        /// pixel's world size, which is scaled by the viewport size to get the far corner. Example:
        /// a 0.5×0.5 pixel on 1600×800 gives a visible area of 800×400. The widths are taken as
        /// absolute values so a negative dy doesn't make them negative.
        /// </summary>
        private void GetVisibleArea()
        {
            double min_x = 0.0, min_y = 0.0, min_z = 0.0;
            Canvas.CADDisplay.coordenadas(0, 0, ref min_x, ref min_y, ref min_z);
            Canvas.CADCRS.FromLocalToWorld(ref min_x, ref min_y, ref min_z);

            MinVisibleX = min_x;
            MinVisibleY = min_y;

            double max_x = 0.0, max_y = 0.0, max_z = 0.0;
            Canvas.CADDisplay.coordenadas(1, 1, ref max_x, ref max_y, ref max_z);
            Canvas.CADCRS.FromLocalToWorld(ref max_x, ref max_y, ref max_z);

            double dx = max_x - min_x;
            double dy = max_y - min_y;
            _PixelAspectRatio = Math.Abs(dx / dy);

            MaxVisibleX = MinVisibleX + _ViewportWidth * dx;
            MaxVisibleY = MinVisibleY + _ViewportHeight * dy;

            _VisibleWidth = Math.Abs(MaxVisibleX - MinVisibleX);
            _VisibleHeight = Math.Abs(MaxVisibleY - MinVisibleY);

            this.RaisePropertyChanged(nameof(VisibleWidth));
            this.RaisePropertyChanged(nameof(VisibleHeight));
        }

        /// <summary>
        /// Example: 800 visible units over a 1600-pixel width gives 0.5 units per pixel. A width or
        /// height of 0 gives an infinite scale, and CanAccept stays false then.
        /// </summary>
        private void RecalculatePixelScale()
        {
            _PixelScaleX = _VisibleWidth / _ScreenshotWidth;
            _PixelScaleY = _VisibleHeight / _ScreenshotHeight;

            this.RaisePropertyChanged(nameof(PixelScaleX));
            this.RaisePropertyChanged(nameof(PixelScaleY));
        }

        /// <summary>
        /// Inverse of RecalculatePixelScale, rounding sizes up. The fields are written directly so
        /// the setters' aspect lock and recalculation don't run.
        /// </summary>
        private void RecalculateResolutionFromPixelScale()
        {
            _ScreenshotWidth = (int)Math.Ceiling(_VisibleWidth / _PixelScaleX);
            _ScreenshotHeight = (int)Math.Ceiling(_VisibleHeight / _PixelScaleY);

            this.RaisePropertyChanged(nameof(ScreenshotWidth));
            this.RaisePropertyChanged(nameof(ScreenshotHeight));
        }

        /// <summary>
        /// Hides the dialog, calls comandoZoomVentana and ratonArriba on the canvas, and hooks a
        /// one-shot CadRenderEnd handler. The returned observable completes at once without waiting
        /// for that handler.
        /// </summary>
        private IObservable<Unit> SetVisibleArea()
        {
            HideInteraction.Handle(Unit.Default).Subscribe();
            Canvas.CADControl.comandoZoomVentana();
            Canvas.CADDisplay.ratonArriba(0, 0, 0);
            Canvas.CadRenderEnd += UpdateParametersAfterVisibleAreaChange;
            Canvas.ForceRedisplay();
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Detaches itself first so only the next render end is handled. It then rereads the
        /// visible area and keeps the current pixel scale, so the screenshot size grows or shrinks
        /// with the new area before the dialog is shown again.
        /// </summary>
        private void UpdateParametersAfterVisibleAreaChange(ICadCanvas canvas, EventArgs args)
        {
            Canvas.CadRenderEnd -= UpdateParametersAfterVisibleAreaChange;
            GetVisibleArea();
            RecalculateResolutionFromPixelScale();
            ShowInteraction.Handle(Unit.Default).Subscribe();
        }

        /// <summary>
        /// Writes a six-line world file next to the image, named name.jpgw whatever the image
        /// extension. One pixel's world size is measured with the display set to the image size,
        /// then the display is set back to the viewport size. Any exception, including one from the
        /// canvas calls, returns false.
        /// </summary>
        private bool WriteGeoRef(string imgFile, int width, int height, double originX, double originY)
        {
            try
            {
                using (var fs = File.Create(Path.Combine(Path.GetDirectoryName(imgFile)!, Path.GetFileNameWithoutExtension(imgFile) + ".jpgw")))
                using (var stWriter = new StreamWriter(fs))
                {
                    Canvas.CADDisplay.redimensiona(width, height);

                    // Recoger parámerros GeoPos
                    double minX = 0, minY = 0, minZ = 0;
                    Canvas.CADDisplay.coordenadas(0, 0, ref minX, ref minY, ref minZ);
                    Canvas.CADCRS.FromLocalToWorld(ref minX, ref minY, ref minZ);
                    double maxX = 0, maxY = 0, maxZ = 0;
                    Canvas.CADDisplay.coordenadas(1, 1, ref maxX, ref maxY, ref maxZ);
                    Canvas.CADCRS.FromLocalToWorld(ref maxX, ref maxY, ref maxZ);

                    // Recuperar configuración pre-generación
                    Canvas.CADDisplay.redimensiona(_ViewportWidth, _ViewportHeight);

                    double dx = maxX - minX;
                    double dy = maxY - minY;

                    // originY arrives as the world y of pixel (0,0), and adding height × dy gives
                    // the opposite edge. Example: originY 100, dy 0.5, height 200 gives 200, which
                    // is written as F = 199.5.
                    originY += height * dy;

                    stWriter.WriteLine(dx.ToString("F6", CultureInfo.InvariantCulture)); // A: the x component of the pixel width (x scale) in map units/pixel
                    stWriter.WriteLine("0.000"); // D: the rotation about the y axis
                    stWriter.WriteLine("0.000"); // B: the rotation about the x axis
                    stWriter.WriteLine((-1.0 * dy).ToString("F6", CultureInfo.InvariantCulture)); // E: the negative of the y component of the pixel height (y scale, typically negative) in map units/pixel
                    stWriter.WriteLine((originX + dx).ToString("F6", CultureInfo.InvariantCulture)); // C: the x coordinate (in map units) of the center of the upper left pixel
                    stWriter.WriteLine((originY - dy).ToString("F6", CultureInfo.InvariantCulture)); // F: the y coordinate (in map units) of the center of the upper left pixel
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
