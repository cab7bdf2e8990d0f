/*
 * Turns a view item of any record kind into JSON and back by reflection, so a new derived record
 * needs no change here. Write tags the object with its runtime type. Read parses the whole object
 * first, then finds the tag and each property through Member, which matches names ignoring case.
 * It picks the concrete type through ResolveType and uses the requested type when the tag is
 * missing, unknown or unrelated. Nested values go through the same options, so they reach this
 * converter again wherever it is registered in them.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Interface.Adapter.Converters
{
	/// <summary>
	/// System.Text.Json counterpart of <see cref="FormViewItemRequestDtoConverter"/>, with the same wire
	/// format: a "type" member holding the concrete type's assembly-qualified name, then every public
	/// property in camel case. Reading rebuilds the concrete record through its first constructor, whose
	/// parameters are named as the properties; a bare or full type name is also accepted.
	/// </summary>
	public class FormViewItemConverter : JsonConverter<FormViewItemRequestDto>
	{
		/// <summary>
		/// Claims derived records too, so a property typed as a subclass, such as a section's field
		/// list, is still read and written with its type tag.
		/// </summary>
		public override bool CanConvert(Type typeToConvert) => typeof(FormViewItemRequestDto).IsAssignableFrom(typeToConvert);

		public override FormViewItemRequestDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			using var document = JsonDocument.ParseValue(ref reader);
			var root = document.RootElement;
			var type = ResolveType(Member(root, "type") is { ValueKind: JsonValueKind.String } name ? name.GetString() : null);
			// A tag naming a type that does not derive from the requested one is dropped: asked
			// for FormFieldRequestDto with a FormSectionRequestDto tag, the result is a
			// FormFieldRequestDto.
			if (type == null || !typeToConvert.IsAssignableFrom(type))
			{
				type = typeToConvert;
			}

			var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
			var values = new Dictionary<string, object>();
			foreach (var prop in props)
			{
				var element = Member(root, prop.Name);
				// A missing or null member becomes null; for a value-type constructor parameter
				// such as IsRequired, reflection then passes that type's default, false.
				values[prop.Name] = element is { } e && e.ValueKind != JsonValueKind.Null ? e.Deserialize(prop.PropertyType, options) : null;
			}

			// GetConstructors returns only public constructors, so a record's protected copy
			// constructor is never chosen; parameters are matched to values by exact name.
			var constructor = type.GetConstructors().FirstOrDefault();
			var result = constructor == null
				? (FormViewItemRequestDto)Activator.CreateInstance(type)
				: (FormViewItemRequestDto)constructor.Invoke(constructor.GetParameters().Select(p => values.GetValueOrDefault(p.Name!)).ToArray());

			// Null values are skipped here, so the empty lists the records set for a null argument
			// are not overwritten.
			foreach (var prop in props)
			{
				if (prop.CanWrite && values.GetValueOrDefault(prop.Name) is { } propertyValue)
				{
					prop.SetValue(result, propertyValue);
				}
			}
			return result;
		}

		public override void Write(Utf8JsonWriter writer, FormViewItemRequestDto value, JsonSerializerOptions options)
		{
			writer.WriteStartObject();
			writer.WriteString("type", value.GetType().AssemblyQualifiedName);
			foreach (var prop in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (prop.CanRead && prop.GetIndexParameters().Length == 0)
				{
					// Only the first letter is lowered, and the options' naming policy is not
					// applied; indexers are skipped because GetValue would need index arguments.
					writer.WritePropertyName(char.ToLowerInvariant(prop.Name[0]) + prop.Name.Substring(1));
					JsonSerializer.Serialize(writer, prop.GetValue(value), prop.PropertyType, options);
				}
			}
			writer.WriteEndObject();
		}

		/// <summary>
		/// On names that differ only in case, the first one in the document wins.
		/// </summary>
		private static JsonElement? Member(JsonElement root, string name)
		{
			foreach (var member in root.EnumerateObject())
			{
				if (string.Equals(member.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return member.Value;
				}
			}
			return null;
		}

		private static Type? ResolveType(string? typeName)
		{
			if (string.IsNullOrWhiteSpace(typeName))
			{
				return null;
			}
			// Type.GetType is tried first; failing that, the DTO assembly is searched for a full
			// name, a bare class name, or a full name followed by a comma and any assembly part.
			// If two types share a bare name, the first one found is used.
			return Type.GetType(typeName) ?? typeof(FormViewItemRequestDto).Assembly.GetTypes()
				.FirstOrDefault(t => t.FullName == typeName || t.Name == typeName || typeName.StartsWith(t.FullName + ","));
		}
	}
}
