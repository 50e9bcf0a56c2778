/*
 * A labeled map point at a latitude and longitude.
 */
namespace Abfallratgeber.Models
{
    public class MapPin
    {
        public string Label { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
