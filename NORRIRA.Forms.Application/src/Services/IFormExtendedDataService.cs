using MongoDB.Driver;
using NORRIRA.Forms.Mongo.Domain.Entities;

namespace NORRIRA.Forms.Application.Services;

public interface IFormExtendedDataService
{
    /// <summary>
    /// Extend data
    /// </summary>
    /// <param name="referenceId"></param>
    /// <returns></returns>
    Task<Dictionary<string, object>> GetExtendedData(object referenceId);

    /// <summary>
    /// Extend query with other field metadata 
    /// </summary>
    /// <param name="metaData"></param>
    /// <returns></returns>
    Task<FilterDefinition<FormData>> ExtendQuery(Dictionary<string, string> metaData);
}
