/*
 * A window that holds only its XAML-defined content, which LayerTemplate opens as a modal dialog.
 */
using MahApps.Metro.Controls;


namespace Wellemex.Apps.Editor.SharedUI
{
    /// <summary>
    /// Interaction logic for LayersPropertiesWindow.xaml
    /// </summary>
    public partial class LayersPropertiesWindow : MetroWindow
    {
        public LayersPropertiesWindow()
        {
            InitializeComponent();
        }
    }
}
