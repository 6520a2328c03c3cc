/*
 * Icon control with no members; the static constructor redirects default style lookup to this
 * type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Last: IconBase
    {
        static Last()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Last), new FrameworkPropertyMetadata(typeof(Last)));
        }
    }
}
