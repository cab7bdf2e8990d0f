// Stands in for a MongoDB server's storage: documents per database and collection, kept in memory in
// insertion (natural) order and saved to one extended-JSON file after each write, loaded at start.
using MongoDB.Bson;
using MongoDB.Bson.IO;

namespace MongoStandIn;

public class Store
{
    private readonly string _file;
    private readonly Dictionary<string, List<BsonDocument>> _collections = new();

    public object Sync { get; } = new();

    public Store(string file)
    {
        _file = file;
        if (!File.Exists(file)) return;
        // File shape: { "<db>.<collection>": [ documents... ], ... }
        var saved = BsonDocument.Parse(File.ReadAllText(file));
        foreach (var element in saved)
            _collections[element.Name] = element.Value.AsBsonArray.Select(v => v.AsBsonDocument).ToList();
    }

    /// <summary>The documents of a collection; an unknown collection reads as empty.</summary>
    public List<BsonDocument> Get(string database, string collection) =>
        _collections.TryGetValue($"{database}.{collection}", out var docs) ? docs : new List<BsonDocument>();

    public List<BsonDocument> GetOrCreate(string database, string collection)
    {
        var key = $"{database}.{collection}";
        if (!_collections.TryGetValue(key, out var docs))
            _collections[key] = docs = new List<BsonDocument>();
        return docs;
    }

    /// <summary>Writes every collection to the file (through a temporary file, so a crash leaves the old one).</summary>
    public void Save()
    {
        var saved = new BsonDocument();
        foreach (var (name, docs) in _collections)
            saved[name] = new BsonArray(docs);
        var settings = new JsonWriterSettings { OutputMode = JsonOutputMode.CanonicalExtendedJson, Indent = true };
        var directory = Path.GetDirectoryName(Path.GetFullPath(_file))!;
        Directory.CreateDirectory(directory);
        var temp = _file + ".tmp";
        File.WriteAllText(temp, saved.ToJson(settings));
        File.Move(temp, _file, true);
    }
}
