/*
 * Contract for fetching the OData document that describes one route's fields.
 */
using NORRIRA.Forms.Interface.Adapter.Models.DataView;

namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    public interface IOdataDocumentService
    {
        Task<ODataDocument> GetDocumentAsync(string routeName);
    }
}
