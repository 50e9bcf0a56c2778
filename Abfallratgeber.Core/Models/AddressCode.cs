/*
 * One row of the address code data: a street and house number with postal code, locality and
 * district, the area codes Lvp_Area, Other_Area and Bt_Area, and a phonetic form of the street
 * name.
 */
namespace Abfallratgeber.Models
{
    public class AddressCode
    {
        public string Street { get; set; }
        public string Number { get; set; }
        public string PostalCode { get; set; }
        public string Locality { get; set; }
        public string District { get; set; }
        public string Lvp_Area { get; set; }
        public string Other_Area { get; set; }
        public string Bt_Area { get; set; }
        public string StreetPhonetic { get; set; }
    }
}
