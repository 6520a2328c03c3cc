/*
 * Template-only icon control: the static constructor keys its default style to this type, not
 * IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Clothoid : IconBase
    {
        static Clothoid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Clothoid), new FrameworkPropertyMetadata(typeof(Clothoid)));
        }

    }
}
