// Stands in for the maker's LANBERO.Application.Common.Specifications.GenericSpecification<T>: a criteria
// expression, an optional text filter, includes by navigation name and an ordering, applied to an EF query.
// Filter text: a plain term matches entities whose text properties contain it (case-insensitive); otherwise
// groups joined by '+', each "[1|2|]field|op|value[|field|op|value...]" (1 = and, 2 = or inside the group),
// ops EQ, CNT, GT, GTE, LT, LTE; groups are joined with and; unknown fields are skipped.
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;

namespace LANBERO.Application.Common.Specifications
{
    public interface ISpecification<T> where T : class
    {
        IQueryable<T> Apply(IQueryable<T> query);
    }

    public class GenericSpecification<T> : ISpecification<T> where T : class
    {
        private readonly Expression<Func<T, bool>> criteria;
        private readonly string? filter;
        private readonly List<string> includes = new();
        private Expression<Func<T, object>>? orderByDesc;

        public GenericSpecification(Expression<Func<T, bool>> criteria, string? filter)
        {
            this.criteria = criteria;
            this.filter = filter;
        }

        public static GenericSpecification<T> Build(Expression<Func<T, bool>> criteria, string? filter = null) => new(criteria, filter);

        public GenericSpecification<T> AddIncludes(string navigation)
        {
            includes.Add(navigation);
            return this;
        }

        public GenericSpecification<T> AddOrderByDesc(Expression<Func<T, object>> orderBy)
        {
            orderByDesc = orderBy;
            return this;
        }

        public IQueryable<T> Apply(IQueryable<T> query)
        {
            query = query.Where(criteria);
            var filterExpression = BuildFilter(filter);
            if (filterExpression != null)
                query = query.Where(filterExpression);
            foreach (var include in includes)
                query = query.Include(include);
            if (orderByDesc != null)
                query = query.OrderByDescending(orderByDesc);
            return query;
        }

        private static readonly MethodInfo ToLowerMethod = typeof(string).GetMethod(nameof(string.ToLower), Type.EmptyTypes)!;
        private static readonly MethodInfo ContainsMethod = typeof(string).GetMethod(nameof(string.Contains), [typeof(string)])!;

        private static Expression<Func<T, bool>>? BuildFilter(string? text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var x = Expression.Parameter(typeof(T), "x");
            Expression? body = null;

            if (!text.Contains('|'))
            {
                foreach (var property in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
                    body = Join(body, Compare(Expression.Property(x, property), "CNT", text.Trim()), false);
            }
            else
            {
                foreach (var group in text.Split('+', StringSplitOptions.RemoveEmptyEntries))
                {
                    var tokens = group.Split('|');
                    var start = tokens.Length >= 4 && (tokens[0] == "1" || tokens[0] == "2") ? 1 : 0;
                    var and = start == 0 || tokens[0] == "1";
                    Expression? groupBody = null;
                    for (var i = start; i + 2 < tokens.Length; i += 3)
                    {
                        var property = typeof(T).GetProperty(tokens[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (property == null) continue;
                        var term = Compare(Expression.Property(x, property), tokens[i + 1].ToUpperInvariant(), tokens[i + 2]);
                        if (term != null) groupBody = Join(groupBody, term, and);
                    }
                    if (groupBody != null) body = Join(body, groupBody, true);
                }
            }

            return body == null ? null : Expression.Lambda<Func<T, bool>>(body, x);
        }

        private static Expression? Join(Expression? left, Expression? right, bool and)
            => left == null ? right : right == null ? left : and ? Expression.AndAlso(left, right) : Expression.OrElse(left, right);

        private static Expression? Compare(MemberExpression member, string op, string value)
        {
            if (member.Type == typeof(string))
            {
                var lowered = Expression.Call(member, ToLowerMethod);
                var constant = Expression.Constant(value.ToLowerInvariant());
                var notNull = Expression.NotEqual(member, Expression.Constant(null, typeof(string)));
                return op switch
                {
                    "EQ" => Expression.AndAlso(notNull, Expression.Equal(lowered, constant)),
                    "CNT" => Expression.AndAlso(notNull, Expression.Call(lowered, ContainsMethod, constant)),
                    _ => null
                };
            }

            var type = Nullable.GetUnderlyingType(member.Type) ?? member.Type;
            object? parsed;
            try { parsed = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value); }
            catch { return null; }
            var right = Expression.Constant(parsed, member.Type);
            return op switch
            {
                "EQ" => Expression.Equal(member, right),
                "GT" => Expression.GreaterThan(member, right),
                "GTE" => Expression.GreaterThanOrEqual(member, right),
                "LT" => Expression.LessThan(member, right),
                "LTE" => Expression.LessThanOrEqual(member, right),
                _ => null
            };
        }
    }
}
