/*
 * Template-only icon control: the static constructor keys its default style to this type, not
 * IconBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class NextDoubleArrow : IconBase
    {
        static NextDoubleArrow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NextDoubleArrow), new FrameworkPropertyMetadata(typeof(NextDoubleArrow)));
        }
    }
}
