/*
 * Returns one page of FormRecord rows, filtered by the request's Filter, newest CreatedOn first,
 * with CurrentVersion and FormVersions loaded. Each FormRecord handed to the paging callback that
 * has a current version gets its JSON form document fetched from Mongo by FormJsonId. That
 * document's FormData is written to a JSON string with Newtonsoft settings and parsed back into a
 * Form on CurrentVersion.Form. Records without a current version, or whose document or FormData is
 * missing, keep Form as loaded. The callback blocks on each lookup, so every attached Form is in
 * place before the page is returned.
 */
using LANBERO.Application.UseCases;
using MediatR;
using LANBERO.Shared.Models;
using NORRIRA.Forms.Application.Common.Converters;
using NORRIRA.Forms.Mongo.Domain.Entities;
using MongoDB.Driver;
using Newtonsoft.Json;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Domain.Common.Converters;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Domain.Common.Helpers;
using LANBERO.Application.Common;
using LANBERO.Application.Common.Extensions;
using LANBERO.Application.Common.MongoDb;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.Queries;

public class GetAllForms : PaginatedRequest, IRequest<PaginatedList<FormRecord>>
{
    internal class GetAllFormsHandler(IUnitOfWork unitOfWork, IMongoUnitOfWork mongoUnitOfWork)
        : RequestHandler<GetAllForms, FormRecord, PaginatedList<FormRecord>>(unitOfWork)
    {
        protected override async Task<PaginatedList<FormRecord>> HandleRequest(
            GetAllForms request,
            CancellationToken cancellationToken)

        {
            // x => true matches every row, so only request.Filter narrows the set; both navigation
            // includes are needed because the callback reads CurrentVersion.
            var specification = GenericSpecification<FormRecord>.Build(
                                    x => true,
                                    request.Filter)
                                .AddIncludes(nameof(FormRecord.CurrentVersion))
                                .AddIncludes(nameof(FormRecord.FormVersions))
                                .AddOrderByDesc(x => x.CreatedOn);

            // The repository is taken once, outside the callback, and shared by every lookup on
            // this page.
            var mongoRepository = mongoUnitOfWork.GetRepository<JsonForm>();

            // One settings instance is built per request and reused for both writing and parsing
            // each form's JSON.
            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new BsonToJsonConverter());
            settings.Converters.Add(new ViewItemConverter());
            settings.ContractResolver = new JsonPrivateResolver();

            return await repository
                         .GetQuery(specification)
                         .PaginatedListAsync(request.PageNumber,
                                             request.PageSize,
                                             x =>
                                             {
                                                 // A record with no current version has no FormJsonId
                                                 // to look up, so it is left untouched.
                                                 if (x.CurrentVersion is null)
                                                 {
                                                     return;
                                                 }

                                                 // The paging callback returns nothing, so the async
                                                 // Mongo lookup is run on a task and waited for; Wait
                                                 // with the token throws if the request is cancelled.
                                                 Task.Run(async () =>
                                                 {
                                                     var formJson = await mongoRepository.Find(
                                                         Builders<JsonForm>.Filter
                                                                           .Eq(y => y.Id,
                                                                               x.CurrentVersion.FormJsonId));

                                                     // A missing document or a document without FormData
                                                     // leaves CurrentVersion.Form unchanged rather than
                                                     // failing the page.
                                                     if (formJson is null || formJson.FormData is null)
                                                     {
                                                         return;
                                                     }

                                                     var json = JsonConvert
                                                                .SerializeObject(formJson.FormData,
                                                                    settings);

                                                     // The same settings used to write the JSON are
                                                     // passed to FormSerializer.FromJson here.
                                                     x.CurrentVersion.Form = FormSerializer.FromJson(json, settings);
                                                 }, cancellationToken).Wait(cancellationToken);
                                             });
        }
    }
}
