// Stand-in for MetroWindow of the MahApps.Metro package (not served): a Window whose background and text
// follow the current theme (ThemeManager).
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public MetroWindow()
        {
            SetResourceReference(BackgroundProperty, "WindowBackgroundBrush");
            SetResourceReference(ForegroundProperty, "BlackBrush");
        }
    }
}
