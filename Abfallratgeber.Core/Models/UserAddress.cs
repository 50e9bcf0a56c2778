/*
 * A saved user address, keyed in SQLite by a GUID string, with three area codes and two computed
 * display lines that are not stored.
 */
using System;
using SQLite;

namespace Abfallratgeber.Models
{
    public class UserAddress
    {
        /// <summary>A new address with a fresh unique id.</summary>
        public static UserAddress New => new UserAddress { Id = Guid.NewGuid().ToString() };

        [PrimaryKey]
        public string Id { get; set; }
        public string PostalCode { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string Other_Area { get; set; }
        public string Lvp_Area { get; set; }
        public string Bt_Area { get; set; }

        /// <summary>
        /// For example, Street "Main" with HouseNumber "5" gives "Main 5". A null part becomes
        /// empty, so a missing number leaves "Main " with a trailing space.
        /// </summary>
        [Ignore]
        public string AddressLine1 => $"{Street} {HouseNumber}";
        [Ignore]
        public string AddressLine2 => PostalCode;
    }
}
