/*
 * Icon control with no members; the static constructor redirects default style lookup to this
 * type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Line : IconBase
    {
        static Line()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Line), new FrameworkPropertyMetadata(typeof(Line)));
        }
    }
}
