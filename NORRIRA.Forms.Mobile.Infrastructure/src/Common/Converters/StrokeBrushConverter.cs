using System.Globalization;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;

/// <summary>
/// HasError to the field frame's stroke: red when the field has an error, a faint neutral otherwise.
/// </summary>
public class StrokeBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is true ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black.WithAlpha(0.1f));

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
