/*
 * Creates a new form. The request DTO is built into a form, serialized to JSON and inserted into
 * MongoDB with version "1". Then, in a relational transaction, a FormRecord is saved together with
 * a FormVersion that points at the Mongo document's id and is made current. The handler returns
 * the new record's Id. Any failure is rethrown to the caller.
 */
using AutoMapper;
using MediatR;
using LANBERO.Application.Common.MongoDb;
using LANBERO.Application.Common.Requests;
using LANBERO.Domain.ValueObjects;
using NORRIRA.Forms.Domain.Entities;
using LANBERO.Application.Common;
using NORRIRA.Forms.Domain.Common.FormBuilder;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Mongo.Domain.Entities;
using MongoDB.Bson;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.Commands;

public partial class CreateForm : IRequest<Guid>
{
    public required FormRequestDto FormRequestDto { get; set; }

    /// <summary>
    /// unitOfWork and repository used below come from the RequestHandler base, not from this class.
    /// </summary>
    internal class CreateFormHandler : RequestHandler<CreateForm, FormRecord, Guid>
    {
        private readonly IMongoUnitOfWork _mongoUnitOfWork;
        public CreateFormHandler(IUnitOfWork unitOfWork, IMongoUnitOfWork mongoUnitOfWork) : base(unitOfWork)
        {
            _mongoUnitOfWork = mongoUnitOfWork;
        }

        protected override async Task<Guid> HandleRequest(CreateForm request, CancellationToken cancellationToken)
        {
            // A null build result becomes an exception here, so nothing is written to either
            // store.
            var form = FormBuilder.GetBuilder(request.FormRequestDto).Build() ?? throw new Exception("Form cannot be null");

            // Version 1 here has to match the Mongo FormVersion string and the FormVersion
            // entity's VersionNumber set below.
            var formEntity = new FormRecord
            {
                FormName = form.Title,
                CurrentVersionNumber = 1,
            };

            try
            {
                // This submit is to the mongo DB, so if the overall transaction fails, the mongo DB will not be rolled back
                var formVersion = $"{formEntity.CurrentVersionNumber}";
                var serializedForm = FormSerializer.ToJson(form);
                var jsonForm = new JsonForm
                {
                    FormData = BsonDocument.Parse(serializedForm),
                    FormName = request.FormRequestDto.Name,
                    FormVersion = formVersion,
                    CreatedOn = DateTimeOffset.UtcNow
                };
                await _mongoUnitOfWork.GetRepository<JsonForm>().Insert(jsonForm, cancellationToken);

                // Begin transaction
                var transaction = unitOfWork.BeginTransaction();
                try
                {
                    // The Insert is expected to fill in Id. A blank Id means no document link can
                    // be made, and the throw triggers the rollback.
                    if (string.IsNullOrWhiteSpace(jsonForm.Id))
                        throw new Exception("Unable to create the form");

                    var formVersionEntity = new FormVersion
                    {
                        FormJsonId = jsonForm.Id,
                        VersionNumber = 1,
                    };

                    formEntity.AddVersion(formVersionEntity);
                    // The first save stores the record with its version. The CurrentVersion link
                    // is then set and saved in a second step. Both saves run inside one
                    // transaction, so they persist together or not at all.
                    await repository.Add(formEntity);
                    await Result.GetResult.For(unitOfWork);

                    formEntity.CurrentVersion = formVersionEntity;
                    repository.Update(formEntity);
                    await Result.GetResult.For(unitOfWork);

                    await transaction.CommitAsync(cancellationToken);
                }
                catch
                {
                    // Rollback undoes both saves; the rethrow passes the original error up to the
                    // caller.
                    await transaction.RollbackAsync(cancellationToken);
                    throw;
                }
                finally
                {
                    // Dispose runs on success and on failure alike.
                    if (transaction is not null)
                        await transaction.DisposeAsync();
                }
            }
            catch
            {
                throw;
            }
            // Only reached after the commit, so the returned Id belongs to a saved record.
            return formEntity.Id;
        }
    }
}
