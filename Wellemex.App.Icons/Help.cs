/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Help : IconBase
    {
        static Help()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Help), new FrameworkPropertyMetadata(typeof(Help)));
        }
    }
}
