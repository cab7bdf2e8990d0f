/*
 * Records a received push notification with its numeric type, message and time, plus whether and
 * when it was processed.
 */
using LiteDB;

namespace NORRIRA.Forms.Mobile.Domain.Entities
{
    public class PushNotificationData
    {
        /// <summary>
        /// Each new instance gets a fresh ObjectId as its key.
        /// </summary>
        [BsonId]
        [BsonField("_id")]
        public ObjectId Id { get; set; } = ObjectId.NewObjectId();
        public int NotificationType { get; set; }
        public string? Message { get; set; }
        public DateTimeOffset TimeStamp { get; set; }
        public bool Processed { get; set; }
        public DateTimeOffset? ProcessedOn { get; set; }
    }
}
