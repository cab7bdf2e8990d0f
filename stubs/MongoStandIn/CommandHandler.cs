// Stands in for a MongoDB server's command layer: the handshake and the commands MongoDB.Driver sends for
// the project's calls (insert, find with a filter and limit, aggregate), answered over the documents in
// Store with the matching and pipeline stages of Query, each in one batch (no cursor is left open).
using MongoDB.Bson;

namespace MongoStandIn;

public class CommandHandler(Store store, bool verbose)
{
    public BsonDocument Run(string database, BsonDocument command, int connection)
    {
        var name = command.GetElement(0).Name;
        if (verbose) Console.WriteLine($"[{connection}] {database}: {command.ToJson()}");
        try
        {
            return name switch
            {
                "hello" or "isMaster" => Hello(connection),
                "insert" => Insert(database, command),
                "find" => Find(database, command),
                "aggregate" => Aggregate(database, command),
                _ => Error(59, "CommandNotFound", $"no such command: '{name}'")
            };
        }
        catch (Exception ex)
        {
            // A command this server cannot read is answered as a failed command, not a dropped connection.
            return Error(2, "BadValue", ex.Message);
        }
    }

    private static BsonDocument Hello(int connection) => new()
    {
        { "helloOk", true },
        { "ismaster", true },
        { "isWritablePrimary", true },
        { "maxBsonObjectSize", 16 * 1024 * 1024 },
        { "maxMessageSizeBytes", 48_000_000 },
        { "maxWriteBatchSize", 100_000 },
        { "localTime", DateTime.UtcNow },
        { "logicalSessionTimeoutMinutes", 30 },
        { "connectionId", connection },
        { "minWireVersion", 0 },
        { "maxWireVersion", 21 },
        { "readOnly", false },
        { "ok", 1 }
    };

    private BsonDocument Insert(string database, BsonDocument command)
    {
        var documents = command["documents"].AsBsonArray;
        lock (store.Sync)
        {
            var collection = store.GetOrCreate(database, command["insert"].AsString);
            // The driver gives each document its _id.
            foreach (var value in documents)
                collection.Add(value.AsBsonDocument);
            store.Save();
        }
        return new BsonDocument { { "n", documents.Count }, { "ok", 1 } };
    }

    private BsonDocument Find(string database, BsonDocument command)
    {
        var collection = command["find"].AsString;
        IEnumerable<BsonDocument> result;
        lock (store.Sync)
            result = store.Get(database, collection).ToList();

        var filter = command.GetValue("filter", new BsonDocument()).AsBsonDocument;
        result = result.Where(d => Query.Matches(d, filter));
        if (command.TryGetValue("limit", out var limit)) result = result.Take(limit.ToInt32());
        return FirstBatch(database, collection, result);
    }

    private BsonDocument Aggregate(string database, BsonDocument command)
    {
        var collection = command["aggregate"].AsString;
        List<BsonDocument> documents;
        lock (store.Sync)
            documents = store.Get(database, collection).ToList();

        return FirstBatch(database, collection, Query.RunPipeline(documents, command["pipeline"].AsBsonArray));
    }

    /// <summary>The whole result as the first batch, with cursor id 0 (exhausted): no batchSize is sent.</summary>
    private static BsonDocument FirstBatch(string database, string collection, IEnumerable<BsonDocument> result) => new()
    {
        { "cursor", new BsonDocument { { "firstBatch", new BsonArray(result) }, { "id", 0L }, { "ns", $"{database}.{collection}" } } },
        { "ok", 1 }
    };

    private static BsonDocument Error(int code, string codeName, string message) =>
        new() { { "ok", 0 }, { "errmsg", message }, { "code", code }, { "codeName", codeName } };
}
