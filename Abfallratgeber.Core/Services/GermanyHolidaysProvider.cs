/*
 * Supplies a fixed list of German public holiday names, built anew on each call, so a caller's
 * changes affect only its own copy.
 */
using System.Collections.Generic;
using Abfallratgeber.Interfaces.Services;
using Xamarin.Forms.Internals;

namespace Abfallratgeber.Services
{
    public class GermanyHolidaysProvider : IGermanyHolidaysProvider
    {
        public IList<string> GetHolidays()
        {
            // "Weihnachtsfeiertag" and its numbered forms appear as separate entries.
            return new List<string>()
            {
                "Allerheiligen", "Weihnachtsfeiertag", "1. Weihnachtsfeiertag", "2. Weihnachtsfeiertag", "Neujahr", "Hl. Drei Könige", "Karfreitag", "Ostermontag", "Maifeiertag", "Himmelfahrt", "Pfingstmontag", "Fronleichnam", "Tag der deutschen Einheit"
            };
        }
    }
}
