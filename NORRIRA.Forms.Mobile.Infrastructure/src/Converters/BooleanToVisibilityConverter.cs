/*
 * Inverts a boolean for bindings: true gives false and false gives true. Null or any non-boolean
 * value gives true. Converting back always throws NotImplementedException.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool boolValue)
            {
                return !boolValue;
            }

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
