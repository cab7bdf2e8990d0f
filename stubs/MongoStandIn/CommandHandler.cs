// Stands in for a MongoDB server's command layer: the handshake and the commands MongoDB.Driver sends for
// the project's calls (insert, find, aggregate, count, getMore, killCursors, endSessions), answered over
// the documents in Store with the matching and pipeline stages of Query.
using System.Collections.Concurrent;
using MongoDB.Bson;

namespace MongoStandIn;

public class CommandHandler(Store store, bool verbose)
{
    private readonly ConcurrentDictionary<long, (string Ns, Queue<BsonDocument> Remaining)> _cursors = new();
    private long _lastCursorId;

    public BsonDocument Run(string database, BsonDocument command, int connection)
    {
        var name = command.GetElement(0).Name;
        if (verbose) Console.WriteLine($"[{connection}] {database}: {command.ToJson()}");
        try
        {
            return name switch
            {
                "hello" or "isMaster" or "ismaster" => Hello(connection),
                "buildInfo" or "buildinfo" => new BsonDocument { { "version", "7.0.0" }, { "versionArray", new BsonArray { 7, 0, 0, 0 } }, { "ok", 1 } },
                "ping" or "endSessions" => new BsonDocument("ok", 1),
                "insert" => Insert(database, command),
                "find" => Find(database, command),
                "aggregate" => Aggregate(database, command),
                "count" => Count(database, command),
                "getMore" => GetMore(command),
                "killCursors" => KillCursors(command),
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
            foreach (var value in documents)
            {
                var document = value.AsBsonDocument;
                if (!document.Contains("_id"))
                    document.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
                collection.Add(document);
            }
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
        if (command.TryGetValue("sort", out var sort)) result = Query.Sort(result, sort.AsBsonDocument);
        if (command.TryGetValue("skip", out var skip)) result = result.Skip(skip.ToInt32());
        if (command.TryGetValue("limit", out var limit) && limit.ToInt32() != 0) result = result.Take(Math.Abs(limit.ToInt32()));
        if (command.TryGetValue("projection", out var projection)) result = result.Select(d => Query.Project(d, projection.AsBsonDocument));

        var single = command.GetValue("singleBatch", false).ToBoolean();
        return FirstBatch(database, collection, result, command.GetValue("batchSize", BsonNull.Value), single);
    }

    private BsonDocument Aggregate(string database, BsonDocument command)
    {
        var collection = command["aggregate"].AsString;
        List<BsonDocument> documents;
        lock (store.Sync)
            documents = store.Get(database, collection).ToList();

        var result = Query.RunPipeline(documents, command["pipeline"].AsBsonArray);
        var batchSize = command.GetValue("cursor", new BsonDocument()).AsBsonDocument.GetValue("batchSize", BsonNull.Value);
        return FirstBatch(database, collection, result, batchSize, false);
    }

    private BsonDocument Count(string database, BsonDocument command)
    {
        List<BsonDocument> documents;
        lock (store.Sync)
            documents = store.Get(database, command["count"].AsString).ToList();
        var query = command.GetValue("query", new BsonDocument()).AsBsonDocument;
        IEnumerable<BsonDocument> result = documents.Where(d => Query.Matches(d, query));
        if (command.TryGetValue("skip", out var skip)) result = result.Skip(skip.ToInt32());
        if (command.TryGetValue("limit", out var limit) && limit.ToInt32() != 0) result = result.Take(Math.Abs(limit.ToInt32()));
        return new BsonDocument { { "n", result.Count() }, { "ok", 1 } };
    }

    /// <summary>
    /// Answers the first batch; what does not fit in batchSize stays behind a cursor id for getMore
    /// (id 0 means the cursor is exhausted).
    /// </summary>
    private BsonDocument FirstBatch(string database, string collection, IEnumerable<BsonDocument> result, BsonValue batchSize, bool singleBatch)
    {
        var ns = $"{database}.{collection}";
        var all = new Queue<BsonDocument>(result);
        var size = batchSize.IsNumeric && batchSize.ToInt32() > 0 ? batchSize.ToInt32() : int.MaxValue;
        var batch = Take(all, size);
        long cursorId = 0;
        if (all.Count > 0 && !singleBatch)
        {
            cursorId = Interlocked.Increment(ref _lastCursorId);
            _cursors[cursorId] = (ns, all);
        }
        return CursorReply(cursorId, ns, "firstBatch", batch);
    }

    private BsonDocument GetMore(BsonDocument command)
    {
        var cursorId = command["getMore"].ToInt64();
        if (!_cursors.TryGetValue(cursorId, out var cursor))
            return Error(43, "CursorNotFound", $"cursor id {cursorId} not found");
        var size = command.TryGetValue("batchSize", out var b) && b.ToInt32() > 0 ? b.ToInt32() : int.MaxValue;
        var batch = Take(cursor.Remaining, size);
        if (cursor.Remaining.Count == 0)
        {
            _cursors.TryRemove(cursorId, out _);
            cursorId = 0;
        }
        return CursorReply(cursorId, cursor.Ns, "nextBatch", batch);
    }

    private BsonDocument KillCursors(BsonDocument command)
    {
        var killed = new BsonArray();
        var notFound = new BsonArray();
        foreach (var id in command["cursors"].AsBsonArray)
            (_cursors.TryRemove(id.ToInt64(), out _) ? killed : notFound).Add(id);
        return new BsonDocument
        {
            { "cursorsKilled", killed }, { "cursorsNotFound", notFound },
            { "cursorsAlive", new BsonArray() }, { "cursorsUnknown", new BsonArray() }, { "ok", 1 }
        };
    }

    private static BsonArray Take(Queue<BsonDocument> queue, int size)
    {
        var batch = new BsonArray();
        while (batch.Count < size && queue.Count > 0) batch.Add(queue.Dequeue());
        return batch;
    }

    private static BsonDocument CursorReply(long cursorId, string ns, string batchName, BsonArray batch) => new()
    {
        { "cursor", new BsonDocument { { batchName, batch }, { "id", cursorId }, { "ns", ns } } },
        { "ok", 1 }
    };

    private static BsonDocument Error(int code, string codeName, string message) =>
        new() { { "ok", 0 }, { "errmsg", message }, { "code", code }, { "codeName", codeName } };
}
