/*
 * Inverts a bool in both directions of a WPF binding; a value that is not a bool, including null,
 * makes the cast throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Wellemex.App.Editor.SharedUI.Converters
{
    public class BooleanNotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !(bool)value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            !(bool)value;
    }
}
