namespace NORRIRA.Forms.Mobile.Application.Common
{
    /// <summary>
    /// Receives the push notices the device's push provider delivers.
    /// </summary>
    public interface IPushNotificationService
    {
        Task OnMessageReceived(string message);
    }
}
