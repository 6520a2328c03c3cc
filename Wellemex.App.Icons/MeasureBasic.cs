/*
 * Style-only icon control; the static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class MeasureBasic: IconBase
    {
        static MeasureBasic()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MeasureBasic), new FrameworkPropertyMetadata(typeof(MeasureBasic)));
        }
    }
}
