using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Infrastructure.Services;

/// <summary>
/// A planned route: its encoded line, the stops in visiting order (origin first), and its length and time.
/// </summary>
public class RouteSegment
{
    public string EncodedPolyline { get; set; }

    public List<LatLng> Stops { get; set; } = [];

    public double DistanceMeters { get; set; }

    public double DurationSeconds { get; set; }
}
