// Stands in for the maker's LANBERO.Application request bases: PaginatedRequest, OrganisationRequest and the
// MediatR RequestHandler bases that hand a handler its unit of work and the repository of its entity.
using MediatR;
using LANBERO.Application.Common.Repositories;

namespace LANBERO.Application.UseCases
{
    public class PaginatedRequest
    {
        public string Filter { get; set; } = string.Empty;
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 10;
    }

    public class OrganisationRequest
    {
    }
}

namespace LANBERO.Application.Common.Requests
{
    public abstract class RequestHandler<TRequest, TEntity, TResult> : IRequestHandler<TRequest, TResult>
        where TRequest : IRequest<TResult> where TEntity : class
    {
        protected readonly IUnitOfWork unitOfWork;
        protected readonly IRepository<TEntity> repository;

        protected RequestHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
            repository = unitOfWork.GetRepository<TEntity>();
        }

        public Task<TResult> Handle(TRequest request, CancellationToken cancellationToken) => HandleRequest(request, cancellationToken);

        protected abstract Task<TResult> HandleRequest(TRequest request, CancellationToken cancellationToken);
    }

    public abstract class RequestHandler<TRequest, TEntity> : IRequestHandler<TRequest>
        where TRequest : IRequest where TEntity : class
    {
        protected readonly IUnitOfWork unitOfWork;
        protected readonly IRepository<TEntity> repository;

        protected RequestHandler(IUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
            repository = unitOfWork.GetRepository<TEntity>();
        }

        public Task Handle(TRequest request, CancellationToken cancellationToken) => HandleRequest(request, cancellationToken);

        protected abstract Task HandleRequest(TRequest request, CancellationToken cancellationToken);
    }
}
