/*
 * Exposes HTTP endpoints to read, list, create and update forms. Each action turns the request
 * into a MediatR request sent through ISender. Read actions then map the handler's result to a
 * response DTO with AutoMapper. The controller holds no state beyond the two injected services and
 * does no lookup or persistence of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text.Json;
using Asp.Versioning;
using AutoMapper;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using NORRIRA.Forms.Application.UseCases.FormRecords.Commands;
using NORRIRA.Forms.Application.UseCases.FormRecords.Queries;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using LANBERO.Application.UseCases;
using LANBERO.Shared.DTOs;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Web.Application.Controllers;

/// <summary>
/// The [controller] token makes the base route "Forms", which ASP.NET Core routing matches
/// case-insensitively; all actions are registered as API version 1.
/// </summary>
[ApiController]
[Route("[controller]")]
[ApiVersion("1")]
public class FormsController : ControllerBase
{
    private readonly ISender _sender;
    private readonly IMapper _mapper;

    public FormsController(ISender sender, IMapper mapper)
    {
        _sender = sender;
        _mapper = mapper;
    }

    [HttpGet("{formId}")]
    [Produces("application/json")]
    [ProducesResponseType(typeof(FormResponseDto), 200)]
    [ProducesResponseType(204)]
    [ProducesResponseType(400)]
    [ProducesResponseType(401)]
    public async Task<IActionResult> GetForm([FromRoute] Guid formId)
    {
        // GetForm and GetFormJson send the same query and differ only in the DTO type passed to
        // AutoMapper, so the shape of each response is decided by the mapping configuration.
        var form = await _sender.Send(new GetFormById { Id = formId });
        var jsonDto = _mapper.Map<FormResponseDto>(form);
        return Ok(jsonDto);
    }
    
    [HttpGet("{formId}/json")]
    [Produces("application/json")]
    [ProducesResponseType(typeof(FormJsonResponseDto), 200)]
    [ProducesResponseType(204)]
    [ProducesResponseType(400)]
    [ProducesResponseType(401)]
    public async Task<IActionResult> GetFormJson([FromRoute] Guid formId)
    {
        var form = await _sender.Send(new GetFormById { Id = formId });
        var jsonDto = _mapper.Map<FormJsonResponseDto>(form);
        return Ok(jsonDto);
    }

    [HttpGet]
    [Produces("application/json")]
    [ProducesResponseType(typeof(PaginatedList<FormDetailsResponseDto>), 200)]
    [ProducesResponseType(204)]
    [ProducesResponseType(400)]
    [ProducesResponseType(401)]
    public async Task<IActionResult> Get([FromQuery] SearchQueryStringParams queryStringParams)
    {
        // A missing filter becomes an empty string, so the query never carries a null filter; page
        // number and size are passed through unchanged.
        var query = new GetAllForms
        {
            Filter = queryStringParams.Filter ?? string.Empty,
            PageNumber = queryStringParams.Page,
            PageSize = queryStringParams.PageSize
        };
        var result = await _sender.Send(query);
        // Only the items are mapped. Total count and page number come from the handler's result,
        // but page size comes from the request; for example, ?page=2&pageSize=10 with 35 matches
        // builds the list with count 35, page 2 and size 10.
        var mappedResult = new PaginatedList<FormDetailsResponseDto>(_mapper.Map<List<FormDetailsResponseDto>>(result.Items).AsReadOnly(), result.TotalCount, result.PageNumber, queryStringParams.PageSize);
        return Ok(mappedResult);
    }
    
    [HttpGet("auto-complete")]
    [Produces("application/json")]
    [ProducesResponseType(typeof(PaginatedList<AutoCompleteResponseDto>), 200)]
    [ProducesResponseType(204)]
    [ProducesResponseType(400)]
    [ProducesResponseType(401)]
    public async Task<IActionResult> GetAutoComplete([FromQuery] SearchQueryStringParams queryStringParams)
    {
        // Built the same way as the list query, but as a FormAutoComplete request whose items are
        // mapped to the auto-complete DTO.
        var query = new FormAutoComplete
        {
            Filter = queryStringParams.Filter ?? string.Empty,
            PageNumber = queryStringParams.Page,
            PageSize = queryStringParams.PageSize
        };
        var result = await _sender.Send(query);
        var mappedResult = new PaginatedList<AutoCompleteResponseDto>(_mapper.Map<List<AutoCompleteResponseDto>>(result.Items).AsReadOnly(), result.TotalCount, result.PageNumber, queryStringParams.PageSize);
        return Ok(mappedResult);
    }

    [HttpPost]
    [Produces("application/json")]
    [Consumes("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(201)]
    [ProducesResponseType(400)]
    [ProducesResponseType(401)]
    public async Task<IActionResult> Create([FromBody] FormRequestDto requestBody)
    {
        var command = new CreateForm { FormRequestDto = requestBody};
        // The handler's reply is used as the new form's id and becomes both the response body and
        // the id route value.
        var createdId = await _sender.Send(command);
        var link = new { id = createdId };
        // Answers 201 with the id as the body; with no route name given, the Location header is
        // generated from the anonymous route values holding that id.
        return CreatedAtRoute(link, createdId);
    }

    [HttpPut("{id}")]
    [Produces("application/json")]
    [Consumes("application/json")]
    [ProducesResponseType(200)]
    [ProducesResponseType(404)]
    [ProducesResponseType(400)]
    [ProducesResponseType(409)]
    [ProducesResponseType(401)]
    public async Task<IActionResult> Update([FromRoute] Guid id, [FromBody] FormRequestDto requestBody)
    {
        // The route id and the body are sent together in one command; the handler's reply is not
        // used and the action answers 200 with no body.
        var command = new UpdateForm { FormId = id, FormRequestDto = requestBody};
        await _sender.Send(command);
        return Ok();
    }
    
    
}
