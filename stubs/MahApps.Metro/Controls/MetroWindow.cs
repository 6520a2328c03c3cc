// Stand-in for MetroWindow of the MahApps.Metro package (not served): a Window whose background and text
// follow the theme that ThemeManager put in the application.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public MetroWindow()
        {
            // Without a theme in the application the window keeps the system colours.
            if (TryFindResource("WindowBackgroundBrush") == null)
                return;
            SetResourceReference(BackgroundProperty, "WindowBackgroundBrush");
            SetResourceReference(ForegroundProperty, "BlackBrush");
        }
    }
}
