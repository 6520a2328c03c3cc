/*
 * Style-only icon control; its static constructor keys the default style lookup to this type.
 */
using System.Windows;

namespace Wellemex.App.Icons.VerAlign
{
    public class NodeFixPrevTangent : IconBase
    {
        static NodeFixPrevTangent()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeFixPrevTangent), new FrameworkPropertyMetadata(typeof(NodeFixPrevTangent)));
        }
    }
}
