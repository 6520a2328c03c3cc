/*
 * Icon control with no members; the static constructor redirects default style lookup to this
 * type.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Down : IconBase
    {
        static Down()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Down), new FrameworkPropertyMetadata(typeof(Down)));
        }
    }
}
