using Microsoft.AspNetCore.Http;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Shared.Enums;
using NORRIRA.Forms.Shared.Models;

namespace NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO
{
	public class FormDataSubmitResponse
	{
		public string Id { get; set; }
		public SubmissionResultType SubmissionResult { get; set; }
		public string Message { get; set; }
		public string StackTrace { get; set; }
	}

	public class FormDataResponse
	{
		public string Id { get; set; }
		public Dictionary<string, object> FormData { get; set; } = new();
		public Dictionary<string, object?> Metadata { get; set; } = new();
		public FormResponseDto? Form { get; set; }
	}

	/// <summary>
	/// The query string parameters of a fetch, with what the server adds: the caller's metadata and owner.
	/// </summary>
	public class FormDataFetch : FormDataQueryStringParams
	{
		public Dictionary<string, object> Metadata { get; set; } = new();
		public Guid? OwnerId { get; set; }
	}

	public class FormDataImageItem
	{
		public string Name { get; set; }
		public string Url { get; set; }
	}

	/// <summary>
	/// A multipart submission: the JSON part and the image files.
	/// </summary>
	public class UploadRequest
	{
		public FormDataSubmit FormData { get; set; }
		public List<IFormFile> Files { get; set; } = new();
	}
}
