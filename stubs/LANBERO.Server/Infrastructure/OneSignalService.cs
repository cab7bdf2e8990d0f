// Stands in for the maker's LANBERO.Infrastructure.PushNotification OneSignal client: no push service is reachable
// here, so it records (and logs) each notification it would send.
using Microsoft.Extensions.Logging;
using LANBERO.Infrastructure.PushNotification.Contexts;

namespace LANBERO.Infrastructure.PushNotification
{
    public class OneSignalService(ILogger<OneSignalService> logger)
    {
        private readonly List<DataNotification> sent = new();

        public IReadOnlyList<DataNotification> Sent { get { lock (sent) return sent.ToList(); } }

        public Task SendNotification(DataNotification notification, string serverKey)
        {
            lock (sent) sent.Add(notification);
            logger.LogInformation("Push notification for app {AppId} to {Segments}: {Contents}", notification.AppId,
                string.Join(",", notification.IncludeSegments ?? new List<string>()), string.Join(";", notification.Contents ?? new()));
            return Task.CompletedTask;
        }
    }
}

namespace LANBERO.Infrastructure.PushNotification.Contexts
{
    public class DataNotification
    {
        public string? AppId { get; set; }
        public Dictionary<string, object>? Contents { get; set; }
        public List<string>? IncludeSegments { get; set; }
        public Dictionary<string, object>? Headings { get; set; }
        public Dictionary<string, object>? Data { get; set; }
    }
}
