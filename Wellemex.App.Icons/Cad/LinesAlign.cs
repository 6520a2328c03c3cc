/*
 * Style-only icon control; the static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons.Cad
{
    public class LinesAlign : IconBase
    {
        static LinesAlign()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LinesAlign), new FrameworkPropertyMetadata(typeof(LinesAlign)));
        }
    }
}
