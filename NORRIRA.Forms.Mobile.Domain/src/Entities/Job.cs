/*
 * Describes a job at a map position with its progress state and route and tracking links; each new
 * instance gets a random string id and UTC creation time.
 */
using LiteDB;

namespace NORRIRA.Forms.Mobile.Domain.Entities;

public class Job
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? Name { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public JobState State { get; set; }
    public string? RouteId { get; set; }

    public string? TrackingId { get; set; }

    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
}

/// <summary>
/// Planned, Active and Done alias values 0, 1 and 2, so they store and compare as NotStarted,
/// InProgress and Completed; OnSite is 3.
/// </summary>
public enum JobState
{
    NotStarted,
    InProgress,
    Completed,
    OnSite,
    Planned = NotStarted,
    Active = InProgress,
    Done = Completed
}
