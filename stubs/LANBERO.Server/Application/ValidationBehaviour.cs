// Stands in for the maker's MediatR validation step: runs the FluentValidation validators registered for a request
// before its handler and throws ValidationException when any fails.
using FluentValidation;
using MediatR;

namespace LANBERO.Application.Common.Behaviours
{
    public class ValidationBehaviour<TRequest, TResponse>(IEnumerable<IValidator<TRequest>> validators) : IPipelineBehavior<TRequest, TResponse>
        where TRequest : notnull
    {
        public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
        {
            var failures = new List<FluentValidation.Results.ValidationFailure>();
            foreach (var validator in validators)
                failures.AddRange((await validator.ValidateAsync(request, cancellationToken)).Errors);
            if (failures.Count > 0)
                throw new ValidationException(failures);
            return await next();
        }
    }
}
