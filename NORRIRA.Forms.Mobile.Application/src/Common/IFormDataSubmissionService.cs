namespace NORRIRA.Forms.Mobile.Application.Common
{
    /// <summary>
    /// Sends the filled-in forms that wait for submission to the server, in the background.
    /// </summary>
    public interface IFormDataSubmissionService
    {
        Task RetryUnsentDataAsync();
    }
}
