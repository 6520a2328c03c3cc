/*
 * Template-only icon control: the static constructor keys its default style to this type instead
 * of IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class RefMiddlePoint : IconBase
    {
        static RefMiddlePoint()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RefMiddlePoint), new FrameworkPropertyMetadata(typeof(RefMiddlePoint)));
        }
    }
}
