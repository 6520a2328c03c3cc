/*
 * Shows or hides the open-file menu button and runs the open command, choosing the dialog when the
 * command runs. Visibility and SingleFile are read from the shared Services once, in the
 * constructor. The command is enabled only while the CAD layer reports no command in progress.
 * When the menu cannot open files, the command completes at once without showing a dialog.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.ViewModels;
using Wellemex.App.Icons.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuOpenFileViewModel : ViewModelBase
    {
        private readonly bool canOpen;

        private Visibility buttonVisibility;

        private bool singleFile;

        /// <summary>
        /// Turns Services.Cad.CurrentInCommand into the InCommand property; it is assigned only at
        /// the end of the constructor.
        /// </summary>
        private ObservableAsPropertyHelper<bool> inCommandHelper;

        [Reactive]
        public Visibility ButtonVisibility
        {
            get
            {
                return this.buttonVisibility;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.buttonVisibility, value);
            }
        }

        [Reactive]
        public bool SingleFile
        {
            get
            {
                return this.singleFile;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.singleFile, value);
            }
        }

        public ReactiveCommand<Unit, Unit> LoadFileCommand { get; }

        /// <summary>
        /// Reads false while the helper is still null, so the command starts out enabled.
        /// </summary>
        [ObservableAsProperty]
        private bool InCommand => inCommandHelper?.Value ?? false;

        public MenuOpenFileViewModel()
        {
            this.ButtonVisibility = ((!Services.Menu.CanOpenFiles) ? Visibility.Collapsed : Visibility.Visible);
            IFileDialogService fileDialogService = Locator.Current.GetService<IFileDialogService>();
            this.SingleFile = Services.TypeEditor.SingleFile;
            // SingleFile is read each time the command runs, so a later change switches between
            // the multi-file and single-file dialog. CanOpenFiles is also checked again at run
            // time, not only when the button's visibility is set.
            this.LoadFileCommand = ReactiveCommand.CreateFromObservable<Unit, Unit>(x => (!Services.Menu.CanOpenFiles) ? Observable.Return(Unit.Default) : ((!SingleFile) ? fileDialogService.OpenFilesDialog(Services.TypeEditor.FileDescriptors) : fileDialogService.OpenFileDialog(Services.TypeEditor.FileDescriptors)), this.WhenAny(x => x.InCommand, c => !c.Value));
            inCommandHelper = Services.Cad.CurrentInCommand.ToPropertyEx(this, x => x.InCommand);
        }
    }
}
