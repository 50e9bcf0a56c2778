/*
 * A deposit container's address and coordinates; Clothes marks the clothes containers.
 */
namespace Abfallratgeber.Models
{
    public class DepositContainer
    {
        public string Address { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool Clothes { get; set; }
    }
}
