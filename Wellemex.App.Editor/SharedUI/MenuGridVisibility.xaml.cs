/*
 * Registers the GridVisibility element with the CAD service, paired with a command that changes
 * grid visibility.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.Cad.Command.Canvas;
using Splat;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Interaction logic for MenuGridVisibility.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MenuGridVisibility : UserControl
    {
        public MenuGridVisibility()
        {
            InitializeComponent();

            // The Splat locator must already hold an ICadService when this control is constructed.
            var cadService = Locator.Current.GetService<ICadService>();
            cadService.RegisterCadControl(this.GridVisibility,
                new ChangeGridVisibilityCommand());
        }
    }
}
