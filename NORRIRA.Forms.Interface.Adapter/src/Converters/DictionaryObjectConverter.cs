using System.Text.Json;
using System.Text.Json.Serialization;

namespace NORRIRA.Forms.Interface.Adapter.Converters
{
	/// <summary>
	/// Reads a JSON object into a dictionary of plain CLR values (strings, numbers, booleans, dates,
	/// nested dictionaries and arrays) through <see cref="ObjectToTypedConverter"/>, and writes each value
	/// by its runtime type. Keys are kept as they are.
	/// </summary>
	public class DictionaryObjectConverter : JsonConverter<Dictionary<string, object>>
	{
		public override Dictionary<string, object> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			if (reader.TokenType != JsonTokenType.StartObject)
			{
				throw new JsonException("A JSON object was expected.");
			}

			// Values are read with ObjectToTypedConverter, and arrays and nested objects below them too.
			var valueOptions = options.Converters.Any(c => c is ObjectToTypedConverter) ? options : new JsonSerializerOptions(options) { Converters = { new ObjectToTypedConverter() } };
			var valueConverter = new ObjectToTypedConverter();
			var result = new Dictionary<string, object>();
			while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
			{
				var key = reader.GetString()!;
				reader.Read();
				result[key] = valueConverter.Read(ref reader, typeof(object), valueOptions);
			}
			return result;
		}

		public override void Write(Utf8JsonWriter writer, Dictionary<string, object> value, JsonSerializerOptions options)
		{
			writer.WriteStartObject();
			foreach (var item in value)
			{
				writer.WritePropertyName(item.Key);
				JsonSerializer.Serialize(writer, item.Value, item.Value?.GetType() ?? typeof(object), options);
			}
			writer.WriteEndObject();
		}
	}
}
