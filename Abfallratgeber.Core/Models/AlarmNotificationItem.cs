/*
 * A scheduled alarm notification stored in SQLite under an auto-increment ID. UniqueId is a
 * separate number, and Status tracks the item through its pending states. Each item links by id to
 * a reminder, a waste type and an address, and carries a message plus notification and event
 * dates.
 */
using System;
using SQLite;

namespace Abfallratgeber.Models
{
    public class AlarmNotificationItem
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int UniqueId { get; set; }
        public AlarmNotificationStatus Status { get; set; }
        public string UserReminderId { get; set; }
        public string UserWasteTypeId { get; set; }
        public string UserAddressId { get; set; }
        public string Message { get; set; }
        public DateTime NotificationDate { get; set; }
        public DateTime EventDate { get; set; }
    }
}
