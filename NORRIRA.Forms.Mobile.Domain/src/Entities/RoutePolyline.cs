/*
 * Caches a route's polyline both as the encoded string and as decoded points, and each point can
 * name the job it marks.
 */
using LiteDB;

namespace NORRIRA.Forms.Mobile.Domain.Entities;

public class RoutePolyline
{
    /// <summary>
    /// The string Id is the LiteDB key; RouteId is a separate field.
    /// </summary>
    [BsonId]
    public string? Id { get; set; } // Unique route ID
    public string? EncodedPolyline { get; set; }
    public List<LatLng>? DecodedPoints { get; set; }
    public DateTime CreatedAt { get; set; }

    public string? RouteId { get; set; }
}

public class LatLng
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }

    public string? JobName { get; set; }
    public LatLng(double latitude, double longitude)
    {
        Latitude = latitude;
        Longitude = longitude;
    }

    /// <summary>
    /// Lets a point be created empty and filled in property by property.
    /// </summary>
    public LatLng()
    {
    }

    public object? JobId { get; set; }

}
