/*
 * Style-only icon control; the static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons.HorAlign
{
    public class Reverse : IconBase
    {
        static Reverse()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Reverse), new FrameworkPropertyMetadata(typeof(Reverse)));
        }
    }
}
