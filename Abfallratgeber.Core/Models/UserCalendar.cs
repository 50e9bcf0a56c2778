/*
 * One pickup date tied to a user address and a user waste type.
 */
using System;

namespace Abfallratgeber.Models
{
    public class UserCalendar
    {
        public DateTime PickUpDate { get; set; }
        public string UserAddressId { get; set; }
        public string UserWasteTypeId { get; set; }
    }
}
