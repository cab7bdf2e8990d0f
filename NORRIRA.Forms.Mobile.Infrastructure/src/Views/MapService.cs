/*
 * Declares a list entry pairing a name with a Services.JobLocation, and a map service that raises
 * asynchronous add and remove events for such entries.
 */
namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public class LocationItem
{
    public string Name { get; set; }

    public Services.JobLocation Location { get; set; }    
}

public class MapService : IMapService
{
    public event Func<LocationItem, Task> AddLocationSelected;
    public event Func<LocationItem, Task> RemoveLocationSelected;
}
