/*
 * Picks one of two colours set on the converter by a bound selected flag; only a boxed true gives
 * SelectedColor, and false, null or any other value gives UnselectedColor.
 */
using System.Globalization;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;

/// <summary>
/// A segment's selected state to its colour.
/// </summary>
public class SelectedToColorConverter : IValueConverter
{
    public Color SelectedColor { get; set; }

    public Color UnselectedColor { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is true ? SelectedColor : UnselectedColor;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
