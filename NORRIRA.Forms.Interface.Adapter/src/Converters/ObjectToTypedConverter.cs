/*
 * Turns JSON read into object-typed values into concrete CLR types rather than leaving them as raw
 * JSON elements. ISO-format strings become DateTime or DateTimeOffset, numbers become long or else
 * double, and arrays and objects become object[] and Dictionary<string, object> read with the same
 * options. Write emits these types directly, writing dates in round-trip "o" format, which
 * ParseDateTime reads back. Any other type goes back to the serializer with this converter
 * removed.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace NORRIRA.Forms.Interface.Adapter.Converters;

public class ObjectToTypedConverter : JsonConverter<object>
{
    public override object Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        // For example, 42 passes TryGetInt64 and yields long 42, while 1.5 fails it and yields
        // double 1.5; strings matching no date format stay strings.
        return (reader.TokenType switch
        {
            JsonTokenType.String => ParseDateTime(reader.GetString()) ?? reader.GetString(),
            JsonTokenType.Number => reader.TryGetInt64(out var l) ? (object)l : reader.GetDouble(),
            JsonTokenType.True => true,
            JsonTokenType.False => false,
            JsonTokenType.Null => null,
            JsonTokenType.StartArray => JsonSerializer.Deserialize<object[]>(
                ref reader,
                options),
            JsonTokenType.StartObject => JsonSerializer.Deserialize<Dictionary<string, object>>(
                ref reader,
                options),
            _ => JsonSerializer.Deserialize<object>(ref reader, options)
        })!;
    }

    public override void Write(
        Utf8JsonWriter writer,
        object value,
        JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        switch (value)
        {
            case string s:
                writer.WriteStringValue(s);
                break;

            case long l:
                writer.WriteNumberValue(l);
                break;

            case int i:
                writer.WriteNumberValue(i);
                break;

            case double d:
                writer.WriteNumberValue(d);
                break;

            case bool b:
                writer.WriteBooleanValue(b);
                break;

            case DateTime dt:
                writer.WriteStringValue(dt.ToString("o"));
                break;

            case DateTimeOffset dto:
                writer.WriteStringValue(dto.ToString("o"));
                break;

            // Collections of value types such as List<int> do not match, since covariance does not
            // apply to value types; they fall to the default case.
            case IEnumerable<object> ie:
                JsonSerializer.Serialize(writer, ie, options);
                break;

            case IDictionary<string, object> id:
                JsonSerializer.Serialize(writer, id, options);
                break;

            default:
                // Serializing with the original options would select this converter for the same
                // value again and recurse without end, so it is removed from a copy.
                var newOptions = new JsonSerializerOptions(options);
                newOptions.Converters.Remove(this);
                JsonSerializer.Serialize(writer, value, newOptions);
                break;
        }
    }

    /// <summary>
    /// Tried in order: a date alone, a date with hours and minutes, or a date with seconds and up
    /// to seven fraction digits; K accepts Z, an offset or nothing.
    /// </summary>
    private static readonly string[] IsoFormats = ["yyyy-MM-dd", "yyyy-MM-dd'T'HH:mmK", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK"];

    private static object? ParseDateTime(string? value)
    {
        if (value == null)
            return null;

        // Only ISO 8601 dates (as written by Write) are taken, so text such as "1/2" or "1.5" stays
        // text. DateTime is tried first, so offset strings come back as DateTime, not
        // DateTimeOffset.
        if (DateTime.TryParseExact(value, IsoFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
            return dt;

        if (DateTimeOffset.TryParseExact(value, IsoFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dto))
            return dto;

        // Null makes Read fall back to the original string.
        return null;
    }
}
