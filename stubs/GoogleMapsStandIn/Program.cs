// Stands in for the Google Directions, Place Autocomplete and Place Details web services (maps.googleapis.com)
// that the mobile map screen calls. Directions keeps the stops in the order given (waypoint_order 0..n-1) and
// answers with straight-line legs: distance by the haversine formula, duration at a fixed speed, and
// the straight segments as an encoded polyline (Google's polyline format). Place Autocomplete answers
// the places of a JSON file whose description holds the input (any case); Place Details looks the
// place up there by place_id. The key (and the components filter) are accepted and ignored.
// Usage: GoogleMapsStandIn [--port 5095] [--places places.json] [--speedKmh 50]   (0 takes a free port)
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var port = builder.Configuration.GetValue("port", 5095);
var placesFile = builder.Configuration["places"] ?? Path.Combine(AppContext.BaseDirectory, "places.json");
var speedKmh = builder.Configuration.GetValue("speedKmh", 50.0);
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");

var places = JsonNode.Parse(File.ReadAllText(placesFile))!.AsArray();
var app = builder.Build();

app.MapGet("/maps/api/place/autocomplete/json", (string? input) =>
{
    if (string.IsNullOrWhiteSpace(input))
        return Results.Json(new { predictions = Array.Empty<object>(), status = "INVALID_REQUEST" });
    var predictions = places.Where(p => ((string?)p!["description"] ?? "").Contains(input.Trim(), StringComparison.OrdinalIgnoreCase))
        .Select(p => new { description = (string?)p!["description"], place_id = (string?)p["place_id"], reference = (string?)p["place_id"] })
        .ToList();
    return Results.Json(new { predictions, status = predictions.Count == 0 ? "ZERO_RESULTS" : "OK" });
});

app.MapGet("/maps/api/place/details/json", (string? place_id) =>
{
    if (string.IsNullOrEmpty(place_id))
        return Results.Json(new { html_attributions = Array.Empty<string>(), status = "INVALID_REQUEST" });
    var place = places.FirstOrDefault(p => (string?)p!["place_id"] == place_id);
    return place == null
        ? Results.Json(new { html_attributions = Array.Empty<string>(), status = "NOT_FOUND" })
        : Results.Json(new { html_attributions = Array.Empty<string>(), result = place, status = "OK" });
});

app.MapGet("/maps/api/directions/json", (string? origin, string? destination, string? waypoints) =>
{
    if (string.IsNullOrEmpty(origin) || string.IsNullOrEmpty(destination))
        return Results.Json(new { routes = Array.Empty<object>(), status = "INVALID_REQUEST" });
    var stops = (waypoints ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries)
        .Where(w => !w.StartsWith("optimize:", StringComparison.Ordinal)).ToList();
    var points = new[] { origin }.Concat(stops).Append(destination).Select(ParsePoint).ToList();
    if (points.Any(p => p == null))
        return Results.Json(new { routes = Array.Empty<object>(), status = "NOT_FOUND" });

    var legs = points.Zip(points.Skip(1), (from, to) =>
    {
        var meters = Haversine(from!.Value, to!.Value);
        var seconds = meters / (speedKmh * 1000 / 3600);
        return new
        {
            distance = new { text = meters >= 1000 ? $"{meters / 1000:0.0} km" : $"{meters:0} m", value = (long)Math.Round(meters) },
            duration = new { text = $"{Math.Max(1, Math.Round(seconds / 60)):0} mins", value = (long)Math.Round(seconds) },
            start_location = new { lat = from.Value.Lat, lng = from.Value.Lng },
            end_location = new { lat = to.Value.Lat, lng = to.Value.Lng },
        };
    }).ToList();

    var route = new
    {
        legs,
        overview_polyline = new { points = Encode(points.Select(p => p!.Value)) },
        summary = "Straight line",
        waypoint_order = Enumerable.Range(0, stops.Count).ToArray(),
    };
    return Results.Json(new { routes = new[] { route }, status = "OK" });
});

app.Run();

// "lat,lng" as the caller formats it (invariant culture).
static (double Lat, double Lng)? ParsePoint(string text)
{
    var parts = text.Split(',');
    return parts.Length == 2
           && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
           && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)
        ? (lat, lng)
        : null;
}

// Great-circle distance in metres on a sphere of the Earth's mean radius.
static double Haversine((double Lat, double Lng) a, (double Lat, double Lng) b)
{
    const double radius = 6371008.8;
    double Rad(double d) => d * Math.PI / 180;
    var dLat = Rad(b.Lat - a.Lat);
    var dLng = Rad(b.Lng - a.Lng);
    var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
            Math.Cos(Rad(a.Lat)) * Math.Cos(Rad(b.Lat)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
    return 2 * radius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
}

// Encoded polyline format: each coordinate at 1e5 precision, as a delta from the previous point,
// zig-zag signed, in 5-bit chunks (0x20 marks a following chunk), each plus 63 as one character.
static string Encode(IEnumerable<(double Lat, double Lng)> points)
{
    var result = new StringBuilder();
    long lastLat = 0, lastLng = 0;
    foreach (var (lat, lng) in points)
    {
        long eLat = (long)Math.Round(lat * 1e5, MidpointRounding.AwayFromZero), eLng = (long)Math.Round(lng * 1e5, MidpointRounding.AwayFromZero);
        foreach (var delta in new[] { eLat - lastLat, eLng - lastLng })
        {
            var value = delta < 0 ? ~(delta << 1) : delta << 1;
            while (value >= 0x20)
            {
                result.Append((char)((0x20 | (value & 0x1f)) + 63));
                value >>= 5;
            }
            result.Append((char)(value + 63));
        }
        (lastLat, lastLng) = (eLat, eLng);
    }
    return result.ToString();
}
