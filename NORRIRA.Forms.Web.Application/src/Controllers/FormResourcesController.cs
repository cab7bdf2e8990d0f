using AutoMapper;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NORRIRA.Forms.Application.UseCases.FormResources.Commands;
using NORRIRA.Forms.Application.UseCases.FormResources.Queries;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using LANBERO.Shared.DTOs;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Web.Application.Controllers;

/// <summary>
/// With [ApiController], model-binding or validation failures return 400 before any action runs. An
/// unparsable Guid in the route or an invalid body is rejected here and never reaches the handlers.
/// </summary>
[ApiController]
[Route("form-resources")]
[ApiVersion("1")]
public class FormResourcesController : ControllerBase
{
	/// <summary>
	/// Every action forwards its work through the sender as a command or query. The controller
	/// holds no data access of its own.
	/// </summary>
	private readonly ISender _sender;
	/// <summary>
	/// Converts handler results into the response DTOs returned to clients.
	/// </summary>
	private readonly IMapper _mapper;


	/// <summary>
	/// Constructor
	/// </summary>
	public FormResourcesController(ISender sender, IMapper mapper)
	{
		_sender = sender;
		_mapper = mapper;
	}

	/// <summary>
	/// Get form by Id
	/// </summary>
	/// <param name="id">id of the form to bring</param>
	/// <returns>The Form found</returns>
	/// <response code="200">Returns the Form Response if found</response>
	/// <response code="204">No content</response>
	/// <response code="400">Bad Request</response>
	/// <response code="401">Unauthorized</response>
	[Produces("application/json")]
	[ProducesResponseType(200, Type = typeof(FormResourceResponseDto))]
	[ProducesResponseType(204)]
	[ProducesResponseType(400)]
	[ProducesResponseType(401)]
	[HttpGet("{id}")]
	public async Task<IActionResult> Get([FromRoute] Guid id)
	{
		// On completion this always answers 200 with the mapped result. Any other status must come
		// from the handler or from framework-level handling.
		var result = await _sender.Send(new GetFormResourceById { Id = id });
		return Ok(_mapper.Map<FormResourceResponseDto>(result));
	}

	/// <summary>
	/// Get method to bring Forms
	/// </summary>
	/// <param name="queryStringParams">The query string param FormResourceQueryStringParams</param>
	/// <returns>A list of FormResource</returns>
	/// <response code="200">Returns a PaginatedList of FormResource</response>
	/// <response code="204">No content</response>
	/// <response code="400">Bad Request</response>
	/// <response code="401">Unauthorized</response>
	[Produces("application/json")]
	[ProducesResponseType(200, Type = typeof(PaginatedList<FormResourceResponseDto>))]
	[ProducesResponseType(204)]
	[ProducesResponseType(400)]
	[ProducesResponseType(401)]
	[HttpGet]
	public async Task<IActionResult> Get([FromQuery] SearchQueryStringParams queryStringParams)
	{
		// A missing filter is sent as an empty string, never null. The handler can therefore
		// always treat Filter as a string.
		var result = await _sender.Send(new GetAllFormResources
		{
			Filter = queryStringParams.Filter ?? string.Empty,
			PageNumber = queryStringParams.Page,
			PageSize = queryStringParams.PageSize
		});

		// Total count and page number are taken from the handler's result, while page size echoes
		// the requested value. The envelope therefore reports the page size the client asked for.
		return Ok(new PaginatedList<FormResourceResponseDto>(_mapper.Map<List<FormResourceResponseDto>>(result.Items).AsReadOnly(), result.TotalCount, result.PageNumber, queryStringParams.PageSize));
	}

	/// <summary>
	/// Get method to bring Forms to use in auto complete operation
	/// </summary>
	/// <param name="queryStringParams">The query string param FormResourceQueryStringParams</param>
	/// <returns>A list of FormResource</returns>
	/// <response code="200">Returns a PaginatedList of FormResource</response>
	/// <response code="204">No content</response>
	/// <response code="400">Bad Request</response>
	/// <response code="401">Unauthorized</response>
	[Produces("application/json")]
	[ProducesResponseType(200, Type = typeof(PaginatedList<AutoCompleteResponseDto>))]
	[ProducesResponseType(204)]
	[ProducesResponseType(400)]
	[ProducesResponseType(401)]
	[HttpGet("auto-complete")]
	public async Task<IActionResult> GetAutoComplete([FromQuery] SearchQueryStringParams queryStringParams)
	{
		// Auto-complete uses its own query type but the same filter and paging rules as the list
		// endpoint. A null filter becomes an empty string here too.
		var result = await _sender.Send(new FormResourceAutoComplete
		{
			Filter = queryStringParams.Filter ?? string.Empty,
			PageNumber = queryStringParams.Page,
			PageSize = queryStringParams.PageSize
		});

		// Page size again comes from the request, not from the result.
		return Ok(new PaginatedList<AutoCompleteResponseDto>(_mapper.Map<List<AutoCompleteResponseDto>>(result.Items).AsReadOnly(), result.TotalCount, result.PageNumber, queryStringParams.PageSize));
	}

