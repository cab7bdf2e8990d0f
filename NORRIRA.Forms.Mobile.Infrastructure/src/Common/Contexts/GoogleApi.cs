using System.Text.Json.Serialization;

namespace NORRIRA.Forms.Mobile.Application.Common.Contexts.GoogleApi;

/// <summary>
/// The Places autocomplete answer.
/// </summary>
public class Root
{
    public List<Prediction> Predictions { get; set; } = [];

    public string Status { get; set; }
}

/// <summary>
/// One suggested place; Location and Selected are set by the app, not by the web service.
/// </summary>
public class Prediction
{
    public string Description { get; set; }

    [JsonPropertyName("place_id")]
    public string PlaceId { get; set; }

    public string TrackingId { get; set; }

    public bool Selected { get; set; }

    public GeoPoint Location { get; set; }

    public override string ToString() => Description;
}

public class GeoPoint
{
    [JsonPropertyName("lat")]
    public double Latitude { get; set; }

    [JsonPropertyName("lng")]
    public double Longitude { get; set; }
}

/// <summary>
/// The Place Details answer: the place's position.
/// </summary>
public class PlaceDetailsResponse
{
    public PlaceResult Result { get; set; }

    public string Status { get; set; }
}

public class PlaceResult
{
    public string Name { get; set; }

    [JsonPropertyName("formatted_address")]
    public string FormattedAddress { get; set; }

    public PlaceGeometry Geometry { get; set; }
}

public class PlaceGeometry
{
    public GeoPoint Location { get; set; }
}
