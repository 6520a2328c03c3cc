using System.Windows;
using TcpTunnelProjectImporter.ViewModels;

namespace TcpTunnelProjectImporter
{
    /// <summary>
    /// The import window: source file, target folder, the entities found and the import buttons.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new ImporterViewModel();
        }
    }
}
