/*
 * Template-only icon control: the static constructor overrides the default style key so that WPF
 * resolves the style declared for this type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class BackSingleArrow : IconBase
    {
        static BackSingleArrow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BackSingleArrow), new FrameworkPropertyMetadata(typeof(BackSingleArrow)));
        }

    }
}
