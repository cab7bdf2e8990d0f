// Stands in for the maker's partial-view renderer contract (LANBERO.UI.Services.Interfaces.IRazorPartialToStringRenderer).
namespace LANBERO.UI.Services.Interfaces
{
    public interface IRazorPartialToStringRenderer
    {
        Task<string> RenderPartialToStringAsync<TModel>(string partialName, TModel model);
    }
}
