/*
 * Icon control whose appearance comes entirely from the default style that the static constructor
 * keys to this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class RemoveWindowVertex : IconBase
    {
        static RemoveWindowVertex()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RemoveWindowVertex), new FrameworkPropertyMetadata(typeof(RemoveWindowVertex)));
        }
    }
}
