/*
 * Converts between Foundation NSDictionary and .NET Dictionary<string, object> in both directions.
 * On the read side GetValue turns each NSObject value into a plain .NET value and recurses into
 * nested dictionaries, so nested NSDictionary levels come back as nested Dictionary levels.
 */
using System.Globalization;
using Foundation;

namespace NORRIRA.Forms.Mobile.Infrastructure;

public static class DictionaryExtensions
{
    public static Dictionary<string, object> ToDictionary(this NSDictionary nsDictionary)
    {
        return nsDictionary.ToDictionary(item => (string)(item.Key as NSString), item => GetValue(item.Value));
    }
    
    public static NSDictionary ToNSDictionary(this Dictionary<string, object> dictionary)
    {
        object[] values = dictionary.Values.ToArray();
        // Keys and Values of the same unchanged Dictionary enumerate in matching order, so index i
        // of both arrays is one entry, which FromObjectsAndKeys pairs by position.
        string[] keys = dictionary.Keys.ToArray();
        return NSDictionary.FromObjectsAndKeys(values, keys);
    }

    private static object? GetValue(NSObject value)
    {
        if(value is NSString s)
        {
            return s.ToString();
        }
        else if(value is NSNumber)
        {
            // Parsed from its text form, which is culture-free: whole numbers, booleans included,
            // come back as long, any other number as double.
            var text = value.ToString();
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var whole) ? whole : (object)double.Parse(text, CultureInfo.InvariantCulture);
        }
        else if(value is NSDate date)
        {
            // Dates come back as round-trip "o" format text rather than DateTime objects.
            return ((DateTime)date).ToString("o");
        }
        else if(value is NSDictionary dictionary)
        {
            return ToDictionary(dictionary);
        }
        else if(value == null)
        {
            return null;
        }
        else
        {
            return value.ToString();
        }
    }

}
