// Stands in for the maker's HTTP context of the MAUI bootstrap (LANBERO.Mobile.Infrastructure.Common.Interfaces.IHttpClientContext):
// the API base address, the client keys to register, and an optional message handler.
namespace LANBERO.Mobile.Infrastructure.Common.Interfaces
{
    public interface IHttpClientContext
    {
        Uri BaseAddress { get; }
        IEnumerable<string> ClientKeys { get; }
        HttpMessageHandler? CreateHandler();
    }
}
