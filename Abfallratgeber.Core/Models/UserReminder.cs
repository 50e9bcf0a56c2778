/*
 * A reminder for an address and waste type, keyed by a string id, with integer ReminderDays and
 * ReminderHour values.
 */
using SQLite;

namespace Abfallratgeber.Models
{
    public class UserReminder
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string UserAddressId { get; set; }
        public string UserWasteTypeId { get; set; }
        public int ReminderDays { get; set; }
        public int ReminderHour { get; set; }
    }
}
