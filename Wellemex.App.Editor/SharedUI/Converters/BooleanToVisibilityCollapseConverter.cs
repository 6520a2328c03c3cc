/*
 * Shows an element for true and collapses it for false, which frees its layout space; ConvertBack
 * just returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Wellemex.App.Editor.SharedUI.Converters
{
    public class BooleanToVisibilityCollapseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if value is null or is not a bool.
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
