/*
 * Icon control with no members of its own; its static constructor makes WPF look up the default
 * style keyed to this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Add : IconBase
    {
        static Add()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Add), new FrameworkPropertyMetadata(typeof(Add)));
        }
    }
}
