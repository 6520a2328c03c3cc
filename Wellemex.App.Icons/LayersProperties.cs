/*
 * Style-only icon control; its static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class LayersProperties : IconBase
    {
        static LayersProperties()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LayersProperties), new FrameworkPropertyMetadata(typeof(LayersProperties)));
        }
    }
}
