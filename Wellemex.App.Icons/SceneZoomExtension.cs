/*
 * Icon control whose appearance comes entirely from the default style that the static constructor
 * keys to this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class SceneZoomExtension : IconBase
    {
        static SceneZoomExtension()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SceneZoomExtension), new FrameworkPropertyMetadata(typeof(SceneZoomExtension)));
        }
    }
}
