using Wellemex.App.Editor.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;

namespace Wellemex.App.Editor.Services
{
    /// <summary>
    /// Opens file dialogs and hold the selected files to provide opened files to be loaded.
    /// </summary>
    public class FileDialogService : IFileDialogService
    {
        private string _fixedOutputFolder;
        private bool _forceOutputFolder;

        /// <summary>
        /// Contains the selected files in the last open action.
        /// </summary>
        public Subject<string[]> Files { get; }
        /// <summary>
        /// Receives each single path; SetFiles pushes one value per path, so a subscriber sees
        /// several in a row.
        /// </summary>
        public Subject<string> File { get; }

        /// <summary>
        /// Fed only by SetFile with readOnly set and by SetFilesReadOnly, never by a dialog.
        /// </summary>
        public Subject<string[]> FilesReadOnly { get; }


        /// <summary>
        /// Instanciate a new service to open files.
        /// </summary>
        public FileDialogService()
        {
            // Plain subjects replay nothing, so subscribers attached after a push miss that value.
            Files = new Subject<string[]>();
            File = new Subject<string>();
            FilesReadOnly = new Subject<string[]>();
        }

        /// <summary>
        /// Open a file dialog to select multiple files, update <see cref="Files"/>
        /// subject with the files selected if exists.
        /// </summary>
        /// <returns>The observable result is always <see cref="Unit.Default"/>.</returns>
        public IObservable<Unit> OpenFilesDialog(params FileDescriptor[] descriptors)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = true,
                Filter = GetFilterString(descriptors, true)
            };
            // A cancelled dialog pushes nothing.
            if (dlg.ShowDialog() == true)
                Files.OnNext(dlg.FileNames);

