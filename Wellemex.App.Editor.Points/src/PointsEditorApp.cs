using System;
using System.Windows;
using Wellemex.App.Editor.Args;

namespace Wellemex.App.Editor.Points
{
    /// <summary>
    /// The editor of the point-cloud documents (.lns profiles, .trs cross sections): the editor type
    /// whose open list TypeEditorService gives as the point clouds. Call:
    /// Wellemex.App.Editor.Points.exe [options] [file.lns|file.trs ...]
    /// </summary>
    public class PointsEditorApp : EditorApplication
    {
        /// <summary>
        /// The option table is handed in, so its parsed values stay readable after start-up.
        /// </summary>
        public PointsEditorApp() : base(TypeEditor.SECTION_CLOUD, false, EditorArgs.Args)
        {
            ShutdownMode = ShutdownMode.OnMainWindowClose;
        }

        /// <summary>
        /// True when a host started the editor over its pipe (option 13); the host then decides
        /// when the editor quits.
        /// </summary>
        public bool Hosted => _editorArgs[13].Defined;

        [STAThread]
        public static void Main()
        {
            new PointsEditorApp().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var window = new MainWindow(Hosted);
            MainWindow = window;
            if (!Interops.SkipMainWindowShow)
                window.Show();
            window.Open(FilePath, FilePaths, FilePathsReadOnly);
        }
    }
}
