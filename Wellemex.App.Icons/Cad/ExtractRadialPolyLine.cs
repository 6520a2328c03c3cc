/*
 * Icon control whose appearance comes entirely from the default style that the static constructor
 * keys to this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class ExtractRadialPolyLine : IconBase
    {
        static ExtractRadialPolyLine()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtractRadialPolyLine), new FrameworkPropertyMetadata(typeof(ExtractRadialPolyLine)));
        }
    }
}
