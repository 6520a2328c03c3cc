/*
 * Style-only icon control, keyed by its static constructor to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class Delete : IconBase
    {
        static Delete()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Delete), new FrameworkPropertyMetadata(typeof(Delete)));
        }
    }
}
