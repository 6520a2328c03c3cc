using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons.Cad
{
    public class QuickEdit : IconBase
    {
        static QuickEdit()
        {
            // The theme style keyed by QuickEdit provides the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(QuickEdit), new FrameworkPropertyMetadata(typeof(QuickEdit)));
        }
    }
}
