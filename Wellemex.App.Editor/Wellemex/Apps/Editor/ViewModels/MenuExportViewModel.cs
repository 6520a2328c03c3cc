/*
 * Backs an export menu that saves the current drawing as DXF or the current canvas as a JPG image.
 * Each command opens a save dialog with a default file name and runs the export once a path
 * arrives from the dialog observable. HasEntities and Canvas follow CAD service streams and decide
 * when each command can run.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.ViewModels;
using Wellemex.App.Translations;
using Wellemex.Apps.Services;
using Wellemex.Cad;
using Wellemex.Cad.Command.Exports;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuExportViewModel : ViewModelBase
    {
        readonly bool ignorePlotting;
        readonly ICadCanvas ignorePlot;

        /// <summary>
        /// An empty or null ExportFilename falls back to "Drawing", giving "Drawing.dxf" or
        /// "Drawing.jpg".
        /// </summary>
        private string NormalizedExportFilename => string.IsNullOrEmpty(ExportFilename) ? "Drawing" : ExportFilename;

        public string ExportFilename { get; set; }
        public ReactiveCommand<Unit, Unit> ExportDxfCommand { get; }
        public ReactiveCommand<Unit, Unit> TakeScreenShotCommand { get; }

        [ObservableAsProperty] private bool HasEntities { get; }
        [ObservableAsProperty] private ICadCanvas Canvas { get; }

        public MenuExportViewModel()
        {
            var fileDialogService = Splat.Locator.Current.GetService<IFileDialogService>();

            // ToPropertyEx feeds the ObservableAsProperty members, which then track the streams.
            Services.Cad.CurrentHasEntities.ToPropertyEx(this, x => x.HasEntities);
            Services.Cad.Canvas.Current.ToPropertyEx(this, x => x.Canvas);
            
            ExportDxfCommand = ReactiveCommand.Create(() => 
                {
                    fileDialogService.SaveFileDialog(NormalizedExportFilename + ".dxf", 
                        new FileDescriptor { Description = TranslationSource.Instance["SaveAsDxf"], Extensions = ".dxf" })
                        .Subscribe(path =>
                        {
                            // Export runs as a CAD command with the chosen path as its parameter.
                            Services.Cad.ExecuteCommand(new ExportDxfCommand(), new ExportDxfCommandParameters(path));
                        });
                },
                this.WhenAny(x => x.HasEntities, v => v.Value));
            TakeScreenShotCommand = ReactiveCommand.Create(() => 
                {
                    fileDialogService.SaveFileDialog(NormalizedExportFilename + ".jpg", 
                        new FileDescriptor { Description = TranslationSource.Instance["SaveAsJpg"], Extensions = ".jpg" })
                        .Subscribe(path =>
                        {
                            // Canvas is read when the path arrives, not when the command started.
                            Canvas.SaveAsImg(true, path);
                        });
                },
                this.WhenAny(x => x.Canvas, c => c.Value != null));
        }
    };
}
