using System.Globalization;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;

/// <summary>
/// Visible when the value is set (not null or empty).
/// </summary>
public class NullToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is not null && !(value is string text && text.Length == 0);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}

/// <summary>
/// Visible when the value is null or empty.
/// </summary>
public class NullToVisibilityInvertConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        !(bool)new NullToVisibilityConverter().Convert(value, targetType, parameter, culture);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
