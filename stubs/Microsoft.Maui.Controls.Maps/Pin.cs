// Stands in for the map pin of Microsoft.Maui.Controls.Maps (not served here): label, position, type, and the
// marker-click event, raised by SendMarkerClick as the platform would on a tap.
using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.Controls.Maps
{
    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Pin : Element
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Location Location { get; set; }
        public PinType Type { get; set; }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }
    }
}
