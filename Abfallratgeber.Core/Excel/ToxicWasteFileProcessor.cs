using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using ExcelDataReader;
using System;
using System.Data;
using System.IO;
using System.Linq;
using Abfallratgeber.Excel.Extensions;
using System.Text;
using System.Threading.Tasks;

namespace Abfallratgeber.Excel
{
    /// <summary>
    /// Replaces all stored toxic waste collection points with the rows of the "Schadstoff" sheet.
    /// </summary>
    public class ToxicWasteFileProcessor : IToxicWasteFileProcessor
    {
        public IToxicWasteCollectionRepository ToxicWasteCollectionRepository { get; set; }

        public async Task ProcessAsync(string fullFilePath)
        {
            // The code page provider must be registered before ExcelDataReader reads legacy
            // encodings.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            using var stream = File.Open(fullFilePath, FileMode.Open, FileAccess.Read);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            var table = GetTable(reader, "Schadstoff");

            // The first two rows are headers and are skipped; every later row becomes an entry,
            // even an empty one.
            var outputData = table.Rows.Cast<DataRow>()
                .Skip(2)
                .Select(GetFromRawData)
                .ToList();

            // Existing data is deleted only once the file has been read, so a missing or
            // unreadable file keeps it.
            await ToxicWasteCollectionRepository.DeleteAllAsync();
            await ToxicWasteCollectionRepository.AddRangeAsync(outputData);
        }

        private static ToxicWaste GetFromRawData(DataRow row) => new ToxicWaste
        {
            Place = row.ItemArray[0]?.ToString(),
            Latitude = row.ItemArray[1]?.ToString().GetLocationData().Latitude ?? default,
            Longitude = row.ItemArray[1]?.ToString().GetLocationData().Longitude ?? default,
            Dates = row.ItemArray[2]?.ToString()
        };

        private static DataTable GetTable(IExcelDataReader reader, string tableName)
        {
            try
            {

                // A missing sheet is turned into an exception so the catch block can try the
                // year-suffixed names.
                return reader.AsDataSet().Tables[tableName] ?? throw new Exception($"No sheet named {tableName}");
            }
            catch (Exception)
            {
                // try to see if we have the next sheet: check for year override

                int year = DateTime.Now.Year;

                // Lookup order is "Schadstoff", then "Schadstoff_" plus the current year, then
                // plus the next year; after that the last error is rethrown.
                if (tableName.Equals("Schadstoff", StringComparison.OrdinalIgnoreCase))
                {
                    return GetTable(reader, $"Schadstoff_{year}");
                }
                else if (tableName.Equals($"Schadstoff_{year}", StringComparison.OrdinalIgnoreCase))
                {
                    // next year check
                    return GetTable(reader, $"Schadstoff_{year + 1}");
                }

                throw;
            }
        }
    }
}
