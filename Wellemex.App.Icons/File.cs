/*
 * Style-only icon control; its name matches System.IO.File, so files importing both must qualify
 * it.
 */
using Wellemex.App.Icons;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.App.Icons
{
    public class File : IconBase
    {
        static File()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(File), new FrameworkPropertyMetadata(typeof(File)));
        }
    }
}
