/*
 * Pairs an integer LiteDB key, which LiteDB fills on insert while it is zero, with a form version
 * and name.
 */
using LiteDB;

namespace NORRIRA.Forms.Mobile.Domain.Entities
{
    public class DataRequest
    {
        [BsonId]
        public int Id { get; set; }

        [BsonField("formVersion")]
        public string? FormVersion { get; set; }

        [BsonField("formName")]
        public string? FormName { get; set; }
    }
}
