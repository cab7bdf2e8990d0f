/*
 * Provides an IQueryExpressionBuilder whose BuildQuery takes a field id, an operator and a value.
 */
using NORRIRA.Forms.Interface.Adapter.Interfaces;

namespace NORRIRA.Forms.Mongo.Domain.Common.QueryBuilder;

public class MongoQueryBuilder : IQueryExpressionBuilder
{
    public void BuildQuery(string fieldId, string operatorType, string value)
    {
    }
}
