/*
 * Template-only icon control: the static constructor keys its default style to this type, not
 * IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class SceneZoomIn : IconBase
    {
        static SceneZoomIn()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SceneZoomIn), new FrameworkPropertyMetadata(typeof(SceneZoomIn)));
        }
    }
}
