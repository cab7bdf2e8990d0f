using System.Text.Json;
using System.Text.Json.Serialization;
using NORRIRA.Forms.Interface.Adapter.Models.DataView;

namespace NORRIRA.Forms.Interface.Adapter.Converters
{
	/// <summary>
	/// Writes a view-data item with the members of its concrete kind and reads it back as that kind,
	/// chosen by the item's own "type" member (<see cref="DataItemType"/>, as a number or a name).
	/// </summary>
	public class DataItemConverter : JsonConverter<DataItem>
	{
		public override DataItem Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			using var document = JsonDocument.ParseValue(ref reader);
			var itemType = DataItemType.None;
			foreach (var member in document.RootElement.EnumerateObject())
			{
				if (string.Equals(member.Name, "type", StringComparison.OrdinalIgnoreCase))
				{
					itemType = member.Value.ValueKind == JsonValueKind.Number
						? (DataItemType)member.Value.GetInt32()
						: Enum.TryParse<DataItemType>(member.Value.GetString(), true, out var parsed) ? parsed : DataItemType.None;
				}
			}

			Type concrete = itemType switch
			{
				DataItemType.Field => typeof(FieldDataItem),
				DataItemType.Image => typeof(ImageDataItem),
				DataItemType.Section => typeof(SectionDataItem),
				_ => typeof(DataItem)
			};
			return (DataItem)document.RootElement.Deserialize(concrete, OptionsFor(concrete, options));
		}

		public override void Write(Utf8JsonWriter writer, DataItem value, JsonSerializerOptions options)
		{
			JsonSerializer.Serialize(writer, value, value.GetType(), OptionsFor(value.GetType(), options));
		}

		// The base kind itself is read and written without this converter, or it would call itself.
		private JsonSerializerOptions OptionsFor(Type type, JsonSerializerOptions options)
		{
			if (type != typeof(DataItem))
			{
				return options;
			}
			var inner = new JsonSerializerOptions(options);
			inner.Converters.Remove(inner.Converters.FirstOrDefault(c => c is DataItemConverter)!);
			return inner;
		}
	}
}
