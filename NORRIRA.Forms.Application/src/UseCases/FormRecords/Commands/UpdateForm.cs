/*
 * Saves a new version of an existing form. It loads the FormRecord with its current version,
 * builds the form from the request and raises CurrentVersionNumber by one. The serialized form is
 * inserted into MongoDB under that number. A relational transaction then adds a FormVersion
 * pointing at the Mongo document and makes it current. After the commit,
 * SendFormUpdateNotificationEvent is published with the old and new version numbers. Any failure
 * before the commit throws, so no event goes out.
 */
using MediatR;
using LANBERO.Application.Common;
using LANBERO.Application.Common.EventBus;
using LANBERO.Application.Common.Exceptions;
using LANBERO.Application.Common.MongoDb;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;
using LANBERO.Domain.ValueObjects;
using NORRIRA.Forms.Domain.Common.FormBuilder;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Mongo.Domain.Entities;
using MongoDB.Bson;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Application.Common.Events;
using LANBERO.Domain.Service.Providers.Http;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.Commands;

public partial class UpdateForm : IRequest
{
    public Guid FormId { get; set; }
    public required FormRequestDto FormRequestDto { get; set; }

    internal class UpdateFormHandler : RequestHandler<UpdateForm, FormRecord>
    {
        private readonly IMongoUnitOfWork _mongoUnitOfWork;
        private readonly EventManager _eventManager;
        public UpdateFormHandler(IUnitOfWork unitOfWork, IMongoUnitOfWork mongoUnitOfWork, EventManager eventManager) : base(unitOfWork)
        {
            _mongoUnitOfWork = mongoUnitOfWork;
            _eventManager = eventManager;
        }

        protected override async Task HandleRequest(UpdateForm request, CancellationToken cancellationToken)
        {
            // Including CurrentVersion loads that navigation together with the record.
            var spec = new GenericSpecification<FormRecord>(x => x.Id == request.FormId, null)
                .AddIncludes(nameof(FormRecord.CurrentVersion));

            var currentForm = await repository.FirstAsync(spec);

            // An unknown FormId throws NotFoundException before anything is built or written.
            if (currentForm is null)
                throw new NotFoundException();

            var form = FormBuilder.GetBuilder(request.FormRequestDto).Build() ?? throw new Exception("Form cannot be null");

            currentForm.FormName = form.Title;
            // Example: a record at version 3 becomes 4. "4" is then the Mongo FormVersion and the
            // new FormVersion's VersionNumber, and the event gets 3 and 4. The change is in memory
            // only until Update and the save below.
            currentForm.CurrentVersionNumber += 1;

            try
            {
                // This submit is to the mongo DB, so if the overall transaction fails, the mongo DB will not be rolled back
                var formVersion = $"{currentForm.CurrentVersionNumber}";
                var serializedForm = FormSerializer.ToJson(form);
                var jsonForm = new JsonForm
                {
                    FormData = BsonDocument.Parse(serializedForm),
                    FormName = request.FormRequestDto.Name,
                    FormVersion = formVersion,
                    CreatedOn = DateTimeOffset.UtcNow
                };
                await _mongoUnitOfWork.GetRepository<JsonForm>().Insert(jsonForm, cancellationToken);

                var transaction = unitOfWork.BeginTransaction();
                try
                {
                    // As in creation, a blank Mongo Id means no version can be linked, and the
                    // throw rolls back.
                    if (string.IsNullOrWhiteSpace(jsonForm.Id))
                        throw new Exception("Unable to create the form");

                    var formVersionEntity = new FormVersion
                    {
                        FormJsonId = jsonForm.Id,
                        VersionNumber = currentForm.CurrentVersionNumber,
                        FormRecordId = currentForm.Id
                    };

                    // The version is added through its own repository with FormRecordId set
                    // explicitly, not through the record.
                    await unitOfWork.GetRepository<FormVersion>(false).Add(formVersionEntity);

                    currentForm.CurrentVersion = formVersionEntity;
                    // Both the navigation and the id property are pointed at the new version.
                    currentForm.CurrentVersionId = formVersionEntity.Id;
                    repository.Update(currentForm);
                    // One save writes the new version and the updated record, and the commit
                    // follows.
                    await Result.GetResult.For(unitOfWork);

                    await transaction.CommitAsync(cancellationToken);
                }
                catch
                {
                    await transaction.RollbackAsync(cancellationToken);
                    throw;
                }
                finally
                {
                    if (transaction is not null)
                        await transaction.DisposeAsync();
                }

                // The new version is saved, so the apps are told of the change.
                var organisation = string.Empty;
                // If the lookup throws, organisation stays an empty string and the event is still
                // published.
                try { organisation = HttpContextProvider.GetOrganisationId().ToString(); } catch { /* anonymous caller */ }
                // The event is published only after the commit. If publishing throws, the error
                // reaches the caller even though the new version is already saved.
                await _eventManager.Publish(new SendFormUpdateNotificationEvent(currentForm.FormName, currentForm.CurrentVersionNumber - 1,
                    currentForm.CurrentVersionNumber, currentForm.Id, organisation), cancellationToken);
            }
            catch
            {
                throw;
            }
        }
    }
}
