using System.Text.Json;
using System.Text.Json.Serialization;
using NORRIRA.Forms.Interface.Adapter.Converters;

namespace NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO
{
	/// <summary>
	/// The answers of one filled form as the device submits them, with where and when it was filled.
	/// </summary>
	public class FormDataSubmit
	{
		public Dictionary<string, object> FormData { get; init; } = new();
		public Guid? FormId { get; init; }
		public int FormVersionId { get; init; }
		public string FormUniqueId { get; init; }
		public object RequestId { get; set; }
		public Guid? OwnerId { get; set; }
		public Dictionary<string, string> FormTags { get; init => field = value ?? new(); } = new();
		public Dictionary<string, object> Metadata { get; init => field = value ?? new(); } = new();
		public DateTimeOffset? StartedOn { get; init; }
		public DateTimeOffset? CompletedOn { get; init; }
		public DateTimeOffset? LastModifiedOn { get; init; }
		public double? StartLatitude { get; init; }
		public double? StartLongitude { get; init; }
		public double? EndLatitude { get; init; }
		public double? EndLongitude { get; init; }

		/// <summary>
		/// Reads a submission with its untyped members (the request id) as plain values instead of
		/// JsonElement; the answer dictionaries are read by <see cref="DictionaryObjectConverter"/>.
		/// </summary>
		public class FormDataSubmitConverter : JsonConverter<FormDataSubmit>
		{
			public override FormDataSubmit Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				var submit = JsonSerializer.Deserialize<FormDataSubmit>(ref reader, Without(options));
				if (submit?.RequestId is JsonElement requestId)
				{
					submit.RequestId = requestId.ValueKind == JsonValueKind.String ? requestId.GetString() : requestId.ToString();
				}
				return submit;
			}

			public override void Write(Utf8JsonWriter writer, FormDataSubmit value, JsonSerializerOptions options)
			{
				JsonSerializer.Serialize(writer, value, Without(options));
			}

			private JsonSerializerOptions Without(JsonSerializerOptions options)
			{
				var inner = new JsonSerializerOptions(options);
				inner.Converters.Remove(this);
				return inner;
			}
		}
	}
}
