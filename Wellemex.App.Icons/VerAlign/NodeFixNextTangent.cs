/*
 * Style-only icon control; its static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons.VerAlign
{
    public class NodeFixNextTangent : IconBase
    {
        static NodeFixNextTangent()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeFixNextTangent), new FrameworkPropertyMetadata(typeof(NodeFixNextTangent)));
        }
    }
}
