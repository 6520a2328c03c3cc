/*
 * Template-only icon control: the static constructor keys its default style to this type instead
 * of IconBase.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class CursorPointer : IconBase
    {
        static CursorPointer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CursorPointer), new FrameworkPropertyMetadata(typeof(CursorPointer)));
        }
    }
}
