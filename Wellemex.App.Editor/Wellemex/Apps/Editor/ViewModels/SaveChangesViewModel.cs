/*
 * Drives a save-changes prompt for one NativeModel. Save removes the model and raises Close with
 * true only after Services.Model.Save returns true. CloseCommand removes the model without saving
 * and raises Close with true once removal emits. Cancel raises Close with false, and the key
 * shortcut raises it with true. SelectPath only stores a chosen file path on the model and leaves
 * the prompt open.
 */
using System;
using Wellemex.App.Editor;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.ViewModels;
using ReactiveUI;
using Splat;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class SaveChangesViewModel : ViewModelBase
    {
        /// <summary>
        /// The flag is true for save, discard and the key shortcut, and false only for cancel.
        /// </summary>
        public event EventHandler<bool> Close;

        public NativeModel Model { get; set; }

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> KeyCloseCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> SaveCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> CancelCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> CloseCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> SelectPath { get; }

        public SaveChangesViewModel()
        {
            KeyCloseCommand = ReactiveCommand.Create(() => OnClose(true));
            CancelCommand = ReactiveCommand.Create(() => OnClose(false));
            SaveCommand =
                ReactiveCommand.Create(() =>
                {
                    // The model is removed and the prompt closed only after a successful save; after
                    // a failure the prompt stays open.
                    if (Services.Model.Save(Model))
                    {
                        Services.Model.Remove(Model);
                        OnClose(true);
                    }
                });

            // Close is raised from the subscription, so the prompt closes only after the
            // observable returned by Remove emits.
            CloseCommand = ReactiveCommand.Create(() => { Services.Model.Remove(Model).Subscribe(p => OnClose(true)); });
            // Model.FileName is read here, so Model must be set before this runs. The dialog also
            // offers the editor's save descriptors.
            SelectPath = ReactiveCommand.Create(() => {
                 Locator.Current.GetService<IFileDialogService>()
                     .SaveFileDialog(Model.FileName,
                         Services.TypeEditor.FileSaveDescriptors
                     )
                 .Subscribe(path =>
                 {
                     Model.SetFilePath(path);
                 });
                 });

        }

        protected virtual void OnClose(bool e)
        {
            // The null-conditional call does nothing when no handler is attached.
            Close?.Invoke(this, e);
        }
    }
}
