/*
 * A RoutePolyline repository that adds lookup by route id and a save that gives new polylines a
 * GUID id. Both methods work synchronously on the collection, and Task.Delay(0) completes at once.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Domain.Interfaces;
using NORRIRA.Forms.Mobile.LiteDB.Persistence.Common;

namespace NORRIRA.Forms.Mobile.LiteDB.Persistence.Repositories
{
    public class RoutePolylineRepository : Repository<RoutePolyline>, IRoutePolylineRepository
    {
        public RoutePolylineRepository(global::LiteDB.ILiteDatabase database) : base(database)
        {
        }

        public async Task<RoutePolyline> GetByRouteIdAsync(string routeId)
        {
            await Task.Delay(0);
            return GetCollection.FindOne(x => x.RouteId == routeId);
        }

        public async Task SaveAsync(RoutePolyline polyline)
        {
            // A null or empty Id marks a new polyline, which gets a GUID string and is inserted;
            // otherwise Upsert inserts or replaces it by Id.
            if (string.IsNullOrEmpty(polyline.Id))
            {
                polyline.Id = System.Guid.NewGuid().ToString();
                GetCollection.Insert(polyline);
            }
            else
            {
                GetCollection.Upsert(polyline);
            }
            await Task.Delay(0);
        }
    }
}
