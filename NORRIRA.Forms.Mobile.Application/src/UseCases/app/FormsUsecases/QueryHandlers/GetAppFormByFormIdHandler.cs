/*
 * Finds a stored form definition by FormId, optionally narrowed by version text and version id.
 * The LiteDB filter starts as FormId equality, and each optional condition is ANDed on. Every
 * match is then sorted by FormVersionId, highest first, and the first one is returned, or null
 * when nothing matches.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using LiteDB;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.QueryHandlers
{
    public class GetAppFormByFormIdHandler : IRequestHandler<GetAppFormByFormId, AppForm>
    {
        private readonly IUnitOfWork unitOfWork;

        public GetAppFormByFormIdHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Task<AppForm> Handle(GetAppFormByFormId request, CancellationToken cancellationToken)
        {
            IRepository<AppForm> repository = unitOfWork.GetRepository<AppForm>(false);
            
            BsonExpression expression = Query.EQ(BsonFieldHelper.GetBsonFieldName<AppForm>(x => x.FormId), request.FormId);
            
            // A null, empty or whitespace Version adds no condition.
            if(!string.IsNullOrWhiteSpace(request.Version))
            {
                expression = Query.And(expression, Query.EQ(BsonFieldHelper.GetBsonFieldName<AppForm>(x => x.FormVersion), request.Version));
            }
            // A VersionId of null, zero or below adds no condition. For example, VersionId 3
            // together with Version "2.0" requires both to match.
            if(request.VersionId is not null and > 0)
            {
                expression = Query.And(expression, Query.EQ(BsonFieldHelper.GetBsonFieldName<AppForm>(x => x.FormVersionId), request.VersionId));
            }

            // With no version filters, several versions of the same form can match; the latest
            // (highest version id) is given.
            return Task.FromResult(repository.Fetch(expression).OrderByDescending(x => x.FormVersionId).FirstOrDefault());
        }
    }
}
