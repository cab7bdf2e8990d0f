using AutoMapper;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NORRIRA.Forms.Application.Services;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Shared.Models;
using NORRIRA.Forms.Web.Application.Common.ModelBinders;
using NORRIRA.Forms.Web.Application.Common.Services;

namespace NORRIRA.Forms.Web.Application.Controllers;

[AllowAnonymous]
[ApiController]
[Route("form-data")]
[ApiVersion("1")]
public class FormDataController : ControllerBase
{
	private readonly IFileStorageService _fileStorageService;
	private readonly IFormDataImageService _formDataImageService;
	private readonly IConfiguration _cfg;
	private readonly FormDataCreateBase _formDataCreateBase;
	private readonly FormDataFetchBase _formDataFetchBase;
	private readonly FormViewDataFetchBase _formViewDataFetchBase;
	private readonly ILogger<FormDataController> _logger;

	/// <summary>
	///  Constructor
	/// </summary>
	/// <param name="sender">The mediator object</param>
	/// <param name="mapper">The Automapper object</param>
	/// <param name="fileStorageService">Service to store physical files</param>
	/// <param name="formDataImageService">Service to get image files and content types</param>
	/// <param name="configuration">Configuration</param>
	/// <param name="formDataCreateBase">Use case workflow to create FormData</param>
	/// <param name="formDataFetchBase">Use case workflow to fetch FormData</param>
	/// <param name="formViewDataFetchBase">Use case workflow to fetch FormViewData</param>
	/// <param name="logger">Logger</param>
	public FormDataController(ISender sender, IMapper mapper, IFileStorageService fileStorageService, IFormDataImageService formDataImageService, IConfiguration configuration, FormDataCreateBase formDataCreateBase, FormDataFetchBase formDataFetchBase, FormViewDataFetchBase formViewDataFetchBase, ILogger<FormDataController> logger)
	{
		_fileStorageService = fileStorageService;
		_formDataImageService = formDataImageService;
		_cfg = configuration;
		_formDataCreateBase = formDataCreateBase;
		_formDataFetchBase = formDataFetchBase;
		_formViewDataFetchBase = formViewDataFetchBase;
		_logger = logger;
	}



	/// <summary>
	/// Get method to bring form data
	/// </summary>
	/// <param name="queryParams">The query string param FormDataQueryStringParams</param>
	/// <returns>The form data found</returns>
	/// <response code="200">Returns the form data</response>
	/// <response code="400">Bad Request</response>
	/// <response code="401">Unauthorized</response>
	[ProducesResponseType(200, Type = typeof(FormDataResponse))]
	[ProducesResponseType(400)]
	[ProducesResponseType(401)]
	[HttpGet]
	[Produces("application/json")]
	[Consumes("application/json")]
	public async Task<IActionResult> Get([FromQuery] FormDataQueryStringParams queryParams)
	{
		var formDataFetch = new FormDataFetch
		{
			Id = queryParams.Id, RequestId = queryParams.RequestId, IncludeForm = queryParams.IncludeForm
		};

		try
		{
			//get the OrgId from context and set as metadata if present
			//it is needed to be able to match an OrgId
			formDataFetch.Metadata.Add("OrgId", LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetOrganisationId());
			//get the user Id from context and add to metadata
			//it is needed to officially know who will be used on some validations, such as access control
			formDataFetch.Metadata.Add("UserId", LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetId());
			formDataFetch.OwnerId = LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetOrganisationId();
		}
		catch
		{
			// Ignored if not present
		}

		var result = await _formDataFetchBase.ProcessFetchAsync(formDataFetch);

		return Ok(result);
	}

	/// <summary>
	/// Get form view data by id
	/// </summary>
	/// <returns>A view data filled with the form data</returns>
	/// <response code="200">Returns a view data filled with the form data</response>
	/// <response code="400">Bad Request</response>
	/// <response code="401">Unauthorized</response>
	[ProducesResponseType(200, Type = typeof(NORRIRA.Forms.Interface.Adapter.Models.DataView.FormViewData))]
	[ProducesResponseType(400)]
	[ProducesResponseType(401)]
	[HttpGet("view")]
	[Produces("application/json")]
	[Consumes("application/json")]
	public async Task<IActionResult> GetViewData([FromQuery] FormDataQueryStringParams queryParams)
	{
		var formDataFetch = new FormDataFetch
		{
			Id = queryParams.Id, RequestId = queryParams.RequestId, IncludeForm = queryParams.IncludeForm
		};

		try
		{
			//get the OrgId from context and set as metadata if present
			//it is needed to be able to match an OrgId
			formDataFetch.Metadata.Add("OrgId", LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetOrganisationId());
			//get the user Id from context and add to metadata
			//it is needed to officially know who will be used on some validations, such as access control
			formDataFetch.Metadata.Add("UserId", LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetId());
			formDataFetch.OwnerId = LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetOrganisationId();
		}
		catch
		{
			// Ignored if not present
		}

		var result = await _formViewDataFetchBase.ProcessFetchViewAsync(formDataFetch);

		return Ok(result);
	}

