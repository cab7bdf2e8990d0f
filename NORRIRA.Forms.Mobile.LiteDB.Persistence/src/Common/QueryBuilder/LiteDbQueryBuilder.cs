using LiteDB;
using System.Text.RegularExpressions;
using NORRIRA.Forms.Interface.Adapter.Interfaces;

namespace NORRIRA.Forms.Mobile.LiteDB.Persistence.Common.QueryBuilder
{
    /// <summary>
    /// Implementation of <see cref="IQueryExpressionBuilder"/> class for LiteDB and this project
    /// </summary>
    public class LiteDbQueryBuilder : IQueryExpressionBuilder
    {
        private BsonExpression? expression;
        private readonly string? prefix;

        /// <summary>
        /// Initializes a new instance of the <see cref="LiteDbQueryBuilder"/> class
        /// </summary>
        /// <param name="id"><see cref="ObjectId"/> id of document in LiteDB</param>
        /// <param name="prefix"><see cref="string"/> for base property of LiteDB like Forms OR TemplateEntity or Attachments</param>
        public LiteDbQueryBuilder(ObjectId? id = null, string? prefix = null)
        {
            // With an id, the query starts already limited to that one document's _id; later
            // conditions are ANDed onto it.
            if (id != null) this.expression = Query.EQ("_id", id);
            this.prefix = prefix;
        }

        /// <summary>
        /// Gets expression for LiteDB <see cref="BsonExpression"/>.
        /// </summary>
        public BsonExpression? GetExpression => expression;

        /// <summary>
        /// Add operation for LiteDB query
        /// </summary>
        /// <param name="fieldId">id of field in LiteDB field</param>
        /// <param name="operatorType">name of operation EG <b>EQ</b> </param>
        /// <param name="value">value of field in LiteDB</param>
        public void BuildQuery(string fieldId, string operatorType, string value)
        {
            BsonExpression? exprNew = null;
            // Operator names are matched without regard to case, so "eq" and "EQ" both work.
            switch (operatorType.ToUpper())
            {
                case "EQ":
                    exprNew = Eq(SetField(fieldId), value);
                    break;
                // GT and REGEX, like any unknown operator, add no condition, so the existing
                // expression stays as it was.
                case "GT":
                    break;
                case "REGEX":
                    break;
            }

            // The first condition becomes the whole expression; each later one is combined with
            // AND. For example, EQ on "A" and then on "B" gives A = x AND B = y.
            if (exprNew != null)
                expression = expression == null ? exprNew : Query.And(expression, exprNew);
        }

        /// <summary>
        /// A blank prefix leaves the field id as is; with prefix "Forms", field "Name" becomes
        /// "Forms.Name".
        /// </summary>
        private string SetField(string fieldId)
        {
            if (string.IsNullOrWhiteSpace(prefix))
                return fieldId;
            return $"{prefix}.{fieldId}";
        }

        private static BsonExpression Eq(string fieldId, object value) => Query.EQ(fieldId, new BsonValue(value));

        private static BsonExpression Regex(string fieldId, string value) => Query.EQ(fieldId, new BsonValue(new Regex(value)));
    }
}
