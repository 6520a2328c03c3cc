/*
 * Icon control whose appearance comes entirely from the default style that the static constructor
 * keys to this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class RemoveRangeVertex : IconBase
    {
        static RemoveRangeVertex()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RemoveRangeVertex), new FrameworkPropertyMetadata(typeof(RemoveRangeVertex)));
        }
    }
}
