/*
 * Runs the importer window. The user picks a source file, the importer for its extension lists the
 * file's entities, and the user chooses which ones to import and a target folder. Confirming
 * imports each active entity and saves a tunnel project there. A path passed on the command line
 * fixes both the target folder and the project name at startup. The importer picked in
 * SelectSourceFile is reused by ImportEntities, and CanImport requires it. A successful import
 * closes the application, and so does cancelling.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Threading.Tasks;

using TcpTunnelManager.Core;
using TcpTunnelManager.Core.Commands;
using TcpTunnelManager.Core.Formats;
using TcpTunnelManager.Core.SystemDialogs;
using TcpTunnelManager.Translations;

using TcpTunnelProjectImporter.Services;

namespace TcpTunnelProjectImporter.ViewModels
{
    public class ImporterViewModel : ViewModelBase
    {

        private string _SourceFile;
        public string SourceFile
        {
            get { return _SourceFile; }
            set { Set(value, ref _SourceFile); }
        }

        private string _TargetPath;
        public string TargetPath
        {
            get { return _TargetPath; }
            set { Set(value, ref _TargetPath); }
        }

        private bool _CanSetTargetPath = true;
        public bool CanSetTargetPath
        {
            get { return _CanSetTargetPath; }
            set { Set(value, ref _CanSetTargetPath); }
        }
        
        /// <summary>
        /// Set only from the command-line path; while it is null, the project takes the source
        /// file's name.
        /// </summary>
        private string ProjectFileName;

        private bool _Importing;
        public bool Importing
        {
            get { return _Importing; }
            set {
                Set(value, ref _Importing);
            }
        }

        /// <summary>
        /// Importer for the current source file's extension; it is replaced on each file pick and
        /// is null when no importer matches.
        /// </summary>
        private IImportFormat importer;

        public ObservableCollection<EntityDataViewModel> Entities { get; private set; }

        public RelayCommand SelectSourceFileCommand { get; private set; }

        public RelayCommand SelectTargetPathCommand { get; private set; }

        public RelayCommand ConfirmImportCommand { get; private set; }

        public RelayCommand CancelImportCommand { get; private set; }

        public ImporterViewModel()
        {

            Entities = new ObservableCollection<EntityDataViewModel>();

            SelectSourceFileCommand = new RelayCommand(SelectSourceFile);
            // The folder button is disabled once a command-line path has fixed the target folder.
            SelectTargetPathCommand = new RelayCommand(SelectTargetPath, (obj) => CanSetTargetPath);
            ConfirmImportCommand = new RelayCommand(ImportEntities, CanImport);
            CancelImportCommand = new RelayCommand(CancelImport);
            
            // Only the first argument is used. For example, C:\Work\Tunnel1.prj gives target
            // folder C:\Work and project name Tunnel1. If that folder does not exist, the argument
            // is ignored.
            CheckCliArgs(App.InvokationArgs);
        }

        private void CheckCliArgs (string[] args)
        {
            if (args.Any())
            {
                var path = args.FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(path))
                {
                    var dir = Path.GetDirectoryName(path);
                    if (Directory.Exists(dir))
                    {
                        TargetPath = dir;
                        CanSetTargetPath = false;
                        ProjectFileName = Path.GetFileNameWithoutExtension(path);
                    }
                }
            }
        }

        private void SelectSourceFile (object parameter)
        {
            var filter = FormatDatabase.ImportableFileFilters();
            if (string.IsNullOrEmpty(filter))
            {
                AlertService.Error(TranslationSource.Instance["NoImportableFormatsFound"]);
                return;
            }
            var path = OpenFile.GetFilename(filter);
            if (path == null)
            {
                return;
            }
            // The list is cleared before the new file is read, so a file that is rejected leaves
            // the list empty.
            Entities.Clear();
            importer = MakeImporterFromExt(Path.GetExtension(path));
            if (importer != null)
            {
                var data = importer.GetData(path);
                // A file with only unsupported entities is rejected. Otherwise every entity is
                // listed, including unsupported ones, which start unchecked.
                if (data.Any(e => !e.Unsupported))
                {
                    foreach (var entity in data)
                    {
                        Entities.Add(new EntityDataViewModel(entity));
                    }
                    SourceFile = path;
                    // A target folder that was already chosen, or fixed from the command line, is
                    // kept.
                    if (string.IsNullOrEmpty(TargetPath))
                    {
                        TargetPath = Path.GetDirectoryName(path);
                    }
                }
                else
                {
                    AlertService.Warning(TranslationSource.Instance["FileNoCompatibleEntities"]);
                    SourceFile = null;
                }
            }
            else
            {
                AlertService.Error(TranslationSource.Instance["FileNotValid"]);
            }
        }

        private void SelectTargetPath (object parameter)
        {
            var path = OpenFile.GetFolder();
            if (path == null)
            {
                return;
            }
            TargetPath = path;
        }

        private async void ImportEntities(object parameter)
        {
            bool importOk = true;
            Importing = true;
            // The imports and the save run on a worker thread so the window stays responsive, and
            // while Importing is true, CanImport returns false.
            await Task.Run(() =>
            {
                var project = MakeProject();
                foreach (var entity in Entities)
                {
                    if (entity.IsActive && !entity.Unsupported)
                    {
                        // BindEntityToProject runs before Import and stores the entity's file name
                        // on the project, so the later Save writes it into the .prj. A failure is
                        // reported and the loop goes on with the other entities.
                        if (!importer.Import(SourceFile, entity.Entity, BindEntityToProject(project, entity.Entity)))
                        {
                            AlertService.Error(TranslationSource.Instance["ImportFailed"] + ": " + entity.Name + " (" + entity.Type + ")");
                            importOk = false;
                        }
                    }
                }
                // The project files are written only if every selected entity imported.
                if (importOk)
                {
                    if (!project.Save())
                    {
                        AlertService.Error(TranslationSource.Instance["CantSaveProject"]);
                        importOk = false;
                    }
                }
            });
            // After a failure the window stays open, so the user can change the selection and try
            // again.
            Importing = false;
            if (importOk)
            {
                Application.Current.Shutdown();
            }
        }

        private bool CanImport (object parameter)
        {
            return !string.IsNullOrEmpty(SourceFile) &&
                importer != null &&
                !string.IsNullOrEmpty(TargetPath) &&
                Entities.Count > 0 &&
                !Importing;
        }

        private void CancelImport (object parameter)
        {
            Application.Current.Shutdown();
        }

        private string BindEntityToProject (TcpTunnelProject project, EntityData entity)
        {
            // For example, an alignment entity named Axis1 becomes Axis1 plus the alignment
            // extension inside ProjectFolder.
            var ext = EntityData.FileExtOfType(entity.Type);
            var filename = entity.Name + ext;
            // Other entity types get a file path but leave the project fields unchanged.
            switch (entity.Type)
            {
                case ENTITY_TYPE.ENTITY_ALIGNMENT:
                    project.AlignmentPath = filename;
                    break;

                case ENTITY_TYPE.ENTITY_VERTICAL_ALIGNMENT:
                    project.VerticalAlignmentPath = filename;
                    break;

                case ENTITY_TYPE.ENTITY_TEMPLATES:
                    project.TemplatesPath = filename;
                    break;

                case ENTITY_TYPE.ENTITY_ADVANCED_CONFIG:
                    filename = project.Name + ext; // .adv is always required to share the name of the project
                    break;
            }
            // The project fields hold only the bare file name, while the importer gets the full
            // path.
            return project.GetFilePath(filename);
        }

        private IImportFormat MakeImporterFromExt (string extension)
        {
            return FormatDatabase.GetImporterForExtension(extension);
        }

        private TcpTunnelProject MakeProject()
        {
            // The project folder is the chosen target folder, and the project files are written
            // there next to the imported entity files.
            return new TcpTunnelProject
            {
                ProjectFolder = TargetPath,
                Name = ProjectFileName ?? Path.GetFileNameWithoutExtension(SourceFile),
                Author = "Wellemex"
            };
        }

    }

}
