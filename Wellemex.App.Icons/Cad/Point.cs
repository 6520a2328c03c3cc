/*
 * Style-only icon control; inside this namespace typeof(Point) names this class, not
 * System.Windows.Point.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class Point : IconBase
    {
        static Point()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Point), new FrameworkPropertyMetadata(typeof(Point)));
        }
    }
}
