// Stands in for a MongoDB server's query engine: filter matching ($eq/$ne/$gt/$gte/$lt/$lte/$in/$nin/
// $regex/$exists, $and/$or/$nor, regular-expression values, dotted paths through arrays), sorting,
// projection and the aggregation stages $match, $group ($first/$last/$sum/$push), $project, $sort,
// $skip, $limit, $count and $replaceRoot, with field-path expressions ("$a.b", "$$ROOT").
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
                "$or" => element.Value.AsBsonArray.Any(f => Matches(document, f.AsBsonDocument)),
                "$nor" => !element.Value.AsBsonArray.Any(f => Matches(document, f.AsBsonDocument)),
                var name when name.StartsWith('$') => throw new QueryException($"unknown top level operator: {name}"),
                _ => MatchesField(document, element.Name, element.Value)
            };
            if (!ok) return false;
        }
        return true;
    }

    private static bool MatchesField(BsonDocument document, string path, BsonValue condition)
    {
        var values = Candidates(document, path);
        if (condition is BsonDocument operators && operators.ElementCount > 0 && operators.GetElement(0).Name.StartsWith('$'))
        {
            foreach (var op in operators)
            {
                if (op.Name == "$options") continue;
                var ok = op.Name switch
                {
                    "$eq" => values.Any(v => EqualsOrRegex(v, op.Value)),
                    "$ne" => !values.Any(v => EqualsOrRegex(v, op.Value)),
                    "$gt" => values.Any(v => Comparable(v, op.Value) && Compare(v, op.Value) > 0),
                    "$gte" => values.Any(v => Comparable(v, op.Value) && Compare(v, op.Value) >= 0),
                    "$lt" => values.Any(v => Comparable(v, op.Value) && Compare(v, op.Value) < 0),
                    "$lte" => values.Any(v => Comparable(v, op.Value) && Compare(v, op.Value) <= 0),
                    "$in" => op.Value.AsBsonArray.Any(c => values.Any(v => EqualsOrRegex(v, c))),
                    "$nin" => !op.Value.AsBsonArray.Any(c => values.Any(v => EqualsOrRegex(v, c))),
                    "$exists" => values.Any(v => v is not null) == op.Value.ToBoolean(),
                    "$regex" => values.Any(v => RegexMatches(v, ToRegex(op.Value, operators.GetValue("$options", "").ToString()))),
                    _ => throw new QueryException($"unknown operator: {op.Name}")
                };
                if (!ok) return false;
            }
            return true;
        }
        return values.Any(v => EqualsOrRegex(v, condition));
    }

    /// <summary>
    /// The values a path names in a document: the value itself and, where it is an array, each of its
    /// elements (so {tags.key: "x"} matches an array of sub-documents). A missing field gives a single
    /// null, which an equality to null matches.
    /// </summary>
    private static List<BsonValue?> Candidates(BsonDocument document, string path)
    {
        var found = new List<BsonValue?>();
        Collect(document, path.Split('.'), 0, found);
        if (found.Count == 0) found.Add(null);
        var expanded = new List<BsonValue?>();
        foreach (var value in found)
        {
            expanded.Add(value);
            if (value is BsonArray array) expanded.AddRange(array);
        }
        return expanded;
    }

    private static void Collect(BsonValue current, string[] parts, int index, List<BsonValue?> found)
    {
        if (index == parts.Length) { found.Add(current); return; }
        if (current is BsonDocument doc)
        {
            if (doc.TryGetValue(parts[index], out var next)) Collect(next, parts, index + 1, found);
        }
        else if (current is BsonArray array)
        {
            if (int.TryParse(parts[index], out var i) && i >= 0 && i < array.Count)
                Collect(array[i], parts, index + 1, found);
            else
                foreach (var item in array) if (item is BsonDocument) Collect(item, parts, index, found);
        }
    }

    private static bool EqualsOrRegex(BsonValue? value, BsonValue condition)
    {
        if (condition is BsonRegularExpression regex) return RegexMatches(value, ToRegex(regex, null));
        if (value is null) return condition.IsBsonNull;
        return Comparable(value, condition) && Compare(value, condition) == 0;
    }

    private static Regex ToRegex(BsonValue pattern, string? options)
    {
        var regex = pattern is BsonRegularExpression r ? r : new BsonRegularExpression(pattern.AsString, options ?? "");
        var flags = RegexOptions.None;
        var opts = string.IsNullOrEmpty(options) ? regex.Options : options;
        if (opts.Contains('i')) flags |= RegexOptions.IgnoreCase;
        if (opts.Contains('m')) flags |= RegexOptions.Multiline;
        if (opts.Contains('s')) flags |= RegexOptions.Singleline;
        if (opts.Contains('x')) flags |= RegexOptions.IgnorePatternWhitespace;
        return new Regex(regex.Pattern, flags);
    }

    private static bool RegexMatches(BsonValue? value, Regex regex) =>
        value is BsonString s && regex.IsMatch(s.Value);

    /// <summary>Values compare only within one kind: numbers with numbers, otherwise the same BSON type.</summary>
    private static bool Comparable(BsonValue a, BsonValue b) =>
        (a.IsNumeric && b.IsNumeric) || a.BsonType == b.BsonType;

    private static int Compare(BsonValue a, BsonValue b) =>
        a.IsNumeric && b.IsNumeric ? a.ToDecimal().CompareTo(b.ToDecimal()) : a.CompareTo(b);

    // ---- sort and projection -------------------------------------------------------------------

    public static IEnumerable<BsonDocument> Sort(IEnumerable<BsonDocument> documents, BsonDocument sort)
    {
        var list = documents.ToList();
        var comparer = Comparer<BsonDocument>.Create((x, y) =>
        {
            foreach (var key in sort)
            {
                var a = Evaluate(x, "$" + key.Name) ?? BsonNull.Value;
                var b = Evaluate(y, "$" + key.Name) ?? BsonNull.Value;
                var c = Compare(a, b);
                if (c != 0) return key.Value.ToInt32() < 0 ? -c : c;
            }
            return 0;
        });
        // OrderBy is stable, so equal keys keep their natural order.
        return list.OrderBy(d => d, comparer);
    }

    /// <summary>
    /// A projection: fields set to 1/true are kept (with _id unless it is set to 0), fields set to 0/false
    /// are dropped, and any other value is an expression whose result is stored under that name.
    /// </summary>
    public static BsonDocument Project(BsonDocument document, BsonDocument projection)
    {
        bool IsFlag(BsonValue v) => v.IsNumeric || v.IsBoolean;
        var exclusion = projection.All(e => IsFlag(e.Value) && !e.Value.ToBoolean());
        if (exclusion)
        {
            var copy = document.DeepClone().AsBsonDocument;
            foreach (var e in projection) RemovePath(copy, e.Name.Split('.'));
            return copy;
        }

        var result = new BsonDocument();
        var idValue = projection.GetValue("_id", 1);
        if (IsFlag(idValue) && idValue.ToBoolean() && document.TryGetValue("_id", out var id)) result["_id"] = id;
        foreach (var e in projection)
        {
            if (IsFlag(e.Value))
            {
                if (!e.Value.ToBoolean() || e.Name == "_id") continue;
                var value = Evaluate(document, "$" + e.Name);
                if (value != null) SetPath(result, e.Name.Split('.'), value);
            }
            else
            {
                var value = Evaluate(document, e.Value);
                if (value != null) SetPath(result, e.Name.Split('.'), value);
            }
        }
        return result;
    }

    private static void SetPath(BsonDocument target, string[] parts, BsonValue value)
    {
        for (var i = 0; i < parts.Length - 1; i++)
        {
            if (!target.TryGetValue(parts[i], out var next) || next is not BsonDocument)
                target[parts[i]] = next = new BsonDocument();
            target = next.AsBsonDocument;
        }
        target[parts[^1]] = value;
    }

    private static void RemovePath(BsonDocument target, string[] parts)
    {
        for (var i = 0; i < parts.Length - 1; i++)
        {
            if (!target.TryGetValue(parts[i], out var next) || next is not BsonDocument nextDoc) return;
            target = nextDoc;
        }
        target.Remove(parts[^1]);
    }

    // ---- expressions ---------------------------------------------------------------------------

    /// <summary>
    /// Evaluates an aggregation expression against a document: "$path" and "$$ROOT[.path]" read fields
    /// (null when missing), {$literal: v} is v, documents and arrays are evaluated member by member,
    /// anything else is itself.
    /// </summary>
    public static BsonValue? Evaluate(BsonDocument root, BsonValue expression)
    {
        switch (expression)
        {
            case BsonString s when s.Value.StartsWith("$$ROOT") || s.Value.StartsWith("$$CURRENT"):
                var rest = s.Value.IndexOf('.') is var dot and > 0 ? s.Value[(dot + 1)..] : null;
                return rest == null ? root : Path(root, rest.Split('.'), 0);
            case BsonString s when s.Value.StartsWith("$$"):
                throw new QueryException($"unknown variable: {s.Value}");
            case BsonString s when s.Value.StartsWith('$'):
                return Path(root, s.Value[1..].Split('.'), 0);
            case BsonDocument d when d.ElementCount == 1 && d.GetElement(0).Name == "$literal":
                return d[0];
            case BsonDocument d when d.ElementCount > 0 && d.GetElement(0).Name.StartsWith('$'):
                throw new QueryException($"unknown expression: {d.GetElement(0).Name}");
            case BsonDocument d:
                var result = new BsonDocument();
                foreach (var e in d)
                    if (Evaluate(root, e.Value) is { } v) result[e.Name] = v;
                return result;
            case BsonArray a:
                return new BsonArray(a.Select(v => Evaluate(root, v) ?? BsonNull.Value));
            default:
                return expression;
        }
    }

    /// <summary>A field path; through an array it gives the array of each element's value.</summary>
    private static BsonValue? Path(BsonValue current, string[] parts, int index)
    {
        if (index == parts.Length) return current;
        return current switch
        {
            BsonDocument doc => doc.TryGetValue(parts[index], out var next) ? Path(next, parts, index + 1) : null,
            BsonArray array => new BsonArray(array.OfType<BsonDocument>().Select(d => Path(d, parts, index)).Where(v => v != null)),
            _ => null
        };
    }

    // ---- aggregation ---------------------------------------------------------------------------

    public static IEnumerable<BsonDocument> RunPipeline(IEnumerable<BsonDocument> documents, BsonArray pipeline)
    {
        foreach (var stageValue in pipeline)
        {
            var stage = stageValue.AsBsonDocument;
            if (stage.ElementCount != 1)
                throw new QueryException("A pipeline stage specification object must contain exactly one field.");
            var spec = stage[0];
            var input = documents;
            documents = stage.GetElement(0).Name switch
            {
                "$match" => input.Where(d => Matches(d, spec.AsBsonDocument)),
                "$group" => Group(input, spec.AsBsonDocument),
                "$project" => input.Select(d => Project(d, spec.AsBsonDocument)),
                "$sort" => Sort(input, spec.AsBsonDocument),
                "$skip" => input.Skip(spec.ToInt32()),
                "$limit" => input.Take(spec.ToInt32()),
                "$count" => input.Count() is var n and > 0 ? new[] { new BsonDocument(spec.AsString, n) } : [],
                "$replaceRoot" => input.Select(d => Evaluate(d, spec["newRoot"])!.AsBsonDocument),
                var name => throw new QueryException($"Unrecognized pipeline stage name: '{name}'")
            };
        }
        return documents.ToList();
    }

    /// <summary>
    /// $group: one output document per distinct _id value (in order of first appearance) with the
    /// accumulators $first, $last, $sum and $push over the group's documents in input order.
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
            var members = groups[key];
            var output = new BsonDocument("_id", key);
            foreach (var field in spec.Where(e => e.Name != "_id"))
            {
                var accumulator = field.Value.AsBsonDocument.GetElement(0);
                var values = members.Select(m => Evaluate(m, accumulator.Value));
                output[field.Name] = accumulator.Name switch
                {
                    "$first" => values.First() ?? BsonNull.Value,
                    "$last" => values.Last() ?? BsonNull.Value,
                    "$sum" => values.Where(v => v is { IsNumeric: true }).Aggregate((BsonValue)0, (s, v) => Add(s, v!)),
                    "$push" => new BsonArray(values.Where(v => v != null)),
                    var name => throw new QueryException($"unknown group operator '{name}'")
                };
            }
            yield return output;
        }
    }

    private static BsonValue Add(BsonValue a, BsonValue b)
    {
        if (a.IsDouble || b.IsDouble) return a.ToDouble() + b.ToDouble();
        var sum = a.ToInt64() + b.ToInt64();
        return a.IsInt32 && b.IsInt32 && sum is >= int.MinValue and <= int.MaxValue ? (BsonValue)(int)sum : sum;
    }
}
