/*
 * Fetches one stored form-data record by id and can attach the form definition it belongs to.
 * ProcessFetchAsync runs the pre hook and sends FetchFormData through the mediator. It then reads
 * "FormUniqueId" from the returned metadata, looks up that form with GetFormByJsonId and maps it
 * to FormResponseDto. Last it runs the post hook. Exceptions are logged and swallowed, so the
 * caller gets whatever response was built up to that point.
 */
using AutoMapper;
using MediatR;
using Microsoft.Extensions.Logging;
using NORRIRA.Forms.Application.UseCases.FormDataStorage.Queries;
using NORRIRA.Forms.Application.UseCases.FormRecords.Queries;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Application.Services;
public abstract class FormDataFetchBase
{
    private readonly ISender _sender;
    private readonly IMapper _mapper;
    private readonly ILogger<FormDataFetchBase> _logger;
    protected abstract Task PreFetchAsync(Dictionary<string, object> metaData, object? requestId);
    protected abstract Task PostFetchAsync(Dictionary<string, object> metaData, object? requestId);
    protected FormDataFetchBase(ISender sender, IMapper mapper, ILogger<FormDataFetchBase> logger)
    {
        _sender = sender;
        _mapper = mapper;
        _logger = logger;
    }

    protected async Task<FormDataResponse> FetchFormDataAsync(string id, object requestId, Guid? ownerId)
    {
        // A null owner is sent as Guid.Empty because the query's OwnerId is not nullable.
        var query = new FetchFormData() { Id = id, RequestId = requestId, OwnerId = ownerId ?? Guid.Empty };
        return await _sender.Send(query);
    }

    protected async Task<Form?> FetchFormAsync(string formId)
    {
        return await _sender.Send(new GetFormByJsonId { Id = formId });
    }

    public async Task<FormDataResponse> ProcessFetchAsync(FormDataFetch formDataFetch)
    {
        var response = new FormDataResponse();
        try
        {
            await PreFetchAsync(formDataFetch.Metadata, formDataFetch.RequestId);
            response = await FetchFormDataAsync(formDataFetch.Id, formDataFetch.RequestId, formDataFetch.OwnerId);
            // If the key is missing, formId is null, and that null is still passed to
            // FetchFormAsync.
            var formId = response.Metadata.GetValueOrDefault("FormUniqueId")?.ToString();
            // The form is looked up even when IncludeForm is false. It is only used when it was
            // found and IncludeForm is true.
            var form = await FetchFormAsync(formId);
            if (form is not null && formDataFetch.IncludeForm)
            {
                response.Form = _mapper.Map<FormResponseDto>(form);
            }
            await PostFetchAsync(formDataFetch.Metadata, formDataFetch.RequestId);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }
        // If the failure came before the fetch, this is the empty response created at the start.
        // If it came after, this is the fetched data without the post hook having run.
        return response;
    }
}
