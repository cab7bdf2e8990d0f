/*
 * Parameterless MediatR request with no reply value; it carries no input.
 */
using MediatR;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{
    public class SubmitPendingFormData : IRequest
    {
        
    }
}
