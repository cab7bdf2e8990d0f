/*
 * Declares reading, counting and writing over one LiteDB collection of T, with filters given
 * either as BsonExpression or as LINQ expressions. Each includes list names members to include
 * with the results. Skip and limit page a result; by default it starts at the first match and
 * takes all of them. Disposal is part of the contract.
 */
using System.Linq.Expressions;
using LiteDB;

namespace NORRIRA.Forms.Mobile.Application.Common
{
    /// <summary>
    /// Repository over one LiteDB collection; the members of the storage layer's Repository&lt;T&gt;.
    /// </summary>
    public interface IRepository<T> : IDisposable
    {
        ILiteCollection<T> GetCollection { get; }
        /// <summary>
        /// The projection is applied to each document that matches expression, after skip and limit
        /// page the matches.
        /// </summary>
        IEnumerable<M> Select<M>(BsonExpression expression, Expression<Func<T, M>> predicate, List<Expression<Func<T, object>>>? includes = null, int skip = 0, int limit = int.MaxValue);
        IEnumerable<BsonDocument> Select(BsonExpression expression, BsonExpression predicate, List<Expression<Func<T, object>>>? includes = null, int skip = 0, int limit = int.MaxValue);
        bool Exists(BsonExpression expression);
        int Count(BsonExpression expression, List<Expression<Func<T, object>>>? includes = null);
        int Count(List<Expression<Func<T, object>>>? includes = null);
        /// <summary>
        /// The single add returns the stored document's id; the batch overload returns a count.
        /// </summary>
        BsonValue Add(T entity);
        int Add(IEnumerable<T> entities);
        bool Delete(BsonValue id);
        bool Update(T entity);
        /// <summary>
        /// Updates the document with that id from a raw BsonDocument instead of a T.
        /// </summary>
        bool Update(BsonValue id, BsonDocument document);
        T FindById(BsonValue id, List<Expression<Func<T, object>>>? includes = null);
        T Single(BsonExpression expression, List<Expression<Func<T, object>>>? includes = null);
        IEnumerable<T> Fetch(BsonExpression expression, List<Expression<Func<T, object>>>? includes = null, int skip = 0, int limit = int.MaxValue);
        IEnumerable<T> GetAll(List<Expression<Func<T, object>>>? includes = null);
        IEnumerable<T> Find(Expression<Func<T, bool>> filter);
        int Clear();
    }
}
