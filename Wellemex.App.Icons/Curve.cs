/*
 * Icon control with no members; the static constructor redirects default style lookup to this
 * type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Curve : IconBase
    {
        static Curve()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Curve), new FrameworkPropertyMetadata(typeof(Curve)));
        }
    }
}
