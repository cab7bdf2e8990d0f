// Stands in for the maker's bool-to-text converter (LANBERO.Mobile.Infrastructure.Common.Converters.SelectedToTextConverter).
using System.Globalization;
using Microsoft.Maui.Controls;

namespace LANBERO.Mobile.Infrastructure.Common.Converters
{
    public class SelectedToTextConverter : IValueConverter
    {
        public string SelectedText { get; set; }
        public string UnSelectedText { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is true ? SelectedText : UnSelectedText;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
