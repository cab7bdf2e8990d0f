using System.Linq.Expressions;
using System.Reflection;
using LiteDB;

namespace NORRIRA.Forms.Mobile.Application.Common.Models
{
    /// <summary>
    /// Name under which LiteDB stores a property (its BsonField name, "_id" for the key).
    /// </summary>
    public static class BsonFieldHelper
    {
        public static string GetBsonFieldName<T>(Expression<Func<T, object>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            var member = ((MemberExpression)body).Member;
            if (member.GetCustomAttribute<BsonIdAttribute>() != null) return "_id";
            return member.GetCustomAttribute<BsonFieldAttribute>()?.Name ?? member.Name;
        }
    }
}
