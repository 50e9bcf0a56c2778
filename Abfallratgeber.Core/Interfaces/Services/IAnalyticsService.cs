/*
 * Logs analytics events by id, with no parameter, one named parameter, or a dictionary of
 * parameters.
 */
using System.Collections.Generic;

namespace Abfallratgeber.Interfaces.Services
{
    public interface IAnalyticsService
    {
        void LogEvent(string eventId);
        void LogEvent(string eventId, string paramName, string value);
        void LogEvent(string eventId, Dictionary<string, string> parameters);
    }
}
