/*
 * Style-only icon control; the static constructor keys the default style lookup to this type.
 */
using Wellemex.App.Icons;
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Info : IconBase
    {
        static Info()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Info), new FrameworkPropertyMetadata(typeof(Info)));
        }
    }
}
