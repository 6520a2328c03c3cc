/*
 * Style-only icon control; the static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons.SuperElevation
{
    public class Invert : IconBase
    {
        static Invert()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Invert), new FrameworkPropertyMetadata(typeof(Invert)));
        }
    }
}
