/*
 * Declares file picking. The open dialog calls return an observable of Unit, and the service also
 * exposes the File, Files and FilesReadOnly Subjects. The save dialog returns its path as an
 * observable, and the Sync forms return strings directly.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface IFileDialogService
    {
        Subject<string[]> Files { get; }
        Subject<string> File { get; }
        Subject<string[]> FilesReadOnly { get; }

        IObservable<Unit> OpenFilesDialog(params FileDescriptor[] descriptors);
        IObservable<Unit> OpenFileDialog(params FileDescriptor[] descriptors);
        IObservable<string> SaveFileDialog(string fileName, params FileDescriptor[] descriptors);

        void ResetFiles();

        void SetFile(string path, bool readOnly = false);
        /// <summary>
        /// The Set methods take paths directly, with params accepting any number.
        /// </summary>
        void SetFiles(params string[] paths);
        void SetFilesReadOnly(params string[] paths);
        void SetFixedOutputFolder(string outputFolder, bool forceOutputFolder);

        string OpenFileDialogSync(params FileDescriptor[] descriptors);
        string SaveFileDialogSync(string filename, params FileDescriptor[] descriptors);
    }
}
