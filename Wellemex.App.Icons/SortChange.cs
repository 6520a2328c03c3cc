/*
 * Template-only icon control: the static constructor keys its default style to this type, not
 * IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class SortChange : IconBase
    {
        static SortChange()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SortChange), new FrameworkPropertyMetadata(typeof(SortChange)));
        }
    }
}
