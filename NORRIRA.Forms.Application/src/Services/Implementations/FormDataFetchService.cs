/*
 * A data fetch service that supplies empty pre-fetch and post-fetch hooks, leaving fetching
 * entirely to FormDataFetchBase.
 */
using AutoMapper;
using MediatR;
using NORRIRA.Forms.Interface.Adapter.Models.DataView;

namespace NORRIRA.Forms.Application.Services.Implementations;

public class FormDataFetchService : FormDataFetchBase
{
    #region Public Constructors

    public FormDataFetchService(
        ISender sender,
        IMapper mapper,
        ILogger<FormDataFetchBase> logger)
        : base(sender, mapper, logger){}
    #endregion Public Constructors
    #region Public Methods
    /// <summary>
    /// Returns a completed task, so the metadata and request id are ignored and nothing runs before
    /// or after the fetch.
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
