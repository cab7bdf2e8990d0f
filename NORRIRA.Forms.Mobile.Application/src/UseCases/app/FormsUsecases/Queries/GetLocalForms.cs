/*
 * Returns the AppForm definitions held in the local repository. The nested handler does only
 * synchronous work and wraps the GetAll result in a completed task. It passes the enumerable back
 * as the repository gives it, with no filtering or ordering added.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Application.Common;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries 
{
    public class GetLocalForms : IRequest<IEnumerable<AppForm>>
    {
        internal class GetLocalFormsHandler : IRequestHandler<GetLocalForms, IEnumerable<AppForm>> 
        {
            private readonly IUnitOfWork unitOfWork;

            public GetLocalFormsHandler(IUnitOfWork unitOfWork)
            {
                this.unitOfWork = unitOfWork;
            }
            public async Task<IEnumerable<AppForm>> Handle(GetLocalForms request, CancellationToken cancellationToken)
            {
                return await Task.FromResult(unitOfWork.GetRepository<AppForm>(false).GetAll());
            }
        }
    }       
}
