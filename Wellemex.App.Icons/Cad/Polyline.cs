/*
 * Template-only icon control: the static constructor keys its default style to this type, not
 * IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class Polyline : IconBase
    {
        static Polyline()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Polyline), new FrameworkPropertyMetadata(typeof(Polyline)));
        }
    }
}
