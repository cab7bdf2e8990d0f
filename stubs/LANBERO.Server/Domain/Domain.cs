// Stands in for the maker's LANBERO.Domain types used by the server: domain and integration events, the
// integration event handler base, Guard and Result (saving a unit of work and telling whether it succeeded).
using LANBERO.Application.Common;

namespace LANBERO.Domain.Common
{
    public abstract record DomainEvent
    {
        public DateTimeOffset OccurredOn { get; init; } = DateTimeOffset.UtcNow;
    }

    public abstract class IntegrationEvent
    {
        public Guid Id { get; } = Guid.NewGuid();
        public DateTimeOffset CreatedOn { get; } = DateTimeOffset.UtcNow;
    }

    public abstract class IntegrationEventHandler<TEvent> where TEvent : IntegrationEvent
    {
        public abstract Task HandleAsync(TEvent @event, CancellationToken cancellationToken);
    }
}

namespace LANBERO.Domain.Guards
{
    public interface IGuardClause
    {
    }

    public class Guard : IGuardClause
    {
        public static IGuardClause Against { get; } = new Guard();
    }

    public static class GuardClauseExtensions
    {
        public static T Null<T>(this IGuardClause guard, T? input, string parameterName)
            => input ?? throw new ArgumentNullException(parameterName);
    }
}

namespace LANBERO.Domain.ValueObjects
{
    public class Result
    {
        public bool IsSuccess { get; init; }

        public static ResultFactory GetResult { get; } = new();
    }

    public class ResultFactory
    {
        // Saves the unit of work; with returnOnly a failed save is reported as IsSuccess = false instead of thrown.
        public async Task<Result> For(IUnitOfWork unitOfWork, bool returnOnly = false)
        {
            try
            {
                await unitOfWork.SaveChangesAsync();
                return new Result { IsSuccess = true };
            }
            catch (Exception) when (returnOnly)
            {
                return new Result { IsSuccess = false };
            }
        }
    }
}
