// Stands in for the maker's LANBERO.Application.Common.MongoDb unit of work: repositories over collections of the
// real MongoDB driver (collection named after the type unless a name is given).
using MongoDB.Driver;

namespace LANBERO.Application.Common.MongoDb
{
    public interface IMongoUnitOfWork
    {
        IMongoRepository<T> GetRepository<T>();
        IMongoRepository<T> GetRepository<T>(string collectionName);
    }

    public interface IMongoRepository<T>
    {
        Task Insert(T entity, CancellationToken cancellationToken = default);
        Task<T?> Find(FilterDefinition<T> filter);
        IMongoCollection<T> GetCollection();
    }

    public class MongoUnitOfWork(IMongoDatabase database) : IMongoUnitOfWork
    {
        public IMongoRepository<T> GetRepository<T>() => GetRepository<T>(typeof(T).Name);

        public IMongoRepository<T> GetRepository<T>(string collectionName) => new MongoRepository<T>(database.GetCollection<T>(collectionName));
    }

    public class MongoRepository<T>(IMongoCollection<T> collection) : IMongoRepository<T>
    {
        // The driver sets the generated id on the entity as it inserts it.
        public Task Insert(T entity, CancellationToken cancellationToken = default) => collection.InsertOneAsync(entity, cancellationToken: cancellationToken);

        public async Task<T?> Find(FilterDefinition<T> filter) => await collection.Find(filter).FirstOrDefaultAsync();

        public IMongoCollection<T> GetCollection() => collection;
    }
}
