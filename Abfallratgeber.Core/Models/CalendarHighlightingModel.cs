/*
 * A pickup date paired with its waste type details, for highlighting in the calendar.
 */
using System;

namespace Abfallratgeber.Models
{
    public class CalendarHighlightingModel
    {
        public DateTime PickUpDate { get; set; }
        public WasteType WasteTypeDetails { get; set; }
    }
}
