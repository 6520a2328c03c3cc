/*
 * Icon control with no members; the static constructor redirects default style lookup to this
 * type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Next : IconBase
    {
        static Next()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Next), new FrameworkPropertyMetadata(typeof(Next)));
        }
    }
}
