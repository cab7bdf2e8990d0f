using LiteDB;

namespace NORRIRA.Forms.Mobile.Application.Common.Extensions
{
    /// <summary>
    /// Converts stored answers (LiteDB documents) to plain values and back.
    /// </summary>
    public static class BsonDocumentExtensions
    {
        public static Dictionary<string, object> ToDictionary(this BsonDocument document)
            => document.ToDictionary(e => e.Key, e => ToObject(e.Value));

        public static Dictionary<string, BsonValue> ToLiteKeyValuePair(this Dictionary<string, object> values)
            => values.ToDictionary(e => e.Key, e => BsonMapper.Global.Serialize(typeof(object), e.Value));

        private static object ToObject(BsonValue value)
        {
            if (value.IsDocument) return value.AsDocument.ToDictionary();
            if (value.IsArray)
            {
                // Lists of documents keep their element type, which the form helpers test for.
                if (value.AsArray.Count > 0 && value.AsArray.All(v => v.IsDocument))
                    return value.AsArray.Select(v => v.AsDocument.ToDictionary()).ToList();
                return value.AsArray.Select(ToObject).ToList();
            }
            if (value.IsObjectId) return value.AsObjectId.ToString();
            return value.RawValue;
        }
    }
}
