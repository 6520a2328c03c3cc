/*
 * Template-only icon control: the static constructor keys its default style to this type instead
 * of IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class RemoveVertex : IconBase
    {
        static RemoveVertex()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RemoveVertex), new FrameworkPropertyMetadata(typeof(RemoveVertex)));
        }
    }
}
