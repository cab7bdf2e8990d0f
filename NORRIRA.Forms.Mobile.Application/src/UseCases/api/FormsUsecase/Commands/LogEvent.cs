/*
 * A MediatR request carrying an event name, message and stack trace, answered with a bool.
 */
using MediatR;

namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands
{
    public class LogEvent : IRequest<bool>
    {
        public string EventName { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
    }
}
