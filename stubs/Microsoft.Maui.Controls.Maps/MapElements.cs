// Stands in for the map elements of Microsoft.Maui.Controls.Maps (not served here): a polyline keeps its points and stroke.
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Maps
{
    public abstract class MapElement : Element
    {
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
    }

    public class Polyline : MapElement
    {
        public IList<Location> Geopath { get; } = new List<Location>();
    }
}
