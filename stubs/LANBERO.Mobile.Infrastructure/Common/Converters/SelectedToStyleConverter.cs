// Stands in for the maker's bool-to-style converter (LANBERO.Mobile.Infrastructure.Common.Converters.SelectedToStyleConverter).
using System.Globalization;
using Microsoft.Maui.Controls;

namespace LANBERO.Mobile.Infrastructure.Common.Converters
{
    public class SelectedToStyleConverter : IValueConverter
    {
        public Style SelectedStyle { get; set; }
        public Style UnSelectedStyle { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is true ? SelectedStyle : UnSelectedStyle;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
