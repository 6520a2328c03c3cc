/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Cloud : IconBase
    {
        static Cloud()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Cloud), new FrameworkPropertyMetadata(typeof(Cloud)));
        }
    }
}
