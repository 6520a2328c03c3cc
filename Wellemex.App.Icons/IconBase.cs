/*
 * Base control for the icon types: it holds the brush, size and scale an icon's template can bind
 * to, and dims the icon while its logical parent is disabled. Once the template is applied it
 * subscribes to the parent's IsEnabledChanged, and on Loaded it calls the SetIconSizes hook, which
 * does nothing here and can be overridden.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Wellemex.App.Icons
{
    public class IconBase : Control
    {
        /// <summary>
        /// GetDefault runs once, during static initialisation, so a later change to
        /// AccentColorBrush never changes this default.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(SolidColorBrush),
            typeof(IconBase), new PropertyMetadata(GetDefault()));

        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double),
            typeof(IconBase), new PropertyMetadata(32d));

        /// <summary>
        /// Scale applied on top of IconSize; tablet mode raises it for every icon.
        /// </summary>
        public static readonly DependencyProperty IconScaleProperty = DependencyProperty.Register("IconScale", typeof(double),
            typeof(IconBase), new PropertyMetadata(1d));

        public IconBase()
        {
            Loaded += OnLoaded;
            // Color comes from the theme style (AccentColorBrush as a dynamic resource), so style
            // setters win over it and the icon follows accent changes.
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Template != null) SetIconSizes();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (Parent is FrameworkElement parent) parent.IsEnabledChanged += ParentOnIsEnabledChanged;
        }

        private void ParentOnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the parent's state is tracked: enabled gives full opacity, disabled gives 0.5.
            Opacity = (bool) e.NewValue ? 1.0 : 0.5;
        }

        public SolidColorBrush Color
        {
            get => (SolidColorBrush) GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        private static SolidColorBrush GetDefault()
        {
            // A missing key yields null and falls back to black; a resource that is not a
            // SolidColorBrush throws on the cast.
            return (SolidColorBrush) Application.Current.Resources["AccentColorBrush"] ??
                   new SolidColorBrush(Colors.Black);
        }

        public double IconSize
        {
            get => (double) GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public double IconScale
        {
            get => (double) GetValue(IconScaleProperty);
            set => SetValue(IconScaleProperty, value);
        }

        protected virtual void SetIconSizes()
        {
        }
    }
}
