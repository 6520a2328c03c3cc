/*
 * IconBase subclass with no members; its static constructor keys the default style lookup to this
 * type, not to IconBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class BackDoubleArrow : IconBase
    {
        static BackDoubleArrow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BackDoubleArrow), new FrameworkPropertyMetadata(typeof(BackDoubleArrow)));
        }
    }
}
