// Stands in for a MongoDB server's query engine, for the filters and pipelines this code builds: filters of
// top-level fields equal to a value or matching a regular expression, joined by $and; the aggregation
// stages $match, $group (with $last) and $project (computed fields, _id: 0), with the expressions
// "$field" and "$$ROOT".
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace MongoStandIn;

public class QueryException(string message) : Exception(message);

public static class Query
{
    // ---- filters -------------------------------------------------------------------------------

    public static bool Matches(BsonDocument document, BsonDocument filter)
    {
        foreach (var element in filter)
        {
            var ok = element.Name switch
            {
                "$and" => element.Value.AsBsonArray.All(f => Matches(document, f.AsBsonDocument)),
                var name when name.StartsWith('$') => throw new QueryException($"unknown top level operator: {name}"),
                _ => MatchesField(document, element.Name, element.Value)
            };
            if (!ok) return false;
        }
        return true;
    }

    /// <summary>A field equal to the value, or a string field matching a regular expression value.</summary>
    private static bool MatchesField(BsonDocument document, string name, BsonValue condition)
    {
        if (condition is BsonDocument operators && operators.ElementCount > 0 && operators.GetElement(0).Name.StartsWith('$'))
            throw new QueryException($"unknown operator: {operators.GetElement(0).Name}");
        if (!document.TryGetValue(name, out var value)) return false;
        if (condition is BsonRegularExpression regex)
            return value is BsonString s && new Regex(regex.Pattern, regex.Options.Contains('i') ? RegexOptions.IgnoreCase : RegexOptions.None).IsMatch(s.Value);
        return value.Equals(condition);
    }

    // ---- expressions ---------------------------------------------------------------------------

    /// <summary>"$$ROOT" is the document, "$field" a top-level field (null when missing).</summary>
    public static BsonValue? Evaluate(BsonDocument root, BsonValue expression) => expression switch
    {
        BsonString { Value: "$$ROOT" } => root,
        BsonString s when s.Value.StartsWith('$') && !s.Value.StartsWith("$$") => root.GetValue(s.Value[1..], null),
        _ => throw new QueryException($"unknown expression: {expression}")
    };

    // ---- aggregation ---------------------------------------------------------------------------

    public static IEnumerable<BsonDocument> RunPipeline(IEnumerable<BsonDocument> documents, BsonArray pipeline)
    {
        foreach (var stageValue in pipeline)
        {
            var stage = stageValue.AsBsonDocument;
            if (stage.ElementCount != 1)
                throw new QueryException("A pipeline stage specification object must contain exactly one field.");
            var spec = stage[0].AsBsonDocument;
            var input = documents;
            documents = stage.GetElement(0).Name switch
            {
                "$match" => input.Where(d => Matches(d, spec)),
                "$group" => Group(input, spec),
                "$project" => input.Select(d => Project(d, spec)),
                var name => throw new QueryException($"Unrecognized pipeline stage name: '{name}'")
            };
        }
        return documents.ToList();
    }

    /// <summary>
    /// $group: one output document per distinct _id value (in order of first appearance) with the
    /// accumulator $last over the group's documents in input order.
    /// </summary>
    private static IEnumerable<BsonDocument> Group(IEnumerable<BsonDocument> documents, BsonDocument spec)
    {
        var groups = new Dictionary<BsonValue, List<BsonDocument>>();
        var order = new List<BsonValue>();
        foreach (var document in documents)
        {
            var key = Evaluate(document, spec["_id"]) ?? BsonNull.Value;
            if (!groups.TryGetValue(key, out var members))
            {
                groups[key] = members = new List<BsonDocument>();
                order.Add(key);
            }
            members.Add(document);
        }

        foreach (var key in order)
        {
            var output = new BsonDocument("_id", key);
            foreach (var field in spec.Where(e => e.Name != "_id"))
            {
                var accumulator = field.Value.AsBsonDocument.GetElement(0);
                if (accumulator.Name != "$last") throw new QueryException($"unknown group operator '{accumulator.Name}'");
                output[field.Name] = Evaluate(groups[key][^1], accumulator.Value) ?? BsonNull.Value;
            }
            yield return output;
        }
    }

    /// <summary>$project of computed fields; the driver sends _id: 0 with them, so _id is left out.</summary>
    private static BsonDocument Project(BsonDocument document, BsonDocument projection)
    {
        var result = new BsonDocument();
        foreach (var e in projection.Where(e => e.Name != "_id"))
            if (Evaluate(document, e.Value) is { } value) result[e.Name] = value;
        return result;
    }
}
