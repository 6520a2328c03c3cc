/*
 * Style-only icon control, whose look comes from the default style keyed to its own type.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Azimut : IconBase
    {
        static Azimut()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Azimut), new FrameworkPropertyMetadata(typeof(Azimut)));
        }
    }
}
