/*
 * Template-only icon control: the static constructor keys its default style to this type instead
 * of IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class SceneZoomWindow : IconBase
    {
        static SceneZoomWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SceneZoomWindow), new FrameworkPropertyMetadata(typeof(SceneZoomWindow)));
        }
    }
}
