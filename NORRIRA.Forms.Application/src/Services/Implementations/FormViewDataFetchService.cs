/*
 * A view fetch service with no-op hooks, so ProcessFetchViewAsync only loads the submission and
 * form and builds the view.
 */
using AutoMapper;
using MediatR;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;

namespace NORRIRA.Forms.Application.Services.Implementations;

public class FormViewDataFetchService : FormViewDataFetchBase
{
    #region Public Constructors

    public FormViewDataFetchService(
        ISender sender,
        IMapper mapper,
        ILogger<FormViewDataFetchBase> logger)
        : base(sender, mapper, logger)
    {
    }
    #endregion Public Constructors
    #region Public Methods
    /// <summary>
    /// Both hooks return a completed task at once; the metadata and request id are not used.
    /// </summary>
    protected override Task PreFetchAsync(Dictionary<string, object> metaData, object requestId)
    {
        return Task.CompletedTask;
    }

    protected override Task PostFetchAsync(Dictionary<string, object> metaData, object requestId)
    {
        return Task.CompletedTask;
    }
    #endregion Public Methods
}
