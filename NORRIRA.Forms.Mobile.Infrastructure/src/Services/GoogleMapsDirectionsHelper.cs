/*
 * Builds one Directions request from an origin and a list of stops, then reads the reply into a
 * RouteSegment: the encoded overview line, the stops in visiting order, and the summed distance
 * and duration of the legs.
 */
using System.Globalization;
using System.Text.Json;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Infrastructure.Services;

/// <summary>
/// Asks the Directions web service for the route from the origin through the stops, letting it
/// order the stops between the first and the last. The host comes from GOOGLE_MAPS_BASE_URL when set.
/// </summary>
public class GoogleMapsDirectionsHelper
{
    private readonly string _apiKey;
    private static readonly HttpClient Client = new();

    public GoogleMapsDirectionsHelper(string apiKey)
    {
        _apiKey = apiKey;
    }

    public static string BaseUrl => Environment.GetEnvironmentVariable("GOOGLE_MAPS_BASE_URL") ?? "https://maps.googleapis.com";

    public async Task<RouteSegment> GetOptimizedRouteAsync(List<JobLocation?> stops, Location? origin)
    {
        // Null stops are dropped first; with no origin or nothing left, the call throws before any
        // request.
        var places = stops.Where(x => x != null).ToList();
        if (origin == null || places.Count == 0)
        {
            throw new InvalidOperationException("A route needs a start position and at least one stop.");
        }

        // The last stop is the fixed destination and the rest are waypoints, e.g. stops A, B, C
        // give waypoints A, B and destination C.
        var destination = places[^1];
        var waypoints = places.Take(places.Count - 1).ToList();
        var url = $"{BaseUrl}/maps/api/directions/json?origin={Format(origin)}&destination={Format(destination)}" +
                  (waypoints.Count > 0 ? "&waypoints=optimize:true|" + string.Join("|", waypoints.Select(Format)) : "") +
                  $"&key={Uri.EscapeDataString(_apiKey)}";

        using var document = JsonDocument.Parse(await Client.GetStringAsync(url));
        var root = document.RootElement;
        if (root.GetProperty("status").GetString() != "OK")
        {
            throw new InvalidOperationException("Directions: " + root.GetProperty("status").GetString());
        }

        var route = root.GetProperty("routes")[0];
        var segment = new RouteSegment
        {
            EncodedPolyline = route.GetProperty("overview_polyline").GetProperty("points").GetString(),
        };
        segment.Stops.Add(new LatLng(origin.Latitude, origin.Longitude));
        // The reply's waypoint_order lists waypoint indices in visiting order, so order [1, 0]
        // yields origin, B, A, C; without it the list is empty and only the destination follows.
        var order = route.TryGetProperty("waypoint_order", out var wo) ? wo.EnumerateArray().Select(x => x.GetInt32()).ToList() : [];
        foreach (var stop in order.Select(i => waypoints[i]).Append(destination))
        {
            segment.Stops.Add(new LatLng(stop.Latitude, stop.Longitude) { JobName = stop.JobName, JobId = stop.JobId });
        }
        // Each leg's distance in metres and duration in seconds are added up.
        foreach (var leg in route.GetProperty("legs").EnumerateArray())
        {
            segment.DistanceMeters += leg.GetProperty("distance").GetProperty("value").GetDouble();
            segment.DurationSeconds += leg.GetProperty("duration").GetProperty("value").GetDouble();
        }
        return segment;
    }

    /// <summary>
    /// Invariant culture keeps the decimal point, so 52.5 stays 52.5 rather than 52,5, which would
    /// clash with the comma between latitude and longitude.
    /// </summary>
    private static string Format(Location location) =>
        string.Create(CultureInfo.InvariantCulture, $"{location.Latitude},{location.Longitude}");
}
