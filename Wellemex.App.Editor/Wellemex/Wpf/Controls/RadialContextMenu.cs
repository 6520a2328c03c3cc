using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Wellemex.Wpf.Controls
{
    /// <summary>
    /// A popup at the mouse that shows its ContextMenuItems as buttons on a circle; a click runs
    /// the item's Action. The owner opens and closes it through IsOpen.
    /// </summary>
    public class RadialContextMenu : Popup
    {
        private const double Radius = 56, ButtonSize = 40;
        /// <summary>
        /// 2 * 56 + 40 = 152 square, so a button at any angle fits: its left edge ranges 0..112 and
        /// it is 40 wide.
        /// </summary>
        private readonly Canvas _canvas = new Canvas { Width = 2 * Radius + ButtonSize, Height = 2 * Radius + ButtonSize };

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(RadialContextMenu),
            new PropertyMetadata(null, (d, e) => ((RadialContextMenu)d).BuildButtons()));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public RadialContextMenu()
        {
            Placement = PlacementMode.MousePoint;
            // -(56 + 20) = -76 moves the canvas so the circle's centre, at (76, 76), lands on the
            // mouse point.
            HorizontalOffset = VerticalOffset = -(Radius + ButtonSize / 2);
            AllowsTransparency = true;
            // Closes by itself on a click outside the popup.
            StaysOpen = false;
            Child = _canvas;
        }

        private void BuildButtons()
        {
            _canvas.Children.Clear();
            // Entries that are not ContextMenuItem are skipped; a null source leaves the canvas
            // empty.
            var items = ItemsSource?.OfType<ContextMenuItem>().ToList();
            if (items == null)
            {
                return;
            }

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // The first item sits on top, the others follow clockwise.
                var angle = 2 * Math.PI * i / items.Count - Math.PI / 2;
                var button = new Button { Content = item.Icon ?? item.Description, ToolTip = item.Description, Width = ButtonSize, Height = ButtonSize };
                // item is declared inside the loop, so each button runs its own item's Action.
                button.Click += (s, e) => item.Action?.Invoke();
                // i = 0 gives angle -π/2: left 56, top 0, the top centre.
                Canvas.SetLeft(button, Radius + Radius * Math.Cos(angle));
                Canvas.SetTop(button, Radius + Radius * Math.Sin(angle));
                _canvas.Children.Add(button);
            }
        }
    }
}
