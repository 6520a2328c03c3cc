/*
 * Icon control with no members beyond IconBase; its static constructor makes WPF resolve the
 * default style keyed by this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class ChangeAllVertexHorizontal : IconBase
    {
        static ChangeAllVertexHorizontal()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChangeAllVertexHorizontal), new FrameworkPropertyMetadata(typeof(ChangeAllVertexHorizontal)));
        }
    }
}
