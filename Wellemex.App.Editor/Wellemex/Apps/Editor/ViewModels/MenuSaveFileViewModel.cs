/*
 * Builds the save dialog's file-type list from what is loaded and sends the chosen path to the
 * matching writer. The active model and the current canvas come from Services streams held in
 * property helpers. The list is built in a fixed order: type-editor save formats when a model is
 * active, one TRS or LNS entry, printer formats, then DXF and JPG. After the synchronous dialog
 * returns, the lower-cased extension picks the target: canvas DXF export, geo screenshot dialog,
 * LNS or TRS save, a printer's print dialog, or otherwise a model save. Failed DXF, LNS and TRS
 * writes are logged.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Printing;
using Wellemex.App.Editor.Services;
using Wellemex.App.Editor.SharedUI;
using Wellemex.App.Editor.SharedUI.ViewModels.GeoScreenshotDialog;
using Wellemex.App.Editor.ViewModels;
using Wellemex.App.Icons.ViewModels;
using Wellemex.App.Translations;
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuSaveFileViewModel : ViewModelBase
    {
        private readonly ICadCanvas canvas;

        private readonly NativeModel activeModel;

        private IFrameProvider frameProvider;

        private IEnumerable<IEditorPrinter> printers;

        /// <summary>
        /// Follows Services.Cad.Canvas.Current so that Canvas holds the canvas in use when a DXF
        /// export runs.
        /// </summary>
        private ObservableAsPropertyHelper<ICadCanvas> canvasHelper;

        /// <summary>
        /// Follows Services.Menu.ActiveModel; a null value drops the model-specific formats and
        /// printers from the dialog.
        /// </summary>
        private ObservableAsPropertyHelper<NativeModel> activeModelHelper;

        [ObservableAsProperty]
        private ICadCanvas Canvas => canvasHelper?.Value;

        [ObservableAsProperty]
        private NativeModel ActiveModel => activeModelHelper?.Value;

        [Reactive]
        public IFrameProvider FrameProvider
        {
            get
            {
                return this.frameProvider;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.frameProvider, value);
            }
        }

        [Reactive]
        public IEnumerable<IEditorPrinter> Printers
        {
            get
            {
                return this.printers;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.printers, value);
            }
        }

        public ReactiveCommand<Unit, Unit> SaveFileCommand { get; }

        public MenuSaveFileViewModel()
        {
            this.Printers = Array.Empty<IEditorPrinter>();
            IFileDialogService fileDialogService = ServicesHandler.GetService<IFileDialogService>();
            activeModelHelper = Services.Menu.ActiveModel.ToPropertyEx(this, x => x.ActiveModel).DisposeWith(Disposables);
            canvasHelper = Services.Cad.Canvas.Current.ToPropertyEx(this, x => x.Canvas);
            // Everything in the command runs synchronously, the dialog included, and it then emits
            // a single Unit.
            this.SaveFileCommand = ReactiveCommand.CreateFromObservable<Unit, Unit>(x =>
            {
                // Used only when no model is active. An active model with a path such as
                // plans/site.ext suggests "site", and one without a path suggests an empty name.
                string fileName = "Drawing";
                List<FileDescriptor> descriptors = new List<FileDescriptor>();
                if (this.ActiveModel != null)
                {
                    descriptors.AddRange(Services.TypeEditor.FileSaveDescriptors);
                    fileName = ((!string.IsNullOrEmpty(this.ActiveModel.FilePath)) ? Path.GetFileNameWithoutExtension(this.ActiveModel.FilePath) : string.Empty);
                }
                ITrsService trsService = ServicesHandler.GetService<ITrsService>();
                ILnsService lnsService = ServicesHandler.GetService<ILnsService>();
                // At most one of these is offered. TRS wins when both services hold a document, so
                // LNS is listed only when TRS has none or is missing.
                if (trsService != null && trsService.HasDocument)
                {
                    descriptors.Add(FileDescriptors.TrsDescriptor);
                }
                else if (lnsService != null && lnsService.HasDocument)
                {
                    descriptors.Add(FileDescriptors.LnsDescriptor);
                }
                // Printers that require a model are skipped when none is active. The
                // FileDescriptors of the remaining printers are flattened into one sequence, in
                // printer order.
                IEnumerable<FileDescriptor> printerDescriptors = from p in this.Printers
                                                         where !p.ModelRequired || this.ActiveModel != null
                                                         select p.FileDescriptors into p
                                                         from f in p
                                                         select f;
                descriptors.AddRange(printerDescriptors);
                descriptors.Add(FileDescriptors.DxfDescriptor);
                descriptors.Add(FileDescriptors.JpgDescriptor);
                // A null or empty result is treated as a cancel, and nothing is written.
                string filePath = fileDialogService.SaveFileDialogSync(fileName, descriptors.ToArray());
                if (!string.IsNullOrEmpty(filePath))
                {
                    // Lower-cased so that a path ending in .DXF or .Jpg still reaches the fixed
                    // cases below.
                    string ext = Path.GetExtension(filePath).ToLower();
                    switch (ext)
                    {
                        case ".dxf":
                            // The canvas export reports failure by returning false, and that is
                            // logged with the path and shown as an error.
                            if (!Canvas.SaveAsDXF(filePath))
                            {
                                Services.Log.LogError(this, TranslationSource.Instance[Texts.CouldntWriteFile] + " " + filePath, true);
                            }
                            break;
                        case ".jpg":
                            // The screenshot dialog gets the path and the current FrameProvider
                            // and does the writing itself, so nothing is logged here.
                            GeoScreenshotDialogWindow.ShowGeoScreenshotDialog(Application.Current.MainWindow, filePath, FrameProvider);
                            break;
                        case ".lns":
                            // A missing service counts as a failure and is logged the same way as
                            // a save that returns false.
                            if (lnsService == null || !lnsService.SaveCurrent(filePath))
                            {
                                Services.Log.LogError(this, TranslationSource.Instance[Texts.CouldntWriteFile] + " " + filePath, true);
                            }
                            break;
                        case ".trs":
                            if (trsService == null || !trsService.SaveCurrent(filePath))
                            {
                                Services.Log.LogError(this, TranslationSource.Instance[Texts.CouldntWriteFile] + " " + filePath, true);
                            }
                            break;
                        // Any other extension first looks for a printer, taking the first one in
                        // Printers order whose descriptor Extensions text, once lower-cased,
                        // contains ext. For example, ".pdf" matches a descriptor listing "*.pdf".
                        default:
                            {
                                IEditorPrinter editorPrinter = (from p in this.Printers
                                                                where p.FileDescriptors.Any(fd => fd.Extensions.ToLower().Contains(ext))
                                                                select p).FirstOrDefault();
                                if (editorPrinter != null)
                                {
                                    PrintDialogWindow.ShowPrintDialog(Application.Current.MainWindow, filePath, editorPrinter);
                                }
                                else
                                {
                                    // Reached when no printer claims the extension, for example a
                                    // type-editor save format. The model save gets ActiveModel as
                                    // it is at that moment.
                                    Services.Model.Save(this.ActiveModel, filePath);
                                }
                                break;
                            }
                    }
                }
                return Observable.Return(Unit.Default);
            });
        }
    }
}
