/*
 * Style-only icon control; its static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons.VerAlign
{
    public class NodeFixHeight : IconBase
    {
        static NodeFixHeight()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeFixHeight), new FrameworkPropertyMetadata(typeof(NodeFixHeight)));
        }
    }
}
