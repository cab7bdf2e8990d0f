namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

/// <summary>
/// Locations chosen for the map, added or removed.
/// </summary>
public interface IMapService
{
    event Func<LocationItem, Task> AddLocationSelected;

    event Func<LocationItem, Task> RemoveLocationSelected;
}
