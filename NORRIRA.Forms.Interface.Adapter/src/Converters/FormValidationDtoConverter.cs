using System.Text.Json;
using System.Text.Json.Serialization;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Interface.Adapter.Converters
{
	/// <summary>
	/// Reads a validation rule whatever the case of its member names, taking a non-string value (a rule
	/// sent as a number) as its text; writes the four members in camel case.
	/// </summary>
	public class FormValidationDtoConverter : JsonConverter<FormValidationDto>
	{
		public override FormValidationDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			using var document = JsonDocument.ParseValue(ref reader);
			var values = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);
			foreach (var member in document.RootElement.EnumerateObject())
			{
				values[member.Name] = member.Value.ValueKind switch
				{
					JsonValueKind.String => member.Value.GetString(),
					JsonValueKind.Null => null,
					_ => member.Value.GetRawText()
				};
			}
			return new FormValidationDto(values.GetValueOrDefault("title"), values.GetValueOrDefault("key"), values.GetValueOrDefault("rule"), values.GetValueOrDefault("errorMessage"));
		}

		public override void Write(Utf8JsonWriter writer, FormValidationDto value, JsonSerializerOptions options)
		{
			writer.WriteStartObject();
			writer.WriteString("title", value.Title);
			writer.WriteString("key", value.Key);
			writer.WriteString("rule", value.Rule);
			writer.WriteString("errorMessage", value.ErrorMessage);
			writer.WriteEndObject();
		}
	}
}
