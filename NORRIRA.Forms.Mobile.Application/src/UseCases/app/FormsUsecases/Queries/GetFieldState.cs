/*
 * Query for one field's state within one form-data record; FormDataId must be an ObjectId string.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries
{
    public class GetFieldState : IRequest<FormFieldState>
    {
        public string FormDataId { get; init;}
        public string FieldId { get; init;}
    }
}
