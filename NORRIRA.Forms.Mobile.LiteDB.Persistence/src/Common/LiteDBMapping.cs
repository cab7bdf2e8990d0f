/*
 * Registers a global LiteDB mapping that stores each DateTimeOffset as DateTime ticks plus Offset
 * ticks and rebuilds it from both; it must run before BsonMapper.Global serializes any such value.
 */
using LiteDB;

namespace NORRIRA.Forms.Mobile.LiteDB.Persistence.Common
{
	public class LiteDBMapping
    {
		public static void RegisterMappings()
		{
			BsonMapper.Global.RegisterType<System.DateTimeOffset>(
				serialize: (obj) => new BsonDocument
				{
					["DateTime"] = obj.DateTime.Ticks,
					["Offset"] = obj.Offset.Ticks
				},
				deserialize: (doc) => new System.DateTimeOffset(doc["DateTime"].AsInt64,
					new System.TimeSpan(doc["Offset"].AsInt64)));
		}
	}
}