	/// <summary>
	/// Create a new instance of Form
	/// </summary>
	/// <param name="requestBody" example="{
	///   &quot;id&quot;: &quot;9bb94b67-63c9-4d5e-8e12-04c49754ac46&quot;,
	///   &quot;name&quot;: &quot;Form Resource&quot;,
	///   &quot;description&quot;: &quot;&quot;,
	///   &quot;organisationId&quot;: &quot;00000000-0000-0000-0000-000000000000&quot;,
	///   &quot;formItems&quot;: [
	///     {
	///       &quot;id&quot;: &quot;6cccb04e-cdd3-413c-ab29-61ef7a6e0b2f&quot;,
	///       &quot;name&quot;: &quot;&quot;,
	///       &quot;description&quot;: &quot;&quot;,
	///       &quot;type&quot;: &quot;note&quot;,
	///       &quot;configuration&quot;: {
	///         &quot;_itemType&quot;: &quot;note&quot;,
	///         &quot;text&quot;: &quot;&quot;,
	///         &quot;headingLevel&quot;: 0
	///       },
	///       &quot;columns&quot;: 0,
	///       &quot;hidden&quot;: false,
	///       &quot;order&quot;: 0
	///     }
	///   ],
	///   &quot;graphics&quot;: {
	///     &quot;resolution&quot;: {
	///       &quot;width&quot;: 816,
	///       &quot;height&quot;: 1059
	///     },
	///     &quot;zones&quot;: []
	///   },
	///   &quot;permissionEntries&quot;: [],
	///   &quot;recordCode&quot;: &quot;0000AAAA&quot;
	/// }"></param>
	/// <returns>
	/// This endpoint expects a JSON raw object with the form data to be created.
	/// </returns>
	/// <response code="200">New Form was successfully Created.</response>
	/// <response code="400">Bad Request</response>
	/// <response code="401">Unauthorized</response>
	[HttpPost]
	[Produces("application/json")]
	[Consumes("application/json")]
	[ProducesResponseType(200)]
	[ProducesResponseType(201)]
	[ProducesResponseType(400)]
	[ProducesResponseType(401)]
	public async Task<IActionResult> Create([FromBody] FormResourceDto requestBody)
	{
		// The handler returns the Guid of the stored resource. That Guid is the only data handed
		// back to the caller.
		Guid result = await _sender.Send(new CreateFormResource
		{
			FormResource = requestBody
		});
		// Responds 201 with the new Guid as the body. The Location header is generated from the id
		// route value.
		return CreatedAtRoute(new
		{
			id = result
		}, result);
	}

	/// <summary>
	/// Update an existing FormResource
	/// </summary>
	/// <param name="id" example="9bb94b67-63c9-4d5e-8e12-04c49754ac46">FormResource unique identifier</param>
	/// <param name="requestBody">The FormResource object to be updated</param>
	/// <param name="requestBody.id" example="9bb94b67-63c9-4d5e-8e12-04c49754ac46">FormResource unique identifier</param>
	/// <param name="requestBody.name">The resource name</param>
	/// <param name="requestBody.description">The resource description</param>
	/// <param name="requestBody.organisationId">The organisation ID</param>
	/// <param name="requestBody.formItems">Array of form items</param>
	/// <param name="requestBody.graphics">Graphics configuration</param>
	/// <param name="requestBody.permissionEntries">Permission entries array</param>
	/// <param name="requestBody.recordCode">Record code</param>
	/// <returns>Empty response if the form was successfully updated.</returns>
	/// <response code="200">Successfully updated</response>
	/// <response code="201">Successfully created </response>
	/// <response code="204">No content</response>
	/// <response code="400">Bad Request</response>
	/// <response code="401">Unauthorized</response>
	[HttpPatch("{id}")]
	[Produces("application/json")]
	[Consumes("application/json")]
	[ProducesResponseType(200)]
	[ProducesResponseType(201)]
	[ProducesResponseType(204)]
	[ProducesResponseType(400)]
	[ProducesResponseType(401)]
	public async Task<IActionResult> Update([FromRoute] Guid id, [FromBody] FormResourceDto requestBody)
	{
		// The route id and the whole body are both passed to the handler. This action does not
		// compare the route id with the id inside the body.
		bool result = await _sender.Send(new PatchFormResource
		{
			FormResource = requestBody,
			Id = id
		});
		// The handler's boolean is the only outcome signal: true gives 204 with no body, and false
		// gives 400.
		return result ? NoContent() : BadRequest();
	}
}
