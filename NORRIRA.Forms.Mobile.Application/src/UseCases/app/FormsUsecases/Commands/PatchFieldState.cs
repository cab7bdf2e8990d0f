/*
 * Request to set one field's action and value; FormDataId must be an ObjectId string.
 */
using MediatR;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{
    public class PatchFieldState : IRequest
    {
        public string? FormDataId { get; set; }
        public string FieldId { get; set; }
        public ActionType Action { get; set; }
        public object Value { get; set; }
    }
}
