namespace Abfallratgeber.Models
{
    public class GeoAddress
    {
        /// <summary>The answer when no address is found at a position.</summary>
        public static GeoAddress Empty => new GeoAddress();

        public string Locality { get; set; }
        public string PostalCode { get; set; }
        public string AdminArea { get; set; }
        public string SubAdminArea { get; set; }
        public string Street { get; set; }
        public string Housenumber { get; set; }
    }
}
