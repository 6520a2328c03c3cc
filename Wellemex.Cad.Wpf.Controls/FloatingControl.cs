/*
 * Hosts content in a semi-transparent panel that the user can drag with the left mouse button and
 * that becomes fully opaque while the pointer is over it. Dragging is driven by _isInDrag: a press
 * on PART_Container records an anchor point and captures the mouse, each move shifts an
 * accumulated offset by the distance since the last anchor, and release ends the drag. Handlers
 * are wired in OnApplyTemplate, removed on Unloaded and wired again on Loaded, so a control taken
 * out of the visual tree and put back still responds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Wellemex.Cad.Wpf.Controls
{
    [ContentProperty("Content")]
    [TemplatePart(Name = "PART_Container", Type = typeof(Border))]
    public class FloatingControl : Control
    {
        static FloatingControl()
        {
            ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(FloatingControl),
                new PropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(FloatingControl),
                new FrameworkPropertyMetadata(typeof(FloatingControl)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // 0.6 is the resting opacity; MouseEnter raises it to 1.0 and MouseLeave returns it to
            // 0.6.
            this.Opacity = 0.6;

            _container = (Border) GetTemplateChild("PART_Container");

            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;

            this.MouseEnter += ContainerOnMouseEnter;
            this.MouseLeave += ContainerOnMouseLeave;
            // Without PART_Container the control still fades on hover but cannot be dragged.
            if (_container != null)
            {
                _container.PreviewMouseLeftButtonDown += ContainerOnPreviewMouseLeftButtonDown;
                _container.PreviewMouseLeftButtonUp += ContainerOnPreviewMouseLeftButtonUp;
                _container.PreviewMouseMove += ContainerOnPreviewMouseMove;
            }
        }

        private void ContainerOnMouseLeave(object sender, MouseEventArgs e)
        {
            this.Opacity = 0.6;
        }

        private void ContainerOnMouseEnter(object sender, MouseEventArgs e)
        {
            this.Opacity = 1.0;
        }

        /// <summary>
        /// Holds the total offset across all drags, so a second drag continues from where the first
        /// one ended.
        /// </summary>
        readonly TranslateTransform _transform = new TranslateTransform();

        private void ContainerOnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isInDrag)
            {
                return;
            }

            // GetPosition(null) measures against the window root, so the delta is not disturbed by
            // the control's own movement under its transform.
            _currentPoint = e.GetPosition(null);
            // With anchor (100,50) and current (110,47), X grows by 10 and Y by -3; the anchor
            // then moves to the current point, so the next move adds only new motion.
            _transform.X += _currentPoint.X - _anchorPoint.X;
            _transform.Y += _currentPoint.Y - _anchorPoint.Y;
            // RenderTransform shifts only where the control is drawn, not the layout slot its
            // parent gave it.
            this.RenderTransform = new TranslateTransform(_transform.X, _transform.Y);

            _anchorPoint = _currentPoint;
        }

        private void ContainerOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isInDrag)
            {
                return;
            }

            (sender as FrameworkElement)?.ReleaseMouseCapture();
            _isInDrag = false;
            // Marking the release handled keeps it from reaching the content inside the container.
            e.Handled = true;
        }

        private void ContainerOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement container = (FrameworkElement) sender;
            _anchorPoint = e.GetPosition(null);
            // Capture keeps move and release events coming to the container even when the pointer
            // moves faster than the control follows.
            container?.CaptureMouse();
            _isInDrag = true;
            // Handling the press keeps child content from receiving it, so a press anywhere on the
            // container starts a drag.
            e.Handled = true;
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty ContentProperty;
        private Border _container;
        private Point _anchorPoint;
        private Point _currentPoint;
        private bool _isInDrag;

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_container != null)
            {
                _container.PreviewMouseLeftButtonDown -= ContainerOnPreviewMouseLeftButtonDown;
                _container.PreviewMouseLeftButtonUp -= ContainerOnPreviewMouseLeftButtonUp;
                _container.PreviewMouseMove -= ContainerOnPreviewMouseMove;
            }

            this.MouseEnter -= ContainerOnMouseEnter;
            this.MouseLeave -= ContainerOnMouseLeave;
        }

        /// <summary>
        /// A control loaded again, e.g. on switching tabs, gets back the handlers OnUnloaded
        /// removed; they are removed first, so the first load keeps one subscription.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded(sender, e);

            this.MouseEnter += ContainerOnMouseEnter;
            this.MouseLeave += ContainerOnMouseLeave;
            if (_container != null)
            {
                _container.PreviewMouseLeftButtonDown += ContainerOnPreviewMouseLeftButtonDown;
                _container.PreviewMouseLeftButtonUp += ContainerOnPreviewMouseLeftButtonUp;
                _container.PreviewMouseMove += ContainerOnPreviewMouseMove;
            }
        }
    }
}
