/*
 * Style-only icon control; the static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons.VerAlign
{
    public class NodeFree : IconBase
    {
        static NodeFree()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeFree), new FrameworkPropertyMetadata(typeof(NodeFree)));
        }
    }
}
