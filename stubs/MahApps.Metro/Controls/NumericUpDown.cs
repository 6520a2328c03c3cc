// Stand-in for NumericUpDown of the MahApps.Metro package (not served): a text box for a number (Value, empty text
// = null) with up and down buttons. The text uses the invariant culture, so "." is the decimal point.
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MahApps.Metro.Controls
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_NumericUp", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_NumericDown", Type = typeof(ButtonBase))]
    public class NumericUpDown : Control
    {
        /// <summary>
        /// The step is fixed at 1 in this stub, while MahApps' NumericUpDown takes it from its
        /// Interval property, which defaults to 1.
        /// </summary>
        const double Step = 1.0;

        /// <summary>
        /// Value is never clamped in this stub, unlike MahApps, whose Minimum and Maximum
        /// properties bound it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double?), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                              (d, e) => ((NumericUpDown)d).ShowValue()));

        public static readonly DependencyProperty NumericInputModeProperty =
            DependencyProperty.Register(nameof(NumericInputMode), typeof(NumericInput), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(NumericInput.All));

        TextBox textBox;
        bool typing;

        static NumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown), new FrameworkPropertyMetadata(typeof(NumericUpDown)));
        }

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public NumericInput NumericInputMode
        {
            get => (NumericInput)GetValue(NumericInputModeProperty);
            set => SetValue(NumericInputModeProperty, value);
        }

        public override void OnApplyTemplate()
        {
            if (textBox != null)
            {
                textBox.TextChanged -= TextBox_TextChanged;
                textBox.PreviewTextInput -= TextBox_PreviewTextInput;
                textBox.LostFocus -= TextBox_LostFocus;
            }
            base.OnApplyTemplate();
            textBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (textBox != null)
            {
                textBox.TextChanged += TextBox_TextChanged;
                textBox.PreviewTextInput += TextBox_PreviewTextInput;
                textBox.LostFocus += TextBox_LostFocus;
            }
            if (GetTemplateChild("PART_NumericUp") is ButtonBase up)
                up.Click += (s, e) => Value = (Value ?? 0) + Step;
            if (GetTemplateChild("PART_NumericDown") is ButtonBase down)
                down.Click += (s, e) => Value = (Value ?? 0) - Step;
            ShowValue();
        }

        void ShowValue()
        {
            if (textBox != null && !typing)
                textBox.Text = Value?.ToString(CultureInfo.InvariantCulture) ?? "";
        }

        void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // While typing, "0." or "-" are left as written; the value follows each text that reads as a number.
            typing = true;
            if (string.IsNullOrEmpty(textBox.Text))
                Value = null;
            else if (double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                Value = value;
            typing = false;
        }

        void TextBox_LostFocus(object sender, RoutedEventArgs e) => ShowValue();

        void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var mode = NumericInputMode;
            e.Handled = !e.Text.All(c => char.IsDigit(c) && mode.HasFlag(NumericInput.Numbers)
                                       || c == '-' && mode.HasFlag(NumericInput.Numbers)
                                       || c == '.' && mode.HasFlag(NumericInput.Decimal));
        }
    }
}
