/*
 * One-way binding converter that maps a boolean to Visibility, showing the target only when the
 * value is false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Wellemex.App.Icons
{
    public class EnabledVisibilityConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Visibility.Hidden;
            // Example: true gives Hidden and false gives Visible; a non-boolean, non-null value
            // throws on the cast.
            return (bool)value ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion Public Methods
    }
}
