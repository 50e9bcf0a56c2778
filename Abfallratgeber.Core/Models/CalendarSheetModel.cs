/*
 * One calendar month: its first and last dates, a title, and the pickup days to highlight.
 */
using System;
using System.Collections.Generic;

namespace Abfallratgeber.Models
{
    public class CalendarSheetModel
    {
        public DateTime FirstOfMonth { get; set; }
        public DateTime LastOfMonth { get; set; }
        public string Title { get; set; }
        public List<CalendarHighlightingModel> PickupDays { get; set; }
    }
}
