/*
 * Icon control with no behaviour of its own; the static constructor makes WPF look up the default
 * style keyed by this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class BlankFile : IconBase
    {
        static BlankFile()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BlankFile), new FrameworkPropertyMetadata(typeof(BlankFile)));
        }
    }
}
