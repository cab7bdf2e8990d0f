/*
 * Loads one FormRecord by Id with its CurrentVersion, throwing NotFoundException when no record
 * matches. When a current version exists, its JSON form document is fetched from Mongo by
 * FormJsonId. The document's FormData is written to a JSON string with Newtonsoft settings and
 * parsed into a Form stored on CurrentVersion.Form. A missing current version, document or
 * FormData returns the record without that Form.
 */
using LANBERO.Application.Common;
using LANBERO.Application.Common.Exceptions;
using LANBERO.Application.Common.Extensions;
using NORRIRA.Forms.Application.Common.Converters;
using NORRIRA.Forms.Application.UseCases.FormRecords.Queries;
using NORRIRA.Forms.Domain.Common.Converters;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Mongo.Domain.Entities;
using MediatR;
using MongoDB.Driver;
using Newtonsoft.Json;
using LANBERO.Application.Common.MongoDb;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;
using LANBERO.Application.UseCases;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.Queries;

public class GetFormById : OrganisationRequest, IRequest<FormRecord>
{
    public Guid Id { get; set; }

    internal class GetFormByIdHandler(IUnitOfWork unitOfWork, IMongoUnitOfWork mongoUnitOfWork)
        : RequestHandler<GetFormById, FormRecord, FormRecord>(unitOfWork)
    {
        protected override async Task<FormRecord> HandleRequest(
            GetFormById request, CancellationToken cancellationToken)
        {
            // Only CurrentVersion is included; FormVersions are not loaded for a single record.
            var specification = GenericSpecification<FormRecord>
                                .Build(x => x.Id == request.Id)
                                .AddIncludes(nameof(FormRecord.CurrentVersion));

            // The null fallback throws NotFoundException when nothing is found. The outcome for
            // duplicate matches depends on SingleAsync.
            var formRecord = await repository
                                   .SingleAsync(specification) ??
                             throw new NotFoundException();

            // Without a current version there is no FormJsonId to resolve, so the record is
            // returned as loaded.
            if (formRecord.CurrentVersion is null) return formRecord;

            if (formRecord.CurrentVersion is not null)
            {
                var formJson = await mongoUnitOfWork.GetRepository<JsonForm>().Find(
                    Builders<JsonForm>.Filter
                                      .Eq(y => y.Id, formRecord.CurrentVersion.FormJsonId));

                // A missing Mongo document or empty FormData is not an error; the record is
                // returned with Form unset.
                if (formJson is null || formJson.FormData is null) return formRecord;

                // The converters and contract resolver shape only how FormData is written to the
                // JSON string below.
                var settings = new JsonSerializerSettings();
                settings.Converters.Add(new BsonToJsonConverter());
                settings.Converters.Add(new ViewItemConverter());
                settings.ContractResolver = new JsonPrivateResolver();

                var json = JsonConvert.SerializeObject(formJson.FormData, settings);

                // Parsing uses FormSerializer.FromJson's one-argument overload, so the settings
                // above do not reach this step.
                formRecord.CurrentVersion.Form = FormSerializer.FromJson(json);
            }

            return formRecord;
        }
    }
}
