/*
 * A TrashbagPoS entry: district, name, address and coordinates, opening hours as text for Monday
 * to Friday, and a URL.
 */
namespace Abfallratgeber.Models
{
    public class TrashbagPoS
    {
        public string District { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Open_MO { get; set; }
        public string Open_TU { get; set; }
        public string Open_WE { get; set; }
        public string Open_TH { get; set; }
        public string Open_FR { get; set; }
        public string URL { get; set; }
    }
}
