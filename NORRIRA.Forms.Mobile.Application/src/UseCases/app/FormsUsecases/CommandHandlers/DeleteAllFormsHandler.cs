/*
 * Clears the AppForm repository and returns the integer that Clear reports, wrapped in a completed
 * task because no asynchronous work is done. AppFormData and field-state records live in other
 * repositories and are left untouched.
 */
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.CommandHandlers
{
    public class DeleteAllFormsHandler : IRequestHandler<DeleteAllForms, int>
    {
        private readonly IUnitOfWork unitOfWork;

        public DeleteAllFormsHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Task<int> Handle(DeleteAllForms request, CancellationToken cancellationToken)
        {
            var forms = unitOfWork.GetRepository<AppForm>(false);
            

            return Task.FromResult(forms.Clear());
        }
    }
}
