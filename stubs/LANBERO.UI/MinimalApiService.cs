// Stands in for the maker's minimal-API service base (LANBERO.UI.Models.MinimalApiService): marks a class whose
// private static RegisterApi(WebApplication) maps routes and which handlers take from DI.
namespace LANBERO.UI.Models
{
    public abstract class MinimalApiService
    {
    }
}
