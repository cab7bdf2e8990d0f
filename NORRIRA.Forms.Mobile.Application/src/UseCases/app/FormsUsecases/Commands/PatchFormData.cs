/*
 * Request carrying a request id and a dictionary of field values, answered with a boolean.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{
    public class PatchFormData : IRequest<bool>
    {
        public string RequestId { get; set; }
        public Dictionary<string, object> FormData { get; set; }
    }
}
