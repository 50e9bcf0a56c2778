/*
 * Provides the German holidays as a list of strings.
 */
using System.Collections.Generic;

namespace Abfallratgeber.Interfaces.Services
{
    public interface IGermanyHolidaysProvider
    {
        IList<string> GetHolidays();
    }
}
