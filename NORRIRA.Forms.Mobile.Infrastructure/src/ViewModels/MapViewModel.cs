/*
 * Holds the map tab's job filter and route state and reports results through events rather than
 * properties: JobsUpdated after jobs are read from the unit of work, RoutePolylineLoaded after the
 * route service returns a line. The view subscribes and draws; ShowMapOptionsEvent lets it open
 * its options.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Services;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Infrastructure.Services;

namespace NORRIRA.Forms.Mobile.Infrastructure.ViewModels;

/// <summary>
/// The map tab's state: the device's jobs, and routes loaded, drawn and saved through the route service.
/// </summary>
public partial class MapViewModel : ObservableObject
{
    /// <summary>
    /// Id under which test routes are saved and decoded.
    /// </summary>
    private const string TestRouteId = "test-route-1";
    private readonly RoutePolylineService _routePolylineService;
    private readonly IUnitOfWork _unitOfWork;
    private bool _showCompletedJobs;

    public event Action<RoutePolyline> RoutePolylineLoaded;

    public event Action<IEnumerable<Job>> JobsUpdated;

    public event Func<Task> ShowMapOptionsEvent;

    public MapViewModel()
    {
    }

    public MapViewModel(RoutePolylineService routePolylineService, IUnitOfWork unitOfWork)
    {
        _routePolylineService = routePolylineService;
        _unitOfWork = unitOfWork;
    }

    /// <summary>
    /// Completed jobs are listed only while this is on; a change lists the jobs again.
    /// </summary>
    public bool ShowCompletedJobs
    {
        get => _showCompletedJobs;
        set
        {
            // SetProperty returns true only on a real change, so setting the same value does not
            // reread the jobs.
            if (SetProperty(ref _showCompletedJobs, value))
            {
                LoadJobs();
            }
        }
    }

    [RelayCommand]
    private async Task ShowMapOptions()
    {
        if (ShowMapOptionsEvent != null)
        {
            await ShowMapOptionsEvent.Invoke();
        }
    }

    /// <summary>
    /// Reads every stored job and filters in memory; e.g. with ShowCompletedJobs off, a completed
    /// job is left out and all others are sent.
    /// </summary>
    public void LoadJobs()
    {
        var jobs = _unitOfWork.GetRepository<Job>().GetAll()
            .Where(x => ShowCompletedJobs || x.State != JobState.Completed)
            .ToList();
        JobsUpdated?.Invoke(jobs);
    }

    public async Task LoadRouteAsync(string routeId)
    {
        var routePolyline = await _routePolylineService.GetRoutePolylineAsync(routeId);
        if (routePolyline != null)
        {
            RoutePolylineLoaded?.Invoke(routePolyline);
        }
    }

    public async Task SaveTestRouteAsync(RouteSegment routeSegment)
    {
        if (routeSegment == null)
        {
            return;
        }
        // A null segment is ignored; otherwise the encoded line is handed to the route service
        // under the test id.
        await _routePolylineService.DecodeAndSavePolylineAsync(TestRouteId, routeSegment.EncodedPolyline, null);
    }

    public async Task SetLine(RouteSegment routeSegment)
    {
        // Unlike LoadRouteAsync, the result is raised even when it is null.
        RoutePolylineLoaded?.Invoke(await _routePolylineService.DecodePolylineAsync(TestRouteId, routeSegment.EncodedPolyline));
    }
}
