/*
 * Sets the action and value of one field within one form-data record. It looks for a
 * FormFieldState that matches both the field id and the form-data ObjectId and updates it when
 * found. Otherwise it creates one, stores it in the field-state repository, and appends it to the
 * parent AppFormData's FormFieldStates list before saving the parent.
 */
using LiteDB;
using MediatR;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.CommandHandlers
{
    public class PatchFieldStateHandler : IRequestHandler<PatchFieldState>
    {
        private readonly IUnitOfWork unitOfWork;

        public PatchFieldStateHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Task Handle(PatchFieldState request, CancellationToken cancellationToken)
        {
            IRepository<FormFieldState> repository = unitOfWork.GetRepository<FormFieldState>(false);
            BsonExpression expression = Query.EQ(BsonFieldHelper.GetBsonFieldName<FormFieldState>(x => x.FieldId), request.FieldId);
            // FormDataId is turned into a LiteDB ObjectId, so it must be in ObjectId string form.
            // GetFieldStateHandler builds the same filter.
            expression = Query.And(expression, Query.EQ(BsonFieldHelper.GetBsonFieldName<FormFieldState>(x => x.FormDataId), new ObjectId(request.FormDataId)));
            FormFieldState state = repository.Single(expression);
            if (state != null)
            {
                state.Action = request.Action;
                // A null Value keeps the previous default value instead of clearing it, while
                // Action is always overwritten.
                state.DefaultValue = request.Value ?? state.DefaultValue;
                // On this path only the field-state record is rewritten; the parent AppFormData is
                // not saved again.
                repository.Update(state);
                return Task.CompletedTask;
            }
            IRepository<AppFormData> formDataRepo = unitOfWork.GetRepository<AppFormData>(false);
            AppFormData data = formDataRepo.Single(Query.EQ(BsonFieldHelper.GetBsonFieldName<AppFormData>(x => x.Id), new ObjectId(request.FormDataId)));

            state = new FormFieldState()
            {
                FieldId = request.FieldId,
                FormDataId = data.Id,
                Action = request.Action,
                DefaultValue = request.Value
            };
            // The new state is stored in its own repository first, then added to the parent's
            // list, and the parent is saved last.
            repository.Add(state);

            data.FormFieldStates.Add(state);
            formDataRepo.Update(data);
            return Task.CompletedTask;
        }
    }

}
