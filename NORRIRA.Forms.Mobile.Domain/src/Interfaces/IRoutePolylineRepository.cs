/*
 * Declares async loading of a cached route polyline by route id, giving null when none is found,
 * and saving of one.
 */
using System.Threading.Tasks;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Domain.Interfaces
{
    public interface IRoutePolylineRepository
    {
        Task<RoutePolyline?> GetByRouteIdAsync(string routeId);
        Task SaveAsync(RoutePolyline polyline);
    }
}
