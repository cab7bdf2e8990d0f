/*
 * Handles a LogEvent by writing its name, message and stack trace as one information-level entry,
 * and always reports success.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands;

namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.CommandHandlers
{
    /// <summary>
    /// Writes the event to the app's log.
    /// </summary>
    public class LogEventHandler(ILogger<LogEventHandler> logger) : IRequestHandler<LogEvent, bool>
    {
        public Task<bool> Handle(LogEvent request, CancellationToken cancellationToken)
        {
            // The named placeholders keep the three values as structured properties of the entry.
            logger.LogInformation("{EventName}: {Message} {StackTrace}", request.EventName, request.Message, request.StackTrace);
            return Task.FromResult(true);
        }
    }
}
