/*
 * A recycling yard with its coordinates and its opening hours as text for each weekday from Monday
 * to Saturday; there is no Sunday field.
 */
namespace Abfallratgeber.Models
{
    public class RecyclingYard
    {
        public string Yard { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Open_MO { get; set; }
        public string Open_TU { get; set; }
        public string Open_WE { get; set; }
        public string Open_TH { get; set; }
        public string Open_FR { get; set; }
        public string Open_SA { get; set; }
    }
}
