/*
 * Style-keyed icon control that declares a PART_Container template part, which none of its shown
 * code looks up.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    [TemplatePart(Name = "PART_Container")]
    public class Wellemex : IconBase
    {
        static Wellemex()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Wellemex), new FrameworkPropertyMetadata(typeof(Wellemex)));
        }
    }
}
