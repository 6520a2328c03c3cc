/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Export : IconBase
    {
        static Export()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Export), new FrameworkPropertyMetadata(typeof(Export)));
        }
    }
}
