// Stand-in for ColorPicker of the Extended.Wpf.Toolkit package (not served): a button showing SelectedColor
// that drops down either a palette or red/green/blue sliders (ColorMode), and raises SelectedColorChanged.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    [TemplatePart(Name = "PART_Toggle", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "PART_Swatch", Type = typeof(Border))]
    [TemplatePart(Name = "PART_Palette", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Panel))]
    public class ColorPicker : Control
    {
        /// <summary>
        /// This stub's palette is this fixed list of 24 colours; the toolkit's ColorPicker builds
        /// its palette from its AvailableColors and StandardColors collections, which callers can
        /// replace.
        /// </summary>
        static readonly Color[] PaletteColors =
        {
            Colors.White, Colors.Silver, Colors.Gray, Colors.Black, Colors.Red, Colors.Maroon, Colors.Orange, Colors.Brown,
            Colors.Yellow, Colors.Olive, Colors.Lime, Colors.Green, Colors.Cyan, Colors.Teal, Colors.Blue, Colors.Navy,
            Colors.Magenta, Colors.Purple, Colors.Pink, Colors.Gold, Colors.SkyBlue, Colors.DarkGray, Colors.Violet, Colors.Indigo
        };

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly DependencyProperty ColorModeProperty =
            DependencyProperty.Register(nameof(ColorMode), typeof(ColorMode), typeof(ColorPicker),
                new FrameworkPropertyMetadata(ColorMode.ColorPalette, (d, e) => ((ColorPicker)d).ShowMode()));

        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(SelectedColorChanged), RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        ToggleButton toggle;
        Border swatch;
        Panel palette;
        Panel canvas;
        Slider red, green, blue;
        bool updatingSliders;

        static ColorPicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
        }

        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public ColorMode ColorMode
        {
            get => (ColorMode)GetValue(ColorModeProperty);
            set => SetValue(ColorModeProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add => AddHandler(SelectedColorChangedEvent, value);
            remove => RemoveHandler(SelectedColorChangedEvent, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            toggle = GetTemplateChild("PART_Toggle") as ToggleButton;
            swatch = GetTemplateChild("PART_Swatch") as Border;
            palette = GetTemplateChild("PART_Palette") as Panel;
            canvas = GetTemplateChild("PART_Canvas") as Panel;

            if (palette != null)
            {
                palette.Children.Clear();
                foreach (var color in PaletteColors)
                {
                    var button = new Button { Width = 18, Height = 18, Margin = new Thickness(1), Background = new SolidColorBrush(color), ToolTip = color.ToString() };
                    button.Click += (s, e) => { SelectedColor = color; Close(); };
                    palette.Children.Add(button);
                }
            }
            if (canvas != null)
            {
                canvas.Children.Clear();
                red = AddSlider(Brushes.Red);
                green = AddSlider(Brushes.Green);
                blue = AddSlider(Brushes.Blue);
            }
            ShowColor();
            ShowMode();
        }

        /// <summary>
        /// The stub's canvas has only red, green and blue sliders and keeps the current alpha, 255
        /// when no colour is set; the toolkit's ColorCanvas also lets the user set alpha and type a
        /// hex value.
        /// </summary>
        Slider AddSlider(Brush brush)
        {
            var slider = new Slider { Minimum = 0, Maximum = 255, Width = 160, Margin = new Thickness(2), Foreground = brush, Background = brush };
            slider.ValueChanged += (s, e) =>
            {
                if (updatingSliders)
                    return;
                byte alpha = SelectedColor?.A ?? 255;
                SelectedColor = Color.FromArgb(alpha, (byte)red.Value, (byte)green.Value, (byte)blue.Value);
            };
            canvas.Children.Add(slider);
            return slider;
        }

        void Close()
        {
            if (toggle != null)
                toggle.IsChecked = false;
        }

        void ShowMode()
        {
            if (palette != null)
                palette.Visibility = ColorMode == ColorMode.ColorPalette ? Visibility.Visible : Visibility.Collapsed;
            if (canvas != null)
                canvas.Visibility = ColorMode == ColorMode.ColorCanvas ? Visibility.Visible : Visibility.Collapsed;
        }

        void ShowColor()
        {
            if (swatch != null)
                swatch.Background = SelectedColor.HasValue ? new SolidColorBrush(SelectedColor.Value) : Brushes.Transparent;
            if (red == null)
                return;
            var color = SelectedColor ?? Colors.Black;
            updatingSliders = true;
            red.Value = color.R;
            green.Value = color.G;
            blue.Value = color.B;
            updatingSliders = false;
        }

        static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            picker.ShowColor();
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, (Color?)e.NewValue, SelectedColorChangedEvent));
        }
    }
}
