// Stands in for the maker's LANBERO.Application.Common.EventBus.EventManager: publishes an integration event to
// every IntegrationEventHandler<T> registered for it.
using LANBERO.Domain.Common;
using Microsoft.Extensions.DependencyInjection;

namespace LANBERO.Application.Common.EventBus
{
    public class EventManager(IServiceProvider services)
    {
        public async Task Publish<TEvent>(TEvent @event, CancellationToken cancellationToken = default) where TEvent : IntegrationEvent
        {
            foreach (var handler in services.GetServices<IntegrationEventHandler<TEvent>>())
                await handler.HandleAsync(@event, cancellationToken);
        }
    }
}
