/*
 * Runs one form-data submission in a fixed order: a subclass hook runs first, then the data is
 * stored by sending a StoreFormData command through the mediator, and then a second hook runs. Any
 * exception from a hook or from the store is caught and logged. The caller then gets a response
 * marked InternalServerError rather than an exception.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using NORRIRA.Forms.Application.UseCases.FormDataStorage.Commands;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Application.Services;
public abstract class FormDataCreateBase
{
    private readonly ISender _sender;
    private readonly ILogger<FormDataCreateBase> _logger;

    protected abstract Task PreCreateFormData(FormDataSubmit formDataSubmit, Guid? formId, object? requestId);
    protected abstract Task PostCreateFormData(object dataId, FormDataSubmit formDataSubmit);

    protected FormDataCreateBase(ISender sender, ILogger<FormDataCreateBase> logger)
    {
        _sender = sender;
        _logger = logger;
    }

    private async Task<object> CreateFormDataAsync(FormDataSubmit formDataSubmit)
    {
        var formDataCommand = new StoreFormData { FormDataSubmit = formDataSubmit };
        return await _sender.Send(formDataCommand);
    }

    /// <summary>
    /// The outcome is reported only through SubmissionResult. If the store succeeds but the post
    /// hook throws, Id stays set while the result is InternalServerError.
    /// </summary>
    public async Task<FormDataSubmitResponse> ProcessFormData(FormDataSubmit formDataSubmit)
    {
        var submitResponse = new FormDataSubmitResponse();
        try
        {
            await PreCreateFormData(formDataSubmit, formDataSubmit.FormId, formDataSubmit.RequestId);
            var id = await CreateFormDataAsync(formDataSubmit);
            // The stored id comes back as object and is turned into a string; a null id leaves Id
            // null.
            submitResponse.Id = id?.ToString();
            // The hook gets the response object, with Id already filled in, as its dataId
            // argument.
            await PostCreateFormData(submitResponse, formDataSubmit);
            submitResponse.SubmissionResult = SubmissionResultType.Created;
        }
        catch (Exception ex)
        {
            submitResponse.SubmissionResult = SubmissionResultType.InternalServerError;
            // The innermost exception's message becomes the log text, and the full exception is
            // attached.
            _logger.LogError(ex, ex.GetBaseException().Message);
        }
        return submitResponse;
    }
}
