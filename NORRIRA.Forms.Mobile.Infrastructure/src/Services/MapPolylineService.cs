/*
 * Keeps a reference to the one line it last drew, so each DrawPolyline first removes that line and
 * then adds a new blue one built from the route's decoded points; ClearPolyline alone takes the
 * line off the map.
 */
using Microsoft.Maui.Controls.Maps;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Infrastructure.Views;

namespace NORRIRA.Forms.Mobile.Infrastructure.Services;

/// <summary>
/// Draws a stored route on the map view's map as one line, replacing the line drawn before.
/// </summary>
public class MapPolylineService
{
    private readonly MapView _view;
    private Polyline? _polyline;

    public MapPolylineService(MapView view)
    {
        _view = view;
    }

    public void DrawPolyline(RoutePolyline routePolyline)
    {
        ClearPolyline();
        _polyline = new Polyline { StrokeColor = Colors.Blue, StrokeWidth = 5 };
        // Null points give an empty line, which is still added to the map.
        foreach (var point in routePolyline.DecodedPoints ?? [])
        {
            _polyline.Geopath.Add(new Location(point.Latitude, point.Longitude));
        }
        _view.MapControl.MapElements.Add(_polyline);
    }

    public void ClearPolyline()
    {
        if (_polyline != null)
        {
            _view.MapControl.MapElements.Remove(_polyline);
            _polyline = null;
        }
    }
}
