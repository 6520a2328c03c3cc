/*
 * Icon control whose appearance comes entirely from the default style that the static constructor
 * keys to this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class IncrementPointSize : IconBase
    {
        static IncrementPointSize()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IncrementPointSize), new FrameworkPropertyMetadata(typeof(IncrementPointSize)));
        }
    }
}
