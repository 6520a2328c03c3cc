/*
 * Style-only icon control; its name clashes with the WPF Grid panel wherever both namespaces are
 * imported.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Grid : IconBase
    {
        static Grid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Grid), new FrameworkPropertyMetadata(typeof(Grid)));
        }
    }
}
