// Stands in for the map control of Microsoft.Maui.Controls.Maps (not served here): a plain view that keeps its pins,
// map elements (polylines) and visible region; MoveToRegion sets the region at once and raises its change. No renderer.
using System.Collections.ObjectModel;
using Microsoft.Maui.Maps;

namespace Microsoft.Maui.Controls.Maps
{
    public class Map : View
    {
        private MapSpan _visibleRegion;

        public MapType MapType { get; set; }
        public bool IsShowingUser { get; set; }
        public bool IsZoomEnabled { get; set; }
        public bool IsScrollEnabled { get; set; } = true;
        public bool IsTrafficEnabled { get; set; }

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public IList<MapElement> MapElements { get; } = new ObservableCollection<MapElement>();

        public MapSpan VisibleRegion
        {
            get => _visibleRegion;
            private set
            {
                _visibleRegion = value;
                OnPropertyChanged(nameof(VisibleRegion));
            }
        }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }
    }
}
