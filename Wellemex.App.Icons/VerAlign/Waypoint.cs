/*
 * Style-only icon control; the static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons.VerAlign
{
    public class Waypoint : IconBase
    {
        static Waypoint()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Waypoint), new FrameworkPropertyMetadata(typeof(Waypoint)));
        }
    }
}
