/*
 * Fetches one form definition by document id. The request's Id string is parsed into a LiteDB
 * ObjectId and wrapped in a BsonValue for FindById, so Id must be in ObjectId string form.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using LiteDB;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.QueryHandlers
{
    public class GetAppFormHandler : IRequestHandler<GetAppForm, AppForm>
    {
        private readonly IUnitOfWork unitOfWork;

        public GetAppFormHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Task<AppForm> Handle(GetAppForm request, CancellationToken cancellationToken)
        {
            AppForm form = unitOfWork.GetRepository<AppForm>(false).FindById(new BsonValue(new ObjectId(request.Id)));
            return Task.FromResult(form);
        }
    }
}
