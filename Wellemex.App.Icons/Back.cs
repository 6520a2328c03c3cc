/*
 * Icon control that inherits everything from IconBase and only redirects default style lookup to
 * its own type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Back : IconBase
    {
        static Back()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Back), new FrameworkPropertyMetadata(typeof(Back)));
        }
    }
}
