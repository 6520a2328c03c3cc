/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Save : IconBase
    {
        static Save()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Save), new FrameworkPropertyMetadata(typeof(Save)));
        }
    }
}
