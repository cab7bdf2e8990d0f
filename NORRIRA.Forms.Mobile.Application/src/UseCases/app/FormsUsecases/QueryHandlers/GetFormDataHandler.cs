/*
 * Answers a GetFormData query by fetching, through the unit of work's repository, the stored
 * AppFormData whose RequestId field equals the one in the request.
 */
using LiteDB;
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.QueryHandlers
{
    public class GetFormDataHandler : IRequestHandler<GetFormData, AppFormData>
    {
        IUnitOfWork unitOfWork;
        public GetFormDataHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }
        public Task<AppFormData> Handle(GetFormData request, CancellationToken cancellationToken)
        {
            // Query.EQ matches the RequestId field by its property name; the lookup runs
            // synchronously and the cancellation token is not consulted.
            var response = unitOfWork.GetRepository<AppFormData>(false).Single(Query.EQ(nameof(AppFormData.RequestId), request.RequestId));
            return Task.FromResult(response);
        }
    }
}
