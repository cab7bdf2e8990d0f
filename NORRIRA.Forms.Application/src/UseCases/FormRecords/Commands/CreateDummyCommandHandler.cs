/*
 * Handles CreateDummyCommand by inserting the carried Dummy through the Mongo unit of work's Dummy
 * repository. No relational unit of work or specification is involved.
 */
using NORRIRA.Forms.Domain.Entities.V2;
using MediatR;
using LANBERO.Application.Common;
using LANBERO.Application.Common.MongoDb;
using LANBERO.Application.Common.Requests;
using LANBERO.Application.Common.Specifications;
using LANBERO.Shared.Models;
using MongoDB.Driver;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.Commands;

public class CreateDummyCommandHandler(IMongoUnitOfWork mongoUnitOfWork) : IRequestHandler<CreateDummyCommand, bool>
{
    public async Task<bool> Handle(CreateDummyCommand request, CancellationToken cancellationToken)
    {
        await mongoUnitOfWork.GetRepository<Dummy>().Insert(request.Form, cancellationToken);

        // The result is a constant true once Insert completes, so it carries no information beyond
        // the call finishing without throwing.
        return true;
    }
}
