// Stands in for a MongoDB server (mongod), which cannot be had on this machine: a small server of the
// MongoDB wire protocol (OP_MSG, and the legacy OP_QUERY handshake the driver sends first) over
// documents kept in memory and saved to a file. It answers only the commands the project's code sends
// through MongoDB.Driver: the handshake, insert, find and aggregate.
// Usage: MongoStandIn [--port 27017] [--data mongo-standin.json] [--verbose]
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoStandIn;

var port = 27017;
var dataFile = "mongo-standin.json";
var verbose = false;
for (var i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--port": port = int.Parse(args[++i]); break;
        case "--data": dataFile = args[++i]; break;
        case "--verbose": verbose = true; break;
    }
}

var store = new Store(dataFile);
var commands = new CommandHandler(store, verbose);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
port = ((IPEndPoint)listener.LocalEndpoint).Port; // --port 0 takes a free port
Console.WriteLine($"MongoStandIn listening on 127.0.0.1:{port}, data in {Path.GetFullPath(dataFile)}");

var connectionId = 0;
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    var id = Interlocked.Increment(ref connectionId);
    _ = Task.Run(() => Serve(client, id));
}

async Task Serve(TcpClient client, int id)
{
    using (client)
    {
        var stream = client.GetStream();
        var header = new byte[16];
        try
        {
            while (true)
            {
                if (!await ReadExactly(stream, header)) return;
                var length = BinaryPrimitives.ReadInt32LittleEndian(header);
                var requestId = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(4));
                var opCode = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(12));
                var body = new byte[length - 16];
                if (!await ReadExactly(stream, body)) return;

                var reply = opCode switch
                {
                    2013 => HandleOpMsg(body, requestId, id),
                    2004 => HandleOpQuery(body, requestId, id),
                    _ => throw new NotSupportedException($"opCode {opCode}")
                };
                await stream.WriteAsync(reply);
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException)
        {
            // The driver closed the connection.
        }
    }
}

// OP_MSG: flagBits (none are sent: no checksum, every command acknowledged), then sections; kind 0 is
// the command document, kind 1 a named document sequence (the "documents" of an insert) that is folded
// into the command as an array.
byte[] HandleOpMsg(byte[] body, int requestId, int connection)
{
    var pos = 4;
    BsonDocument command = null!;
    var sequences = new List<(string Name, BsonArray Docs)>();
    while (pos < body.Length)
    {
        var kind = body[pos++];
        if (kind == 0)
        {
            var size = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(pos));
            command = ReadDocument(body, pos, size);
            pos += size;
        }
        else
        {
            var size = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(pos));
            var sectionEnd = pos + size;
            pos += 4;
            var nameEnd = Array.IndexOf(body, (byte)0, pos);
            var name = System.Text.Encoding.UTF8.GetString(body, pos, nameEnd - pos);
            pos = nameEnd + 1;
            var docs = new BsonArray();
            while (pos < sectionEnd)
            {
                var docSize = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(pos));
                docs.Add(ReadDocument(body, pos, docSize));
                pos += docSize;
            }
            sequences.Add((name, docs));
        }
    }
    foreach (var (name, docs) in sequences)
        command[name] = docs;

    var database = command.GetValue("$db", "admin").AsString;
    var response = commands.Run(database, command, connection);

    var payload = response.ToBson();
    var reply = new byte[16 + 4 + 1 + payload.Length];
    WriteHeader(reply, requestId, 2013);
    reply[20] = 0;
    payload.CopyTo(reply, 21);
    return reply;
}

// OP_QUERY on "<db>.$cmd": only the first handshake (isMaster/hello) comes this way; answered by OP_REPLY.
byte[] HandleOpQuery(byte[] body, int requestId, int connection)
{
    var pos = 4;
    var nameEnd = Array.IndexOf(body, (byte)0, pos);
    var fullName = System.Text.Encoding.UTF8.GetString(body, pos, nameEnd - pos);
    pos = nameEnd + 1 + 8; // numberToSkip, numberToReturn
    var size = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(pos));
    var query = ReadDocument(body, pos, size);

    var database = fullName[..fullName.IndexOf('.')];
    var payload = commands.Run(database, query, connection).ToBson();
    var reply = new byte[16 + 20 + payload.Length];
    WriteHeader(reply, requestId, 1);
    BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(16), 0);  // responseFlags
    BinaryPrimitives.WriteInt64LittleEndian(reply.AsSpan(20), 0);  // cursorID
    BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(28), 0);  // startingFrom
    BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(32), 1);  // numberReturned
    payload.CopyTo(reply, 36);
    return reply;
}

void WriteHeader(byte[] message, int responseTo, int opCode)
{
    BinaryPrimitives.WriteInt32LittleEndian(message, message.Length);
    BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(4), Random.Shared.Next());
    BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(8), responseTo);
    BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(12), opCode);
}

static BsonDocument ReadDocument(byte[] buffer, int offset, int size)
{
    using var reader = new BsonBinaryReader(new MemoryStream(buffer, offset, size));
    return BsonSerializer.Deserialize<BsonDocument>(reader);
}

static async Task<bool> ReadExactly(NetworkStream stream, byte[] buffer)
{
    var read = 0;
    while (read < buffer.Length)
    {
        var n = await stream.ReadAsync(buffer.AsMemory(read));
        if (n == 0) return false;
        read += n;
    }
    return true;
}
