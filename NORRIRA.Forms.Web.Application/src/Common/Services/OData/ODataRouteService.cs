/*
 * Resolves an OData route segment to its form record. A segment that parses as a GUID is sent as a
 * GetFormById query; anything else returns null without a query.
 */
using MediatR;
using NORRIRA.Forms.Application.UseCases.FormRecords.Queries;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Web.Application.Common.Services.OData
{
    public class ODataRouteService
    {        
        private ISender _sender;

        public ODataRouteService(ISender sender)
        {
            _sender = sender;
        }

        public async Task<FormRecord> GetRouteForm(string id)
        {
            if(Guid.TryParse(id, out var guid)){
                return await _sender.Send(new GetFormById() { Id = guid });                
            }

            return null;
        }

    }
}
