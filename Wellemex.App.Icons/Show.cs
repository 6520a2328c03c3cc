/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Show : IconBase
    {
        static Show()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Show), new FrameworkPropertyMetadata(typeof(Show)));
        }
    }
}
