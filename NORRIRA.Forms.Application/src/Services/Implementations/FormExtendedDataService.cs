using MongoDB.Driver;
using NORRIRA.Forms.Mongo.Domain.Entities;

namespace NORRIRA.Forms.Application.Services.Implementations;

/// <summary>
/// Default extension point: no extra data is joined to a submission and no extra filter is added.
/// </summary>
public class FormExtendedDataService : IFormExtendedDataService
{
    public Task<Dictionary<string, object>> GetExtendedData(object referenceId)
    {
        return Task.FromResult(new Dictionary<string, object>());
    }

    public Task<FilterDefinition<FormData>> ExtendQuery(Dictionary<string, string> metaData)
    {
        return Task.FromResult<FilterDefinition<FormData>>(null!);
    }
}
