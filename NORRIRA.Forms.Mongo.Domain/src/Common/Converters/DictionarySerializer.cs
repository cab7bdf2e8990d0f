/*
 * Writes a string-keyed dictionary as a BSON document and reads one back, recursing into nested
 * dictionaries, documents and arrays. On the write side, Serialize walks the pairs, SerializeValue
 * sends nested dictionaries back to Serialize and other enumerables into a BSON array, and
 * SerializeExactValue writes scalars chosen by runtime type name. On the read side, Deserialize
 * reads top-level fields one at a time, while sub-documents and arrays are read whole and
 * converted by DeserializeBsonDocument and DeserializeBsonArray. Every method works on the shared
 * reader or writer position, so each relies on its caller having left it at a field or value.
 */
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using System.Collections;

namespace NORRIRA.Forms.Mongo.Domain.Common.Converters
{
    public class DictionarySerializer : SerializerBase<Dictionary<string, object>>
    {
        public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, Dictionary<string, object> value)
        {
            context.Writer.WriteStartDocument();
            foreach (var kvp in value)
            {
                context.Writer.WriteName(kvp.Key);
                SerializeValue(context, kvp.Value);
            }
            context.Writer.WriteEndDocument();
        }

        private void SerializeValue(BsonSerializationContext context, object value)
        {
            // Checked before IEnumerable because a dictionary is itself enumerable and would
            // otherwise be written as an array of key/value pairs.
            if (value is Dictionary<string, object> nestedDictionary)
            {
                this.Serialize(context, nestedDictionary);
            }
            else if (value is IEnumerable enumerable && value is not string)
            {
                // Strings are excluded above because they enumerate as chars. Items go straight to
                // SerializeExactValue, so a dictionary or list inside an array is not recursed
                // into here and reaches the default branch.
                context.Writer.WriteStartArray();
                foreach (var item in enumerable)
                {
                    SerializeExactValue(context, item); // Ensure arrays use SerializeExactValue
                }
                context.Writer.WriteEndArray();
            }
            else
            {
                SerializeExactValue(context, value);
            }
        }
        
        private void SerializeExactValue(BsonSerializationContext context, object value)
        {
            if (value == null)
            {
                context.Writer.WriteNull();
                return;
            }

            var type = value.GetType();

            // Matching on Type.Name sends every other type to the default branch, for example
            // float, decimal, Guid or an enum.
            switch (type.Name)
            {
                case "Int32":
                    context.Writer.WriteInt32((int)value);
                    break;
                case "Int64":
                    context.Writer.WriteInt64((long)value);
                    break;
                case "Double":
                    context.Writer.WriteDouble((double)value);
                    break;
                case "String":
                    context.Writer.WriteString(value.ToString());
                    break;
                case "DateTime":
                    // The value is turned to UTC (by its Kind) and stored as UTC milliseconds;
                    // precision below a millisecond is lost.
                    context.Writer.WriteDateTime(new DateTimeOffset(((DateTime)value).ToUniversalTime()).ToUnixTimeMilliseconds());
                    break;
                case "Boolean":
                    context.Writer.WriteBoolean((bool)value);
                    break;
                default:
                    // The default branch wraps the value with BsonValue.Create and writes it
                    // through BsonValueSerializer.
                    var bsonValue = BsonValue.Create(value);
                    BsonValueSerializer.Instance.Serialize(context, bsonValue);
                    break;
            }
        }
        
        /// <summary>
        /// Expects the reader to be positioned at a document value.
        /// </summary>
        public override Dictionary<string, object> Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
        {
            var dictionary = new Dictionary<string, object>();
            context.Reader.ReadStartDocument(); // 🔥 Read opening `{`

            while (context.Reader.ReadBsonType() != BsonType.EndOfDocument)
            {
                var name = context.Reader.ReadName(); // 🔥 Read field name
                var value = DeserializeValue(context);
                // Indexer assignment means a repeated field name keeps its last value instead of
                // throwing.
                dictionary[name] = value;
            }

            context.Reader.ReadEndDocument(); // 🔥 Read closing `}`
            return dictionary;
        }

        private object DeserializeValue(BsonDeserializationContext context)
        {
            // Valid right after ReadName, since the type was already read by ReadBsonType in the
            // loop.
            switch (context.Reader.GetCurrentBsonType())
            {
                case BsonType.Document:
                    // Sub-documents are read whole, then converted.
                    var nestedBsonDocument = BsonDocumentSerializer.Instance.Deserialize(context);
                    return DeserializeBsonDocument(nestedBsonDocument);
                
                case BsonType.Array:
                    // Arrays are read whole too, then converted the same way as nested ones.
                    return DeserializeBsonArray(BsonArraySerializer.Instance.Deserialize(context));
                
                default:
                    var bsonValue = BsonValueSerializer.Instance.Deserialize(context);
                    // Scalars become CLR values, for example BSON Int32 becomes int and BSON
                    // String becomes string.
                    return BsonTypeMapper.MapToDotNetValue(bsonValue);
            }
        }

        private Dictionary<string, object> DeserializeBsonDocument(BsonDocument document)
        {
            var dictionary = new Dictionary<string, object>();
            foreach (var element in document)
            {
                if (element.Value.IsBsonDocument)
                {
                    dictionary[element.Name] = DeserializeBsonDocument(element.Value.AsBsonDocument);
                }
                else if (element.Value.IsBsonArray)
                {
                    dictionary[element.Name] = DeserializeBsonArray(element.Value.AsBsonArray);
                }
                else
                {
                    dictionary[element.Name] = BsonTypeMapper.MapToDotNetValue(element.Value);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Returns object because the result is a List&lt;Dictionary&lt;string, object&gt;&gt; when
        /// every item is a document and a List&lt;object&gt; otherwise. For example, [{a:1},{b:2}]
        /// gives a dictionary list, while [1,{a:1}] gives a List&lt;object&gt;. An empty array
        /// gives an empty dictionary list, since All is true when there are no items.
        /// </summary>
        private object DeserializeBsonArray(BsonArray array)
        {
            var list = new List<object>();
            foreach (var item in array)
            {
                if (item.IsBsonDocument)
                {
                    list.Add(DeserializeBsonDocument(item.AsBsonDocument));
                }
                else if (item.IsBsonArray)
                {
                    list.Add(DeserializeBsonArray(item.AsBsonArray));
                }
                else
                {
                    list.Add(BsonTypeMapper.MapToDotNetValue(item));
                }
            }
            // Arrays of documents become dictionary lists; arrays of plain values keep their values.
            return list.All(x => x is Dictionary<string, object>) ? list.Cast<Dictionary<string, object>>().ToList() : list;
        }
    }
}