            // The dialog is modal and has already finished, so the returned observable only
            // signals completion.
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> OpenFileDialog(params FileDescriptor[] descriptors)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = false,
                Filter = GetFilterString(descriptors, true)
            };
            if (dlg.ShowDialog() == true)
            {
                // Files receives a one-element array before File receives the same path.
                Files.OnNext(dlg.FileNames);
                File.OnNext(dlg.FileName);
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<string> SaveFileDialog(string fileName, params FileDescriptor[] descriptors)
        {
            // The dialog runs right away on this call, not when the observable is subscribed.
            return Observable.Return(SaveFileDialogSync(fileName, descriptors));
        }

        /// <summary>
        /// Empty <see cref="Files"/> sending an empty array.
        /// </summary>
        public void ResetFiles()
        {
            // An empty array and an empty string tell subscribers the selection was cleared.
            Files.OnNext(new string[0]);
            File.OnNext("");
        }

        /// <summary>
        /// Default to single file open dialog result in using predefined files.
        /// </summary>
        public void SetFile(string path, bool readOnly = false)
        {
            // A read-only path goes only to FilesReadOnly; File is left untouched.
            if (readOnly)
            {
                FilesReadOnly.OnNext(new string[] { path });
            }
            else
            {
                Files.OnNext(new string[] { path });
                File.OnNext(path);
            }
        }

        public void SetFiles(params string[] paths)
        {
            Files.OnNext(paths);
            foreach (var path in paths)
            {
                File.OnNext(path);
            }
        }

        public void SetFilesReadOnly(params string[] paths)
        {
            FilesReadOnly.OnNext(paths);
        }

        public void SetFixedOutputFolder(string outputFolder, bool forceOutputFolder)
        {
            _fixedOutputFolder = outputFolder;
            _forceOutputFolder = forceOutputFolder;
        }

        /// <summary>
        /// Synchronously open a file dialog to select a single file, return
        /// selected file if exists; otherwise null.
        /// </summary>
        public string OpenFileDialogSync(params FileDescriptor[] descriptors)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = false,
                Filter = GetFilterString(descriptors, true)
            };
            if (dlg.ShowDialog() == true)
                return dlg.FileName;
            return null;
        }

        /// <summary>
        /// Synchronously open a file dialog to save, return selected file if
        /// exists; otherwise null.
        /// </summary>
        public string SaveFileDialogSync(string filename, params FileDescriptor[] descriptors)
        {
            bool forceFileSaveInFixedOutputFolder = false;
            string initialDirectory = null;
            // The fixed folder counts only when it still exists; otherwise the dialog starts next
            // to the given file and nothing is forced.
            if (!string.IsNullOrEmpty(_fixedOutputFolder) && Directory.Exists(_fixedOutputFolder))
            {
                initialDirectory = _fixedOutputFolder;
                forceFileSaveInFixedOutputFolder = _forceOutputFolder;
            }
            else
            {
                initialDirectory = string.IsNullOrEmpty(filename) ? null : Path.GetDirectoryName(filename);
            }

            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                DefaultExt = string.IsNullOrEmpty(filename) ? null : "*" + Path.GetExtension(filename),
                FileName = string.IsNullOrEmpty(filename) ? "" : Path.GetFileName(filename),
                InitialDirectory = initialDirectory,
                Filter = GetFilterString(descriptors, false)
            };
            // The handler is attached only when forcing applies.
            if (forceFileSaveInFixedOutputFolder)
            {
                dlg.FileOk += OnFileOk_ForceFileSaveInFixedOutputFolder;
            }
            bool? isSucceed = dlg.ShowDialog(Application.Current.MainWindow);
            // Detached unconditionally, which is harmless when it was never attached, so a handler
            // never stays on the dialog.
            dlg.FileOk -= OnFileOk_ForceFileSaveInFixedOutputFolder;

            // A cancel returns "", not the null that the summary describes.
            return isSucceed != null && (bool)isSucceed ? dlg.FileName : "";
        }

        private void OnFileOk_ForceFileSaveInFixedOutputFolder(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (sender is Microsoft.Win32.SaveFileDialog saveFileDialog)
            {
                // The chosen file's folder is compared with the fixed folder, ignoring case, as
                // the exact string. A subfolder or a trailing separator on the fixed folder
                // therefore does not match.
                if (Path.GetDirectoryName(saveFileDialog.FileName).ToLower() != _fixedOutputFolder.ToLower())
                {
                    MessageBox.Show(Wellemex.App.Translations.TranslationSource.Instance["FileMustBeSavedInFolder"] + ": " +
                                        _fixedOutputFolder,
                                    Wellemex.App.Translations.TranslationSource.Instance["Error"],
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Hand);

                    // Cancelling FileOk keeps the dialog open so the user can choose again.
                    e.Cancel = true;
                }
            }
        }


        /// <summary>
        /// Build a filter string contains all protocol from <paramref name="descriptors"/>.
        /// </summary>
        /// <param name="descriptors">List of protocol descriptors to build filter from.</param>
        /// <param name="includeGlobal">Does it includes Global selection, matching all files from all
        /// <see cref="FileDescriptor.Extensions"/>.</param>
        /// <returns>All descriptors, and global (if enabled) filter.</returns>
        private string GetFilterString(FileDescriptor[] descriptors, bool includeGlobal)
        {
            // The combined entry appears only when there are at least two descriptors. A single
            // descriptor already covers every type.
            var filters = includeGlobal && descriptors.Length > 1 ? GetGlobalFilter(descriptors) : string.Empty;

            foreach (FileDescriptor descriptor in descriptors)
            {
                // Entries are joined with "|", and each descriptor's string is expected to hold
                // its own label|pattern pair.
                if (filters.Length > 0)
                    filters += "|" + descriptor;
                else
                    filters = descriptor.ToString();
            }

            return filters;
        }


        /// <summary>
        /// Build the global filter string from all <paramref name="descriptors"/>.
        /// </summary>
        /// <returns>A string with all protocol <see cref="FileDescriptor.Extensions"/> included.</returns>
        private string GetGlobalFilter(FileDescriptor[] descriptors)
        {
            // With extensions ".a" and ".b" the label is "(*.a, *.b)" and the pattern is
            // "*.a;*.b".
            string filters = "(" +
                string.Join(", ", descriptors.Select(d => "*" + d.Extensions)) + ")";
            filters += "|" + string.Join(";", descriptors.Select(d => "*" + d.Extensions));
            return filters;
        }
    }
}
