/*
 * Converts a list of string-keyed dictionaries to and from a BSON array of documents. Reading
 * requires the current value to be an array in which every element is a document, and hands each
 * element to the serializer registered for Dictionary<string, object>. Writing does the reverse,
 * one document per dictionary. The non-generic IBsonSerializer members forward to the typed ones.
 */
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace NORRIRA.Forms.Mongo.Domain.Common.Converters
{
    public class ArrayDictionarySerializer : IBsonSerializer<List<Dictionary<string, object>>>
    {
        public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, object value)
        {
            // Casts to the typed overload, so a value of any other type throws
            // InvalidCastException here.
            Serialize(context, args, (List<Dictionary<string, object>>)value);
        }

        public Type ValueType => typeof(List<Dictionary<string, object>>);

        public List<Dictionary<string, object>> Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
        {
            var reader = context.Reader;
            var list = new List<Dictionary<string, object>>();

            // A BSON null, or any value that is not an array, ends in the exception below rather
            // than an empty list.
            if (reader.GetCurrentBsonType() == BsonType.Array)
            {
                reader.ReadStartArray();

                // ReadBsonType moves to the next element and returns EndOfDocument at the array's
                // end, which is what stops the loop.
                while (reader.ReadBsonType() != BsonType.EndOfDocument)
                {
                    if (reader.GetCurrentBsonType() == BsonType.Document)
                    {
                        var dictionary = BsonSerializer.Deserialize<Dictionary<string, object>>(reader);
                        list.Add(dictionary);
                    }
                    else
                    {
                        throw new BsonSerializationException("Expected document in array.");
                    }
                }

                reader.ReadEndArray();
            }
            else
            {
                throw new BsonSerializationException("Expected array.");
            }

            return list;
        }

        public void Serialize(BsonSerializationContext context, BsonSerializationArgs args, List<Dictionary<string, object>> value)
        {
            var writer = context.Writer;
            writer.WriteStartArray();

            // An empty list writes an empty array.
            foreach (var dictionary in value)
            {
                BsonSerializer.Serialize(writer, dictionary);
            }

            writer.WriteEndArray();
        }

        object IBsonSerializer.Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
        {
            return Deserialize(context, args);
        }
    }
}
