/*
 * Maps the Integer field type to the numeric keyboard, and any other input, including
 * non-FieldType values, to the default keyboard. ConvertBack throws, so the converter suits only
 * one-way bindings.
 */
using System.Globalization;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Converters;

public class FieldTypeToKeyboardConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is FieldType fieldType && fieldType == FieldType.Integer)
            return Keyboard.Numeric;

        return Keyboard.Default;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
