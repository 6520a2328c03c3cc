/*
 * Template-only icon control: the static constructor keys its default style to this type, not
 * IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.VerAlign
{
    public class NodeFixPk : IconBase
    {
        static NodeFixPk()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeFixPk), new FrameworkPropertyMetadata(typeof(NodeFixPk)));
        }
    }
}
