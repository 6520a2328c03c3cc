/*
 * Style-only icon control; it shares its name with the Properties.Settings class, so references
 * may need qualifying.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class Settings : IconBase
    {
        static Settings()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Settings), new FrameworkPropertyMetadata(typeof(Settings)));
        }
    }
}