	/// <summary>
	/// Endpoint to retrieve an image file.
	/// </summary>
	/// <remarks>
	/// This endpoint retrieves an image file from the server based on the specified file name.
	/// </remarks>
	/// <param name="fileName" example="1742245122_500x500.jfif">The name of the image file to retrieve.</param>
	/// <returns>The image file if found, otherwise a 404 Not Found response.</returns>
	/// <response code="200">The image file was found and returned successfully.</response>
	/// <response code="404">The image file was not found.</response>
	[ProducesResponseType(200)]
	[ProducesResponseType(404)]
	[ProducesResponseType(401)]
	[HttpGet("image/{fileName}")]
	public async Task<IActionResult> GetImage(string fileName)
	{
		byte[]? imageBytes = await _formDataImageService.FetchImageAsync(fileName);
		
		if (imageBytes == null)
		{
			return NotFound();
		}

		return File(imageBytes, _formDataImageService.GetContentType(fileName));
	}

	/// <summary>
	/// Uploading form providing the FormId and the Form Data and images
	/// </summary>
	/// <param name="requestBody" example="{
	///   &quot;FormData&quot;: {
	///     &quot;FormData&quot;: {
	///       &quot;Name&quot;: &quot;The name&quot;
	///     },
	///     &quot;Form&quot;: {
	///       &quot;Id&quot;: &quot;9bb94b67-63c9-4d5e-8e12-04c49754ac46&quot;
	///     }
	///   },
	///   &quot;Files&quot;: [uploading_files]
	/// }"></param>
	/// The POST request should be sent via Multipart Form Data and has only two supported form fields (FormData and Files).
	/// In Swagger, this is formatted as JSON for better visibility of object properties rather than showing separate input form fields.
	/// In case it is formatted as string, the raw data input should conform to the JSON input format shown in the example.
	/// In this case, the property Files is a list of files that will be retrieved from the uploading.
	/// <returns></returns>
	[ProducesResponseType(201, Type = typeof(FormDataSubmitResponse))]
	[ProducesResponseType(400)]
	[ProducesResponseType(401)]
	[HttpPost]
	[Produces("application/json")]
	[Consumes("multipart/form-data")]
	public async Task<IActionResult> Create(
		[FromBody][ModelBinder(typeof(UploadRequestModelBinder))]
		UploadRequest requestBody
	)
	{
		_logger.LogInformation("Uploading data");

		try
		{
			//get the OrgId from context and set as metadata if present
			//it is needed to be able to match an OrgId
			requestBody.FormData.Metadata.Add("OrgId", LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetOrganisationId());
			//get the user Id from context and add to metadata
			//it is needed to officially know who will be used on some validations, such as access control
			requestBody.FormData.Metadata.Add("UserId", LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetId());
			requestBody.FormData.OwnerId = LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetOrganisationId();
		}
		catch
		{
			// Ignored if not present
		}
		//create the image paths and settings it to the form data before calling the pipeline
		List<FormDataImageItem> imagePaths = [];
		foreach (IFormFile file in requestBody.Files)
		{
			if (file.Length > 0)
			{
				// Save file to directory, using only the file name part of the uploaded name
				var storedFileName = Path.GetFileName(file.FileName);
				if (string.IsNullOrEmpty(storedFileName) || storedFileName == "." || storedFileName == "..")
				{
					continue;
				}
				var imageFilePath = Path.Combine(_cfg["NorriraForm:ImageDirectoryPath"], storedFileName);
				var resultFilepath = await _fileStorageService.SaveFile(file, imageFilePath);
				imagePaths.Add(new FormDataImageItem
				{
					Name = file.FileName,
					Url = resultFilepath
				});
			}
		}
		try
		{
			//set the images uploaded
			requestBody.FormData.Metadata.Add("ImagePaths", imagePaths);
			_logger.LogInformation(Newtonsoft.Json.JsonConvert.SerializeObject(requestBody.FormData.FormData));
			//process the form data
			var response = await _formDataCreateBase.ProcessFormData(requestBody.FormData);
			// A failed store comes back as a result, not an exception; it takes the failure path below.
			if (response.SubmissionResult != Shared.Enums.SubmissionResultType.Created)
				throw new InvalidOperationException($"Form data not stored: {response.SubmissionResult}");
			return CreatedAtRoute(new
			{
				id = response.Id
			}, response);
		}
		catch (Exception ex)
		{
			foreach (FormDataImageItem image in imagePaths)
			{
				System.IO.File.Delete(image.Url);
			}
			_logger.LogError(ex, ex.GetBaseException().Message);

			return BadRequest(new FormDataSubmitResponse
			{
				Id = null,
				SubmissionResult = Shared.Enums.SubmissionResultType.NotSuccessful
			});
		}
	}
}
