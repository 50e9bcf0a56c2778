/*
 * Extension helpers that turn spreadsheet cell text into values: a latitude/longitude pair read
 * with German number formatting, and a phone text with its label removed.
 */
using System;
using System.Globalization;

namespace Abfallratgeber.Excel.Extensions
{
    public static class StringExtensions
    {
        public static (double Latitude, double Longitude) GetLocationData(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (0, 0);
            }

            // German formatting reads a comma as the decimal separator, so "48,1/11,5" splits into
            // "48,1" and "11,5" and yields (48.1, 11.5).
            var culture = CultureInfo.CreateSpecificCulture("de-DE");
            var coordinates = value.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            if (coordinates.Length != 2)
            {
                return (0, 0);
            }

            // A half that fails to parse stays 0, so the other coordinate is still returned.
            double.TryParse(coordinates[0], NumberStyles.Float, culture, out double latitude);
            double.TryParse(coordinates[1], NumberStyles.Float, culture, out double longitude);

            return (latitude, longitude);
        }

        public static string RemovePhoneLabel(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Replace("Telefon", string.Empty).Trim();
        }
    }
}
