using System.Globalization;
using Microsoft.Maui.Storage;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;

/// <summary>
/// A stored image name (relative to the app data directory) to an image source; empty gives null.
/// </summary>
public class ImageSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is string name && !string.IsNullOrEmpty(name)
            ? ImageSource.FromFile(Path.Combine(FileSystem.AppDataDirectory, name))
            : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
