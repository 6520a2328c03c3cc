/*
 * Exposes a CAD canvas, a command with its parameters, a content object and a CanExecute flag as
 * dependency properties, so they can be set in XAML, bound or styled. Each CLR property only reads
 * or writes its registered dependency property through GetValue and SetValue, so every value lives
 * in the WPF property system rather than in fields.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.Cad.Wpf.Controls
{
    public class CadControl : Control
    {
        public ICadCanvas Canvas
        {
            // Canvas, Command, CommandParameter and Content are registered with a null default, so
            // each of these getters returns null until a value is set.
            get { return (ICadCanvas) GetValue(CanvasProperty); }
            set { SetValue(CanvasProperty, value); }
        }

        public ICADCommand Command
        {
            get
            {
                return (ICADCommand) GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public ICADCommandParameters CommandParameter
        {
            get
            {
                return (ICADCommandParameters) GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        private static void CanExecuteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public bool CanExecute
        {
            get
            {
                // The property is registered as bool with a default of false, so an unset flag
                // reads as false and the unboxing never meets null.
                return (bool) GetValue(CanExecuteProperty);
            }
            set
            {
                SetValue(CanExecuteProperty, value);
            }
        }

        public static readonly DependencyProperty CanvasProperty = DependencyProperty.Register("Canvas",
            typeof(ICadCanvas), typeof(CadCommandButton),
            new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICADCommand), typeof(CadCommandButton),
            new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(ICADCommandParameters),
            typeof(CadCommandButton), new PropertyMetadata(null));

        public static readonly DependencyProperty
            ContentProperty = DependencyProperty.Register("Content",
                typeof(object), typeof(CadCommandButton), new PropertyMetadata(null));

        /// <summary>
        /// CanExecute starts false, so a control reads as not executable until a value is assigned,
        /// and CanExecuteChanged is called after each change.
        /// </summary>
        public static readonly DependencyProperty CanExecuteProperty = DependencyProperty.Register("CanExecute",
            typeof(bool),
            typeof(CadControl),
            new PropertyMetadata(false, CanExecuteChanged));
    }
}
