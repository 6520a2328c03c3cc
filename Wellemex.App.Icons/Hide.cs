/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Hide : IconBase
    {
        static Hide()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Hide), new FrameworkPropertyMetadata(typeof(Hide)));
        }
    }
}
