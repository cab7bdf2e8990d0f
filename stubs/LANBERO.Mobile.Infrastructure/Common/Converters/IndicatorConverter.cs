// Stands in for the maker's page-indicator converter (LANBERO.Mobile.Infrastructure.Common.Converters.IndicatorConverter):
// the current page number against the bar's 1-based number gives the bar's colour (reached or not).
using System.Globalization;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace LANBERO.Mobile.Infrastructure.Common.Converters
{
    public class IndicatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var current = System.Convert.ToInt32(value ?? 0);
            var bar = System.Convert.ToInt32(parameter ?? 0);
            return bar <= current ? ResourceHelper.GetColor(StyleKeys.PrimaryColor) ?? Colors.Black : Colors.LightGray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
