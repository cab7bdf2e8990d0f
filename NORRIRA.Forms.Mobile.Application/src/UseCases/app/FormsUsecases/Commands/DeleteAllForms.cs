/*
 * Parameterless request to clear stored forms; replies with Clear's count.
 */
using MediatR;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{
    public class DeleteAllForms : IRequest<int>
    {
    }
}
