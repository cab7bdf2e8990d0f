/*
 * Wraps the polyline decoder and a route polyline repository so callers can decode a route's
 * encoded string, optionally persist it keyed by route id, or read a stored one back. Each service
 * instance creates its own decoder, and only saving and lookup touch the repository.
 */
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Domain.Interfaces;

namespace NORRIRA.Forms.Mobile.Application.Services
{

    public class RoutePolylineService
    {
        private readonly IRoutePolylineRepository _repository;
        private readonly PolylineDecoder _decoder;

        public RoutePolylineService(IRoutePolylineRepository repository)
        {
            _repository = repository;
            _decoder = new PolylineDecoder();
        }

        // Decode (unless points are given) and save polyline
        public async Task<RoutePolyline> DecodeAndSavePolylineAsync(string routeId, string encodedPolyline, List<LatLng> points)
        {

            // Points given by the caller are used even when they differ from encodedPolyline,
            // which is still stored exactly as given.
            var decodedPoints = points ?? _decoder.DecodePolyline(encodedPolyline);


            // A route saved before keeps its id, so the save replaces it instead of adding another.
            var polyline = new RoutePolyline
            {
                Id = (await _repository.GetByRouteIdAsync(routeId))?.Id,
                RouteId = routeId,
                EncodedPolyline = encodedPolyline,
                DecodedPoints = decodedPoints,
                CreatedAt = DateTime.UtcNow
            };

            await _repository.SaveAsync(polyline);
            return polyline;
        }

        // Decode without saving
        public async Task<RoutePolyline> DecodePolylineAsync(string routeId, string encodedPolyline)
        {
            // Runs synchronously despite the async signature, and the fresh GUID id means the
            // result is not tied to any stored record.
            var decodedPoints = _decoder.DecodePolyline(encodedPolyline);

            return new RoutePolyline
            {
                Id = Guid.NewGuid().ToString(),
                RouteId = routeId,
                EncodedPolyline = encodedPolyline,
                DecodedPoints = decodedPoints,
                CreatedAt = DateTime.UtcNow
            };
        }

        // Retrieve a polyline by route ID
        public async Task<RoutePolyline> GetRoutePolylineAsync(string routeId)
        {
            // Returns whatever the repository yields for a route id that has no saved polyline.
            return await _repository.GetByRouteIdAsync(routeId);
        }
    }
}
