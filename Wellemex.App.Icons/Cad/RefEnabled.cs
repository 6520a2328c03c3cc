/*
 * Template-only icon control: the static constructor keys its default style to this type, not
 * IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class RefEnabled : IconBase
    {
        static RefEnabled()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RefEnabled), new FrameworkPropertyMetadata(typeof(RefEnabled)));
        }
    }
}
