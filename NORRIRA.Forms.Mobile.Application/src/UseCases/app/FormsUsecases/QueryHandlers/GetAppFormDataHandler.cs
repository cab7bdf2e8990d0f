/*
 * Looks up a single form-data record by RequestId. CreateFormDataHandler and
 * FormReadyForSubmissionHandler rely on this query.
 */
using MediatR;
using System;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;
using LiteDB;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.QueryHandlers
{
    public class GetAppFormDataHandler : IRequestHandler<GetAppFormData, AppFormData>
    {
        private readonly IUnitOfWork unitOfWork;

        public GetAppFormDataHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Task<AppFormData> Handle(GetAppFormData request, CancellationToken cancellationToken)
        {

            IRepository<AppFormData> repository = unitOfWork.GetRepository<AppFormData>(false);
            
            // The field name comes from nameof, so it is the C# property name, whereas the
            // FormFieldState and AppForm queries take names from BsonFieldHelper. The result is
            // whatever Single yields, which CreateFormDataHandler checks for null.
            AppFormData data = repository.Single(LiteDB.Query.EQ(nameof(AppFormData.RequestId), request.RequestId));
            return Task.FromResult(data);
        }
    }
}
