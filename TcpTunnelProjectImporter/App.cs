using System;
using System.Runtime.CompilerServices;
using System.Windows;
using TcpTunnelManager.Core.Args;
using TcpTunnelManager.Core.Formats;
using TcpTunnelProjectImporter.Args;
using TcpTunnelProjectImporter.LandXmlImporter;
using TcpTunnelProjectImporter.Services;
using TcpTunnelProjectImporter.TxlImporter;

[assembly: InternalsVisibleTo("Wellemex.Tests")]

namespace TcpTunnelProjectImporter
{
    /// <summary>
    /// The importer program. Call: TcpTunnelProjectImporter.exe [--language xx] [folder\Project.prj]
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The positional command-line arguments; the first may name the project to write.
        /// </summary>
        public static string[] InvokationArgs { get; private set; } = new string[0];

        [STAThread]
        public static void Main(string[] args)
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            try
            {
                InvokationArgs = CommandLine.Read(e.Args, ImporterCliArgs.Options, ImporterCliArgs.OptionPositions.Lang);
            }
            catch (Exception ex)
            {
                // A wrong command line is reported and ends the program, with no window.
                AlertService.Error(ex.Message);
                Shutdown(1);
                return;
            }
            FormatDatabase.Register(new LandXmlImport());
            FormatDatabase.Register(new TxlImport());
            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
