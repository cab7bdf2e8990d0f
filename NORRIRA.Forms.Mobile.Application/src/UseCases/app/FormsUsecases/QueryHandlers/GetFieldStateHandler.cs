/*
 * Reads the state of one field in one form-data record. It uses the same FieldId and FormDataId
 * filter that PatchFieldStateHandler uses to find a state before updating it.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using LiteDB;
using System.Linq.Expressions;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.QueryHandlers
{
    public class GetFieldStateHandler : IRequestHandler<GetFieldState, FormFieldState>
    {
        private readonly IUnitOfWork unitOfWork;

        public GetFieldStateHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Task<FormFieldState> Handle(GetFieldState request, CancellationToken cancellationToken)
        {
            IRepository<FormFieldState> repository = unitOfWork.GetRepository<FormFieldState>(false);
            BsonExpression expression = Query.EQ(BsonFieldHelper.GetBsonFieldName<FormFieldState>(x => x.FieldId), request.FieldId);
            
            // FormDataId is compared as an ObjectId, matching how PatchFieldStateHandler stores
            // and queries it, so the string must be in ObjectId form.
            expression = Query.And(expression, Query.EQ(BsonFieldHelper.GetBsonFieldName<FormFieldState>(x => x.FormDataId), new ObjectId(request.FormDataId)));
            // Single returns the one state that matches both the field and the form-data record.
            return Task.FromResult(repository.Single(expression));
        }
    }
}
