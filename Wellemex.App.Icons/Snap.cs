/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Snap : IconBase
    {
        static Snap()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Snap), new FrameworkPropertyMetadata(typeof(Snap)));
        }
    }
}
