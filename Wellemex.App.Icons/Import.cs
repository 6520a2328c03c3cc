/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Import : IconBase
    {
        static Import()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Import), new FrameworkPropertyMetadata(typeof(Import)));
        }
    }
}
