using System.Windows;
using System.Windows.Controls.Primitives;

namespace Wellemex.Cad.Wpf.Controls
{
    /// <summary>
    /// A button that runs Command on Canvas with CommandParameter. Its template holds a Button,
    /// enabled while CanExecute is true; a click runs the command when the command also accepts the
    /// canvas.
    /// </summary>
    public class CadCommandButton : CadControl
    {
        static CadCommandButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CadCommandButton),
                new FrameworkPropertyMetadata(typeof(CadCommandButton)));
        }

        public CadCommandButton()
        {
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnClick));
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (CanExecute && Command != null && Command.CanExecute(Canvas))
            {
                Command.Execute(Canvas, CommandParameter);
            }
        }
    }
}
