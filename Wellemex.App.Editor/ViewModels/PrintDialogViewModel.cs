/*
 * Backs a print dialog whose bound properties read and write straight through to one PrintSettings
 * instance, raising change notifications only when a value differs. The constructor takes the
 * title from the active model's file name and the vertical factor from the current canvas's Y
 * scale. Accepting runs the printer on a worker thread while a nested dispatcher frame keeps the
 * UI pumping. It then either opens the output path with the shell or logs an error through the
 * dispatcher.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Wellemex.App.Editor.Printing;
using Wellemex.App.Editor.Services;
using Wellemex.App.Translations;
using Wellemex.Apps.Editor.ViewModels;
using System.Windows;
using System.Diagnostics;
using Wellemex.App.Editor.Properties;
using ReactiveUI.Fody.Helpers;
using System.Reactive;
using ReactiveUI;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Progress;

namespace Wellemex.App.Editor.ViewModels
{
    public class PrintDialogViewModel : ViewModelDialogBase
    {
        private readonly IEditorPrinter _printer;
        private readonly string _printerPath;
        private readonly PrintSettings _settings;

        public string Title
        {
            get { return _settings.Title; }
            set
            {
                if (_settings.Title != value)
                {
                    _settings.Title = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public PaperSizes CurrentPaperSize
        {
            get { return _settings.PaperSize; }
            set
            {
                if (_settings.PaperSize != value)
                {
                    _settings.PaperSize = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public static PaperSizes[] KnownPaperSizes { get; } =
            Enum.GetValues(typeof(PaperSizes)).Cast<PaperSizes>().ToArray();

        public float PaperMargin
        {
            get { return _settings.PaperMarginInCm; }
            set
            {
                if (_settings.PaperMarginInCm != value)
                {
                    _settings.PaperMarginInCm = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public bool Landscape
        {
            get { return _settings.Landscape; }
            set
            {
                if (_settings.Landscape != value)
                {
                    _settings.Landscape = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public float VerticalFactor
        {
            get { return _settings.VerticalFactor; }
            set
            {
                // CompareTo is used here instead of !=, so assigning NaN when the factor is
                // already NaN counts as no change and raises no notification.
                if (_settings.VerticalFactor.CompareTo(value) != 0)
                {
                    _settings.VerticalFactor = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// These are the offered choices, but the constructor's value comes from the canvas scale
        /// and need not be one of them.
        /// </summary>
        public static float[] VerticalFactors { get; } = { 1f, 2f, 3f, 4f, 5f, 10f };

        [Reactive] public bool Processing { get; set; }

        /// <summary>
        /// One notifier for the dialog's lifetime: the window's progress bar follows what
        /// LaunchPrintTaskAndAwait reports on it.
        /// </summary>
        public ProgressNotifier Progress { get; } = new ProgressNotifier();

        public PrintDialogViewModel(IEditorPrinter printer, string path)
        {
            _printer = printer;
            _printerPath = path;
            var currentFile = ServicesHandler.GetService<IMenuService>().GetActiveModel()?.FileName;

            var cadCanvas = ServicesHandler.GetService<ICadService>().GetCurrentCanvas();

            // A missing model or file name gives an empty title, so a file floor.dwg gives the
            // title floor. A missing canvas or CRS makes the vertical factor fall back to 1.
            _settings =
                new PrintSettings
                {
                    Title = !string.IsNullOrEmpty(currentFile) ? Path.GetFileNameWithoutExtension(currentFile) : string.Empty,
                    VerticalFactor = (float)(cadCanvas?.CADCRS?.Scale.Y ?? 1.0)
                };
        }

        protected override void AcceptExecute()
        {
            // The service is fetched before printing so the failure branch can use it inside the
            // dispatcher callback.
            var logSvc = ServicesHandler.GetService<ILogService>();//Necesario el Dispatcher

            if (LaunchPrintTaskAndAwait())
            {
                try
                {
                    // Starting a process with the output path opens it with its associated
                    // program; any failure to open it is swallowed without a message.
                    Process.Start(_printerPath);
                }
                catch
                {
                    //si no se puede abrir el fichero no hacer nada
                }
            }
            else
                Application.Current.Dispatcher.InvokeAsync(delegate
                {
                    // The error is logged through the application dispatcher as a queued callback
                    // rather than inline.
                    logSvc.LogError(this, TranslationSource.Instance[Texts.CouldntWriteFile], true);
                });
        }

        protected override void CancelExecute()
        {
        }

        private bool LaunchPrintTaskAndAwait()
        {
            // The shared notifier is reset before the work starts, and Processing stays true until
            // the pushed frame ends.
            this.Progress.Initialize(false, 0);
            this.Processing = true;
            var frame = new DispatcherFrame();

            bool printed = false;

            // The continuation runs whether Print returns or throws, so the frame always ends; a
            // throw leaves printed false, which reports failure to the caller.
            Task.Run(() => printed = this._printer.Print(this._settings, this._printerPath))
                .ContinueWith(t => frame.Continue = false);
            // PushFrame blocks this method but keeps processing dispatcher messages until
            // frame.Continue is false, so bindings such as the progress bar keep updating while it
            // waits.
            Dispatcher.PushFrame(frame);
            this.Processing = false;
            return printed;
        }
    }
}
