/*
 * A generic LiteDB repository over T's collection, passing queries, counts, inserts, updates,
 * deletes and clears straight to that collection. Most reads go through ApplyIncludes first, which
 * chains Include for each given expression so that referenced documents load with the result.
 * Dispose only sets a flag and leaves the database open, so repositories can be created and
 * dropped freely while the host owns the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using System.Linq.Expressions;
using NORRIRA.Forms.Mobile.Application.Common;

namespace NORRIRA.Forms.Mobile.LiteDB.Persistence.Common
{
    public class Repository<T>(ILiteDatabase database) : IRepository<T>
    {
        private readonly ILiteDatabase database = database;

        private bool disposed = false;
        /// <summary>
        /// Resolved once at construction, so every call on this instance uses the same collection
        /// handle.
        /// </summary>
        public ILiteCollection<T> GetCollection { get; } = database.GetCollection<T>();

        /// <summary>
        /// Filters by the BSON expression, projects each document through the selector, then
        /// applies skip and limit. With the defaults of 0 and int.MaxValue it returns every match,
        /// and ToList runs the query at once.
        /// </summary>
        public IEnumerable<M> Select<M>(BsonExpression expression, Expression<Func<T, M>> predicate, List<Expression<Func<T, object>>>? includes = null, int skip = 0, int limit = int.MaxValue)
            => GetCollection.ApplyIncludes(includes)!.Query().Where(expression).Select(predicate).Skip(skip).Limit(limit).ToList();

        public IEnumerable<BsonDocument> Select(BsonExpression expression, BsonExpression predicate, List<Expression<Func<T, object>>>? includes = null, int skip = 0, int limit = int.MaxValue)
            => GetCollection.ApplyIncludes(includes)!.Query().Where(expression).Select(predicate).Skip(skip).Limit(limit).ToList();

        public bool Exists(BsonExpression expression) => GetCollection!.Exists(expression);

        public int Count(BsonExpression expression, List<Expression<Func<T, object>>>? includes = null) => GetCollection.ApplyIncludes(includes)!.Count(expression);

        public BsonValue Add(T entity) => GetCollection!.Insert(entity);
        public bool Delete(BsonValue id) => GetCollection!.Delete(id);

        public bool Update(T entity) => GetCollection!.Update(entity);

        /// <summary>
        /// Uses the untyped collection named typeof(T).Name, which is LiteDB's default name for T's
        /// collection, and replaces the whole document stored under id with the given one.
        /// </summary>
        public bool Update(BsonValue id, BsonDocument document) => database.GetCollection(typeof(T).Name).Update(id, document);

        public int Add(IEnumerable<T> entities) => GetCollection.Insert(entities);


        /// <summary>
        /// The database is shared and owned by the host, so disposing the repository leaves it open.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public T FindById(BsonValue id, List<Expression<Func<T, object>>>? includes = null) => GetCollection.ApplyIncludes(includes)!.FindById(id);

        public T Single(BsonExpression expression, List<Expression<Func<T, object>>>? includes = null)
             => GetCollection.ApplyIncludes(includes)!.FindOne(expression);

        public IEnumerable<T> Fetch(BsonExpression expression, List<Expression<Func<T, object>>>? includes = null, int skip = 0, int limit = int.MaxValue)
             => GetCollection.ApplyIncludes(includes)!.Find(expression, skip, limit);

        public IEnumerable<T> GetAll(List<Expression<Func<T, object>>>? includes = null) => GetCollection.ApplyIncludes(includes)!.FindAll();
        /// <summary>
        /// Unlike the other readers, Find and Exists take no includes, so referenced documents in
        /// their results are not loaded.
        /// </summary>
        public IEnumerable<T> Find(Expression<Func<T, bool>> filter) => GetCollection.Find(filter);

        public int Count(List<Expression<Func<T, object>>>? includes = null) => GetCollection.ApplyIncludes(includes)!.Count();

        /// <summary>
        /// Deletes every document in the collection and returns the number removed.
        /// </summary>
        public int Clear() => GetCollection!.DeleteAll();
    }

    internal static class QueryableExtensions
    {
        /// <summary>
        /// Folds each include into the collection, passing one Include result to the next. A null
        /// list, or an empty one, returns the collection unchanged.
        /// </summary>
        public static ILiteCollection<T>? ApplyIncludes<T>(this ILiteCollection<T> collection,
            List<Expression<Func<T, object>>>? includes = null) =>
            includes?.Aggregate(collection, (current, include) => current.Include(include)) ?? collection;
    }
}
