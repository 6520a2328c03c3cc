using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Progress;
using Wellemex.App.Editor.Services;
using Wellemex.App.Translations;

namespace Wellemex.App.Editor.Points
{
    /// <summary>
    /// The way from a file name to the document service that opens it: the command line's files and
    /// those of the open-file screen pass through the file dialog service's subjects. No WPF type is
    /// used here.
    /// </summary>
    public static class PointCloudFiles
    {
        /// <summary>
        /// Hands the command line's files to the file dialog service, as the open-file screen hands
        /// its choice.
        /// </summary>
        public static void Push(IFileDialogService dialogs, string filePath, string[] filePaths, string[] readOnlyPaths)
        {
            if (!string.IsNullOrEmpty(filePath))
                dialogs.SetFile(filePath);
            if (filePaths.Any())
                dialogs.SetFiles(filePaths);
            if (readOnlyPaths.Any())
                dialogs.SetFilesReadOnly(readOnlyPaths);
        }

        /// <summary>
        /// Opens each group of files pushed through Files or FilesReadOnly, one group after the
        /// other, and gives how many of each were opened. A point-cloud document is never written
        /// back on its own, so read-only files open alike.
        /// </summary>
        public static IObservable<int> Follow(IFileDialogService dialogs, IProgressNotifier progress = null)
        {
            return dialogs.Files.Merge(dialogs.FilesReadOnly)
                .Select(paths => Observable.FromAsync(() => Open(paths, progress)))
                .Concat();
        }

        /// <summary>
        /// Opens each .lns file with the LNS service and each .trs file with the TRS service, which
        /// keep it as their current document; the other service's document is let go first, so the
        /// one kept is the one shown. Any other file or a failed read is reported. Returns
        /// how many were opened. Files are read off the caller's thread; the loader and the progress
        /// are told on it.
        /// </summary>
        public static async Task<int> Open(IEnumerable<string> paths, IProgressNotifier progress = null)
        {
            // An empty group is what ResetFiles pushes.
            var files = paths.Where(p => !string.IsNullOrEmpty(p)).ToArray();
            if (files.Length == 0)
                return 0;

            var loader = ServicesHandler.GetService<ILoaderService>();
            loader.Start();
            progress?.Initialize(true, files.Length);
            var opened = 0;
            try
            {
                foreach (var path in files)
                {
                    if (await Task.Run(() => OpenOne(path)))
                        opened++;
                    else
                        ServicesHandler.GetService<ILogService>().LogError(typeof(PointCloudFiles), TranslationSource.Instance["CouldntReadFile"] + " " + path, true);
                    progress?.Iteration();
                }
            }
            finally
            {
                loader.Stop();
            }
            return opened;
        }

        private static bool OpenOne(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case FileExtension.ProfileCloud:
                    ServicesHandler.GetService<ITrsService>().Clear();
                    var lns = ServicesHandler.GetService<ILnsService>();
                    lns.BeginLnsRead();
                    try
                    {
                        return lns.SetCurrent(path);
                    }
                    finally
                    {
                        lns.EndLnsRead();
                    }
                case FileExtension.CrossSectionCloud:
                    ServicesHandler.GetService<ILnsService>().Clear();
                    return ServicesHandler.GetService<ITrsService>().SetCurrent(path);
                default:
                    return false;
            }
        }
    }
}
