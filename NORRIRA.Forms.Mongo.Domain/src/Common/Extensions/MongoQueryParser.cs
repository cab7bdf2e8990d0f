/*
 * Turns a compact filter string into a MongoDB aggregation pipeline for entity type T. The filter
 * is split by '+' into groups, and each group by '|' into an optional leading connector followed
 * by field|operator|value triples. Each field is checked against T's public properties by
 * reflection, through dotted paths if given, and the resolved type decides how the value is
 * compared. Triples whose field, operator or value do not fit are dropped without error. Groups
 * are joined with $and inside one $match, and an optional '|'-separated field list becomes a
 * $project.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using System.Globalization;
using System.Text.RegularExpressions;

namespace NORRIRA.Forms.Mongo.Domain.Common.Extensions
{
    public static class MongoQueryParser
    {
        /// <summary>
        /// Always emits a $match stage; a $project stage is added only when resultPart names a
        /// field of T.
        /// </summary>
        public static PipelineDefinition<T, T> BuildPipeline<T>(this string filterString, string? resultPart = null)
        {
            var matchStage = BuildMatchStage<T>(filterString);
            var stages = new List<BsonDocument> { matchStage };

            if (!string.IsNullOrWhiteSpace(resultPart))
            {
                var projectStage = BuildProjectStage<T>(resultPart);
                if (projectStage.ElementCount > 0)
                    stages.Add(projectStage);
            }

            return PipelineDefinition<T, T>.Create(stages);
        }

        private static BsonDocument BuildMatchStage<T>(string filterPart)
        {
            // For example, "1|name|CNT|ab|age|EQ|3+2|x|EQ|y" gives two groups, the first using
            // connector 1 (AND) and the second connector 2 (OR).
            var conditionGroups = filterPart.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
            var groupConditions = new List<BsonDocument>();

            foreach (var group in conditionGroups)
            {
                var tokens = group.Split('|');
                string groupConnector = "1"; // Default AND
                int startIdx = 0;

                // A leading 1 or 2 counts as the connector only when there are at least four
                // tokens. So "1|EQ|x" is read as field "1" with operator EQ and value x.
                if (tokens.Length >= 4 && (tokens[0] == "1" || tokens[0] == "2"))
                {
                    groupConnector = tokens[0];
                    startIdx = 1;
                }

                var filters = new List<BsonDocument>();

                // Steps three tokens at a time. A trailing incomplete triple is skipped by the
                // check below; for example, in "2|a|EQ|x|b" the lone "b" is ignored.
                for (int i = startIdx; i < tokens.Length; i += 3)
                {
                    if (i + 2 < tokens.Length)
                    {
                        var fieldId = tokens[i];
                        // Operators are upper-cased, so "cnt" and "CNT" behave alike.
                        var operatorId = tokens[i + 1].ToUpper();
                        var value = tokens[i + 2];

                        // Unknown fields give null and the triple is skipped. The lookup ignores
                        // case, but the filter key below is fieldId exactly as written.
                        var propertyType = ResolvePropertyType<T>(fieldId);
                        if (propertyType != null)
                        {
                            // Special handling for DateTimeOffset
                            if (propertyType == typeof(DateTimeOffset) || propertyType == typeof(DateTimeOffset?))
                            {
                                // An unparseable date, or an operator other than GTE, GT, LTE or
                                // LT, drops the triple.
                                if (DateTimeOffset.TryParse(value, out DateTimeOffset dateTimeOffsetValue))
                                {
                                    // Compared as a BSON date, the form the entity stores it in.
                                    var bsonValue = new BsonDateTime(dateTimeOffsetValue.UtcDateTime);
                                    var dateFilter = operatorId switch
                                    {
                                        "GTE" => new BsonDocument(fieldId, new BsonDocument("$gte", bsonValue)),
                                        "GT" => new BsonDocument(fieldId, new BsonDocument("$gt", bsonValue)),
                                        "LTE" => new BsonDocument(fieldId, new BsonDocument("$lte", bsonValue)),
                                        "LT" => new BsonDocument(fieldId, new BsonDocument("$lt", bsonValue)),
                                        _ => null
                                    };

                                    if (dateFilter != null)
                                    {
                                        filters.Add(dateFilter);
                                    }
                                }
                            }
                            else if (propertyType == typeof(BsonDocument))
                            {
                                // EQ becomes an anchored, case-insensitive regex and CNT an
                                // unanchored one. Regex.Escape makes characters such as '.' match
                                // only themselves.
                                var filter = operatorId switch
                                {
                                    "EQ" => new BsonDocument(fieldId, new BsonRegularExpression("^" + Regex.Escape(value) + "$", "i")),
                                    "CNT" => new BsonDocument(fieldId, new BsonRegularExpression(Regex.Escape(value), "i")),
                                    _ => null
                                };

                                if (filter != null)
                                {
                                    filters.Add(filter);
                                }
                            }
                            else
                            {
                                // EQ on a number or bool property compares the value itself; a regex
                                // matches only strings.
                                var valueType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
                                // Only primitive types such as int, double or bool compare by
                                // value; string, Guid and decimal use the regex forms.
                                // Convert.ChangeType throws FormatException for a value that does
                                // not parse, for example "abc" for an int property. The invariant
                                // culture means "1.5" is read with a dot.
                                var filter = operatorId switch
                                {
                                    "EQ" when valueType.IsPrimitive => new BsonDocument(fieldId, BsonValue.Create(Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture))),
                                    "EQ" => new BsonDocument(fieldId, new BsonRegularExpression("^" + Regex.Escape(value) + "$", "i")),
                                    "CNT" => new BsonDocument(fieldId, new BsonRegularExpression(Regex.Escape(value), "i")),
                                    _ => null
                                };

                                if (filter != null)
                                {
                                    filters.Add(filter);
                                }
                            }
                        }
                    }
                }

                if (filters.Count > 0)
                {
                    // Connector "2" gives $or.
                    var groupOperator = groupConnector == "1" ? "$and" : "$or";
                    groupConditions.Add(new BsonDocument(groupOperator, new BsonArray(filters)));
                }
            }

            // When no group produces a filter, for example with an empty string or only unknown
            // fields, the $match is empty and matches every document.
            if (groupConditions.Count == 0)
            {
                return new BsonDocument("$match", new BsonDocument());
            }

            // Combine all groups with $and
            return new BsonDocument("$match", new BsonDocument("$and", new BsonArray(groupConditions)));
        }

        /// <summary>
        /// Only fields resolving on T are projected; if none do, an empty document is returned and
        /// no stage is added.
        /// </summary>
        private static BsonDocument BuildProjectStage<T>(string resultPart)
        {
            var selectedFields = resultPart.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            var projection = new BsonDocument();

            foreach (var field in selectedFields)
            {
                // Field paths are kept as written. For example, "formName|Missing" projects
                // formName only, and _id stays included, as $project does by default.
                if (ResolvePropertyType<T>(field) != null)
                    projection[field] = 1;
            }

            return projection.ElementCount > 0 ? new BsonDocument("$project", projection) : new BsonDocument();
        }

        private static Type? ResolvePropertyType<T>(string field)
        {
            // Walks a dotted path one public instance property at a time. For example,
            // "Tags.Count" on FormData goes through List<Tag> to int, while any part that does not
            // resolve returns null.
            Type currentType = typeof(T);
            foreach (var part in field.Split('.'))
            {
                var property = currentType.GetProperty(part, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                if (property == null) return null;

                currentType = property.PropertyType;
            }
            return currentType;
        }
    }
}
