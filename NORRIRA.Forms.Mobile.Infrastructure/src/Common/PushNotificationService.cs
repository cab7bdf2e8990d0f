/*
 * Declares a notification service class that has no members.
 */
namespace NORRIRA.Forms.Mobile.Infrastructure.Common;

public class PushNotificationService
{
}
