// Stands in for the maker's LANBERO.Application.Common unit of work and repositories over EF Core
// (one scoped DbContext shared by every repository and the transaction).
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using LANBERO.Application.Common.Repositories;
using LANBERO.Application.Common.Specifications;
using SQL.Persistence;

namespace LANBERO.Application.Common
{
    public interface IUnitOfWork
    {
        IDbContextTransaction BeginTransaction();
        IRepository<T> GetRepository<T>(bool tracking = true) where T : class;
        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    public class UnitOfWork(DbContextBase context) : IUnitOfWork
    {
        public IDbContextTransaction BeginTransaction() => context.Database.BeginTransaction();

        public IRepository<T> GetRepository<T>(bool tracking = true) where T : class => new Repository<T>(context, tracking);

        public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default) => context.SaveChangesAsync(cancellationToken);
    }
}

namespace LANBERO.Application.Common.Repositories
{
    public interface IRepository<T> where T : class
    {
        Task Add(T entity);
        void Update(T entity);
        Task<T?> FirstAsync(ISpecification<T> specification);
        Task<T?> SingleAsync(ISpecification<T> specification);
        IQueryable<T> GetQuery(ISpecification<T> specification);
    }

    public class Repository<T>(DbContext context, bool tracking) : IRepository<T> where T : class
    {
        private readonly DbSet<T> set = context.Set<T>();

        public async Task Add(T entity) => await set.AddAsync(entity);

        // Entities read through this repository are tracked, so their changes are saved as they are;
        // only a detached entity is attached as modified.
        public void Update(T entity)
        {
            if (context.Entry(entity).State == EntityState.Detached)
                set.Update(entity);
        }

        public Task<T?> FirstAsync(ISpecification<T> specification) => GetQuery(specification).FirstOrDefaultAsync();

        public Task<T?> SingleAsync(ISpecification<T> specification) => GetQuery(specification).SingleOrDefaultAsync();

        public IQueryable<T> GetQuery(ISpecification<T> specification)
        {
            IQueryable<T> query = tracking ? set : set.AsNoTracking();
            return specification.Apply(query);
        }
    }
}
