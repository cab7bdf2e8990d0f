/*
 * Turns a form-update integration event into a push notification. HandleAsync reads the app id and
 * server key from configuration on each call and builds a DataNotification with an English heading
 * and a body naming the form. The notification targets the "Active Subscriptions" segment and goes
 * to the injected OneSignal service together with the server key. The data payload carries the
 * form's name, id, new and old version and organisation under fixed keys, so receivers must read
 * it by exactly those names.
 */
using LANBERO.Domain.Common;
using NORRIRA.Forms.Application.Common.Events;
using LANBERO.Infrastructure.PushNotification.Contexts;
using LANBERO.Infrastructure.PushNotification;
using Microsoft.Extensions.Configuration;

namespace NORRIRA.Forms.Application.Common.EventHandlers;

public class SendFormUpdateNotificationEventHandler : IntegrationEventHandler<SendFormUpdateNotificationEvent>
{
    private OneSignalService _oneSignalService;
    private readonly IConfiguration _configuration;

    public SendFormUpdateNotificationEventHandler(OneSignalService oneSignalService, IConfiguration configuration)
    {
        _oneSignalService = oneSignalService;
        _configuration = configuration;
    }

    public override async Task HandleAsync(SendFormUpdateNotificationEvent @event, CancellationToken cancellationToken)
    {
        // Both values are looked up per event, not once in the constructor; a missing key yields
        // null, which is passed on unchanged.
        var appId = _configuration.GetValue<string>("OneSignal:Api");
        var serverKey = _configuration.GetValue<string>("OneSignal:ServerKey");

        var notification = new DataNotification
        {
            AppId = appId,
            Contents = new Dictionary<string, object>
                {
                    { "en", $"Changes has been made to {@event.FormName}" }
                },
            IncludeSegments =
                [
                    "Active Subscriptions"
                ],
            Headings = new Dictionary<string, object>
                {
                     { "en", "Form Update" }
                },
            Data = new Dictionary<string, object>
                {
                    { "typeid", 123456 },
                    { "name", @event.FormName },
                    { "formId", @event.FormId },
                    { "version", @event.FormVersion },
                    { "author", @event.Organisation},
                    { "oldVersion", @event.OldVersion },
                }
        };

        await _oneSignalService.SendNotification(notification, serverKey);
    }
}
