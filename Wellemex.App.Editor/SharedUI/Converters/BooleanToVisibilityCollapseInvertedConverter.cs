/*
 * Reverses the mapping: true collapses the element and frees its layout space, while false shows
 * it; ConvertBack just returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Wellemex.App.Editor.SharedUI.Converters
{
    public class BooleanToVisibilityCollapseInvertedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if value is null or is not a bool.
            return (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
