/*
 * Holds one GPS fix whose coordinates and time may each be missing, left as null.
 */
namespace NORRIRA.Forms.Mobile.Domain.Entities
{
    public class GPSData
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTimeOffset? TimeStamp { get; set; }
    }

}
