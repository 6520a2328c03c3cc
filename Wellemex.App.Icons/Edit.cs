/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Edit : IconBase
    {
        static Edit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Edit), new FrameworkPropertyMetadata(typeof(Edit)));
        }
    }
}
