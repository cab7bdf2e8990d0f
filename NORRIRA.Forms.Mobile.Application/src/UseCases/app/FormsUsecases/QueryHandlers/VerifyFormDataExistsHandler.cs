/*
 * Answers whether a form-data record with the given RequestId exists, using the repository's
 * Exists so that no record is returned. It builds the field name with nameof, exactly as
 * GetAppFormDataHandler does, so both agree on which records match.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using LiteDB;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.QueryHandlers
{
    public class VerifyFormDataExistsHandler : IRequestHandler<VerifyFormDataExists, bool>
    {
        private readonly IUnitOfWork unitOfWork;

        public VerifyFormDataExistsHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Task<bool> Handle(VerifyFormDataExists request, CancellationToken cancellationToken)
        {
            IRepository<AppFormData> repository = unitOfWork.GetRepository<AppFormData>(false);
            
            return Task.FromResult(repository.Exists(Query.EQ(nameof(AppFormData.RequestId), request.RequestId)));
        }
    }
}
