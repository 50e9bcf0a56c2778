/*
 * Display data for one upcoming pickup. It holds the address and waste type text with the ids
 * behind them, whether a reminder exists and its id, and the pickup date. It also holds the
 * Xamarin.Forms colors, border type and short title used to draw the entry.
 */
using System;
using Abfallratgeber.Models.Enum;
using Xamarin.Forms;

namespace Abfallratgeber.Models
{
    public class CalendarUpcomingDisplay
    {
        public string Address { get; set; }
        public string Upcoming { get; set; }
        public string UserAddressId { get; set; }
        public string UserReminderId { get; set; }
        public string UserWasteTypeId { get; set; }
        public string WasteType { get; set; }
        public bool HasReminder { get; set; }
        public DateTime PickupDate { get; set; }
        public Color BackgroundColor { get; set; }
        public Color BorderColor { get; set; }
        public BorderTypeEnum BorderType { get; set; }
        public string ShortTitle { get; set; }
        public Color TextColor { get; set; }
    }
}
