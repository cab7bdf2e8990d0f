// Stands in for the map geometry types of Microsoft.Maui.Maps (not served here): MapType, Distance and MapSpan.
using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public readonly struct Distance
    {
        internal const double MetersPerDegree = 111_320;

        private Distance(double meters) => Meters = meters;

        public double Meters { get; }
        public double Kilometers => Meters / 1000;

        public static Distance FromMeters(double meters) => new(meters);
        public static Distance FromKilometers(double kilometers) => new(kilometers * 1000);

        internal static double ToDegrees(Distance distance) => distance.Meters / MetersPerDegree;
    }

    public sealed class MapSpan
    {
        /// <summary>
        /// Spans are kept as given here, unlike MAUI's MapSpan, which clamps latitude degrees to at
        /// most 90 and longitude degrees to at most 180.
        /// </summary>
        public MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Location Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
        public Distance Radius => Distance.FromMeters(LatitudeDegrees / 2 * Distance.MetersPerDegree);

        public static MapSpan FromCenterAndRadius(Location center, Distance radius)
        {
            var latitudeDegrees = 2 * Distance.ToDegrees(radius);
            var longitudeDegrees = latitudeDegrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 0.0001);
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }
}
