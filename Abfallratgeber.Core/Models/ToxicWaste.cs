/*
 * A toxic waste collection place with its coordinates and its dates as text.
 */
namespace Abfallratgeber.Models
{
    public class ToxicWaste
    {
        public string Place { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Dates { get; set; }
    }
}
