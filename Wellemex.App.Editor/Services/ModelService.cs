/*
 * Keeps the list of open NativeModel instances and publishes it through Models after each change.
 * Load checks the file, builds a model of the requested type, loads it and adds it, then asks the
 * user whether to open any linked files. Save writes the model and records the save in SaveHistory
 * and in an optional log file. It then resets the model's history, adopts the new path and offers
 * to save the linked files. The linked-file steps run as tasks passed to the Await extension, and
 * their exceptions are logged without an alert. Other services are resolved through the Splat
 * locator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Translations;
using ReactiveUI;
using Splat;
using Wellemex.App.Editor.Extensions;


namespace Wellemex.App.Editor.Services
{
    public class ModelService : IModelService
    {
        private readonly ILogService logService;
        /// <summary>
        /// Set by SetSaveLogFile; while null or empty, NotifyModelSaved writes no log file.
        /// </summary>
        private string _saveLogFilePath;
        /// <summary>
        /// True recreates the log file on each save, so it holds only the last target; false
        /// appends one line per save.
        /// </summary>
        private bool _logOnlyLastSave = true;
        private List<NativeModel> _models;

        /// <summary>
        /// Each OnNext sends the _models list itself, not a copy, so subscribers also see later
        /// changes to it.
        /// </summary>
        public Subject<IEnumerable<NativeModel>> Models { get; }

        public Interaction<IEnumerable<NativeModel>, bool> CloseRequestInteraction { get; }


        public IObservable<IEnumerable<NativeModel>> GetModels()
        {
            // Emits the current list reference once and then completes.
            return Observable.Return(_models);
        }

        public IEnumerable<NativeModel> GetModelsSync()
        {
            return _models;
        }



        public ModelService()
        {
            this.logService = Locator.Current.GetService<ILogService>();

            this.Models = new Subject<IEnumerable<NativeModel>>();
            this._models = new List<NativeModel>();
            this.CloseRequestInteraction = new Interaction<IEnumerable<NativeModel>, bool>();
        }

        /// <summary>
        /// Returns null after an error alert if the file is missing or model.Load returns false; in
        /// that case nothing is added.
        /// </summary>
        public T Load<T>(string file, bool readOnly = false) where T : NativeModel, new()
        {
            if (!File.Exists(file))
            {
                logService.LogError(this, TranslationSource.Instance["FilesNotExists"] + " " + file,
                    true);
                return null;
            }

            // IsReadOnly is set before Load runs.
            var model = new T {IsReadOnly = readOnly};

            model.SetFilePath(file);

            model.SetFileName(Path.GetFileName(file));

            if (!model.Load(file))
            {
                logService.LogError(this, TranslationSource.Instance["CouldntReadFile"] + " " + file,
                    true);
                return null;
            }

            // The model is added and published before linked files are offered, so it is already
            // in the list while the user answers.
            _models.Add(model);

            this.Models.OnNext(this._models);

            // Load itself is synchronous; the linked-file task goes to Await with a callback that
            // logs any exception without an alert.
            this.HandleBindedFilesLoad(model)
                .Await(continueOnCapturedContext: true,
                    exception: (exception) => logService.LogError(this, exception.ToLogMessageString(), false));

            return model;
        }

        /// <summary>
        /// Only acts if modelFilePath exists: it pushes that path to the file dialog service as if
        /// it had been picked, and records the save. Otherwise it returns false and does nothing.
        /// </summary>
        public bool ImportModelFile(string sourceFilePath, string modelFilePath)
        {

            if (File.Exists(modelFilePath))
            {
                var fileDialogService = ServicesHandler.GetService<IFileDialogService>();
                fileDialogService.File.OnNext(modelFilePath);
                fileDialogService.Files.OnNext(new[] {modelFilePath});

                this.NotifyModelSaved(sourceFilePath, modelFilePath);

                return true;
            }

            return false;
        }



        public bool Save(NativeModel model)
        {
            // Saves to the model's current path.
            return Save(model, model.FilePath);
        }

        public bool Save(NativeModel model, string filename)
        {
            bool success = false;

            // A null or empty filename leaves success false, so an error alert is logged.
            if (!string.IsNullOrEmpty(filename))
            {
                // Turned into a full path, so SaveHistory, the log file and the model's stored
                // path all get an absolute path; for example, a.x becomes a.x in the current
                // directory.
                filename = Path.GetFullPath(filename);

                try
                {
                    // Any exception from model.Save counts as a failed save.
                    success = model.Save(filename);
                }
                catch
                {
                    success = false;
                }
            }

            if (!success)
            {
                logService.LogError(this, TranslationSource.Instance[Texts.CouldntWriteFile] + " " + filename, true);
            }
            else
            {
                try
                {
                    // This runs before SetFilePath below, so the model's old path is recorded as
                    // the source. A failure here is only logged, and the save still counts as a
                    // success.
                    this.NotifyModelSaved(model.FilePath, filename);
                }
                catch (Exception e)
                {
                    this.logService.LogError(this, e.ToLogMessageString(), false);
                }

                model.ResetHistory();

                model.SetFilePath(filename);
                model.SetFileName(Path.GetFileName(filename));

                // Runs after the new path is set, because the copy target for linked files is
                // derived from model.FilePath.
                this.HandleBindedFilesSave(model)
                    .Await(continueOnCapturedContext: true,
                        exception: (exception) => logService.LogError(this, exception.ToLogMessageString(), false));
            }

            return success;
        }

        public int Count()
        {
            // _models is set in the constructor, so this only matters if it is later replaced.
            if (this._models == null)
            {
                return 0;
            }
            
            return this._models.Count;
        }

        public void Add(NativeModel model)
        {
            this._models.Add(model);

            this.Models.OnNext(this._models);
        }

        public void Clear()
        {
            this._models.Clear();

            this.Models.OnNext(this._models);
        }

        /// <summary>
        /// Deletes any existing file at the path straight away. It returns false for an empty path.
        /// If the delete throws, the error is logged and the previous settings are kept.
        /// </summary>
        public bool SetSaveLogFile(string logFilePath, bool onlyLastSave)
        {
            if (!string.IsNullOrEmpty(logFilePath))
            {
                logFilePath = Path.GetFullPath(logFilePath);

                try
                {
                    if (File.Exists(logFilePath))
                    {
                        File.Delete(logFilePath);
                    }

                    this._saveLogFilePath = logFilePath;
                    this._logOnlyLastSave = onlyLastSave;

                    return true;
                }
                catch (Exception e)
                {
                    this.logService.LogError(this, e.ToLogMessageString(), false);
                }
            }

            return false;
        }

        /// <summary>
        /// Also disposes the model. It always emits true, even if the model was not in the list.
        /// </summary>
        public IObservable<bool> Remove(NativeModel model)
        {
            this._models.Remove(model);

            model.Dispose();

            this.Models.OnNext(this._models);

            return Observable.Return(true);
        }


        public IObservable<bool> RequestClose(params NativeModel[] models)
        {
            // The models are passed to the interaction, and the result comes from whichever
            // handler answers it.
            return this.CloseRequestInteraction.Handle(models);
        }

        private void NotifyModelSaved(string sourceFilePath, string targetFilePath)
        {
            // A SaveHistory entry is added on every call; a null source is stored as an empty
            // string.
            Wellemex.App.Editor.Interops.SaveHistory.Add(new Editor.Interops.SaveData
            {
                SrcFile    = sourceFilePath           ?? string.Empty,
                TargetFile = targetFilePath
            });


            if (!string.IsNullOrEmpty(this._saveLogFilePath) && !string.IsNullOrEmpty(targetFilePath))
            {
                // Create truncates the file, so it ends up holding only the latest target path;
                // Append adds one path per line.
                var fileMode = this._logOnlyLastSave ? FileMode.Create : FileMode.Append;

                using (var fStream = File.Open(this._saveLogFilePath, fileMode))
                {
                    using (var streamWriter = new StreamWriter(fStream))
                    {
                        streamWriter.WriteLine(targetFilePath);
                    }
                }
            }
        }

        private async Task HandleBindedFilesLoad(NativeModel model)
        {
            // Only runs when LookForBindedFiles returns true. Each linked file is asked about
            // separately, and a yes pushes its path to the file dialog service, as ImportModelFile
            // does.
            if (model != null && model.LookForBindedFiles())
            {
                var fileDialogSvc = ServicesHandler.GetService<IFileDialogService>();
                var userNotificationSvc = ServicesHandler.GetService<IUserInteractionService>();

                //  for each linked file found
                foreach (var bindedFile in model.BindedFiles)
                {
                    //  ask user to confirm loading it too
                    var userInteractionReq =
                        new UserInteractionDialogRequest(UserInteractionDialogRequest.REQUEST_TYPE.YES_NO,
                            "[Fichero vinculado encontrado]", $"El fichero {bindedFile} está vinculado a {model.FileName}. ¿Desea cargarlo también?");
                    if (await userNotificationSvc.ShowUserDialog(userInteractionReq))
                    {
                        fileDialogSvc.File.OnNext(bindedFile);
                        fileDialogSvc.Files.OnNext(new[]{bindedFile});
                    }
                }
            }
        }

        private async Task HandleBindedFilesSave(NativeModel model)
        {
            if (model == null)
            {
                return;
            }

            if (model.BindedFiles == null || !model.BindedFiles.Any())
            {
                return;
            }

            var fileDialogSvc       = ServicesHandler.GetService<IFileDialogService>();
            var userNotificationSvc = ServicesHandler.GetService<IUserInteractionService>();

            //  for each linked file
            foreach (var bindedFile in model.BindedFiles)
            {
                //  ask user to confirm saving it too
                var userInteractionReq =
                    new UserInteractionDialogRequest(UserInteractionDialogRequest.REQUEST_TYPE.YES_NO,
                        "[Fichero vinculado encontrado]", $"El fichero {bindedFile} está vinculado a {model.FileName}. ¿Desea guardarlo también?");
                // A no ends the whole loop, so the remaining linked files are not asked about.
                if (!await userNotificationSvc.ShowUserDialog(userInteractionReq))
                {
                    return;
                }



                //  check it it's already opened
                var bindedModel = this._models.FirstOrDefault(m => m.FilePath == bindedFile);

                if (bindedModel != null)
                {
                    //  if opened
                    //  recall save
                    this.Save(bindedModel);
                }
                else
                {
                    //  if not openned we can't save with a file dialog and lose binded status, to avoid recursive calls
                    
                    //  just create and copy the file
                    var ext    = Path.GetExtension(bindedFile);
                    // The copy takes the saved model's folder and base name with the linked file's
                    // extension; for example, saving part.abc in C:\w with a linked D:\o\old.xyz
                    // gives C:\w\part.xyz.
                    var folder = Path.GetDirectoryName(model.FilePath) ?? String.Empty;
                    if (String.IsNullOrEmpty(folder))
                    {
                        // Used when the model's path has no directory part.
                        folder = Environment.CurrentDirectory;
                    }
                    var newFilename = $"{Path.Combine(folder, Path.GetFileNameWithoutExtension(model.FilePath))}{ext}";

                    try
                    {
                        // An existing target file is overwritten; a linked file that already has
                        // the target name is kept as it is.
                        if (!string.Equals(Path.GetFullPath(bindedFile), newFilename, StringComparison.OrdinalIgnoreCase))
                            File.Copy(bindedFile, newFilename, true);
                    }
                    catch (Exception e)
                    {
                        // A failed copy is reported with an alert, and the exception details are
                        // logged without one.
                        logService.LogError(this, TranslationSource.Instance[Texts.CouldntWriteFile] + " " + newFilename, true);
                        logService.LogError(this, e.ToLogMessageString(), false);
                    }
                }
            }
        }
    }
}
