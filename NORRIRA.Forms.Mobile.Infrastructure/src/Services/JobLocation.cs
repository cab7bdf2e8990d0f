namespace NORRIRA.Forms.Mobile.Infrastructure.Services;

/// <summary>
/// A map position that names the job (or place) it stands for.
/// </summary>
public class JobLocation : Location
{
    public JobLocation()
    {
    }

    public JobLocation(double latitude, double longitude, string? jobName)
        : base(latitude, longitude)
    {
        JobName = jobName;
    }

    public string? JobName { get; set; }

    public object? JobId { get; set; }
}
