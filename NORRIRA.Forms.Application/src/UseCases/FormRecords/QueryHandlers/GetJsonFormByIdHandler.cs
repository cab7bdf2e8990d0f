/*
 * Answers GetFormByJsonId from Mongo alone by loading the JsonForm whose Id equals the request's
 * string Id. Its FormData is written to a JSON string with Newtonsoft converters and a contract
 * resolver, then parsed into a Form by FormSerializer.FromJson. A blank Id or an unmatched Id
 * yields null instead of an exception.
 */
using MediatR;
using NORRIRA.Forms.Application.Common.Converters;
using NORRIRA.Forms.Application.UseCases.FormRecords.Queries;
using NORRIRA.Forms.Domain.Common.Converters;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Mongo.Domain.Entities;
using MongoDB.Driver;
using Newtonsoft.Json;
using LANBERO.Application.Common.MongoDb;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.QueryHandlers;

public class GetJsonFormByIdHandler : IRequestHandler<GetFormByJsonId, Form>
{
    private readonly IMongoUnitOfWork mongoUnitOfWork;

    public GetJsonFormByIdHandler(IMongoUnitOfWork mongoUnitOfWork)
    {
        this.mongoUnitOfWork = mongoUnitOfWork;
    }

    public async Task<Form> Handle(GetFormByJsonId request, CancellationToken cancellationToken)
    {
        // Null, empty and whitespace-only ids return null before any database call.
        if (string.IsNullOrWhiteSpace(request.Id)) return null;

        var formRecord = await mongoUnitOfWork.GetRepository<JsonForm>().Find(
            Builders<JsonForm>.Filter
                              .Eq(y => y.Id, request.Id));

        // No matching document also yields null, so callers must handle a null Form.
        if (formRecord is null) return null;

        var settings = new JsonSerializerSettings();
        settings.Converters.Add(new BsonToJsonConverter());
        settings.Converters.Add(new ViewItemConverter());
        settings.ContractResolver = new JsonPrivateResolver();

        var json = JsonConvert.SerializeObject(formRecord.FormData, settings);

        // The settings apply only to writing the JSON; parsing uses FromJson's one-argument
        // overload.
        return FormSerializer.FromJson(json);
    }
}
