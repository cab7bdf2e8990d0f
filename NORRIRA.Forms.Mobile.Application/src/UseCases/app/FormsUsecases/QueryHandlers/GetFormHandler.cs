/*
 * Answers a GetForm query by loading the stored AppForm whose id is the LiteDB ObjectId built from
 * the request's FormId string.
 */
using LiteDB;
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.QueryHandlers
{
    public class GetFormHandler : IRequestHandler<GetForm, AppForm>
    {
        IUnitOfWork unitOfWork;
        public GetFormHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }
        public Task<AppForm> Handle(GetForm request, CancellationToken cancellationToken)
        {
            // FormId must hold ObjectId text because the ObjectId constructor parses it before the
            // id lookup; the result comes back as a completed task.
            var response = unitOfWork.GetRepository<AppForm>(false).FindById(new LiteDB.BsonValue(new ObjectId(request.FormId)));
            return Task.FromResult(response);
        }
    }
}
