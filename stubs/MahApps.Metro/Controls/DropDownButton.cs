// Stand-in for DropDownButton of the MahApps.Metro package (not served): a button that drops down its Items
// (menu items, or any element) and closes again when a menu item is clicked.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class DropDownButton : ItemsControl
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(DropDownButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static DropDownButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownButton), new FrameworkPropertyMetadata(typeof(DropDownButton)));
        }

        public DropDownButton()
        {
            AddHandler(MenuItem.ClickEvent, new RoutedEventHandler((s, e) => IsExpanded = false));
        }

        /// <summary>Whether the items are dropped down.</summary>
        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }
    }
}
