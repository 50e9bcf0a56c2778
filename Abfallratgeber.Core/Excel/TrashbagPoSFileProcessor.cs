/*
 * Reads the first sheet of an Excel workbook of trash-bag sales points and replaces all stored
 * entries with its rows. ProcessAsync skips the first three rows and maps each remaining row
 * through GetFromRawData. It also carries the last district seen forward, so a row with a blank
 * district cell takes it from the row above. Fully empty rows are dropped and leave that carried
 * district unchanged.
 */
using Abfallratgeber.Excel.Extensions;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using ExcelDataReader;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Abfallratgeber.Excel
{
    public class TrashbagPoSFileProcessor : ITrashbagPoSFileProcessor
    {
        public ITrashbagPoSRepository TrashbagPoSRepository { get; set; }

        public async Task ProcessAsync(string fullFilePath)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            using var stream = File.Open(fullFilePath, FileMode.Open, FileAccess.Read);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            // Only the first sheet is read, whatever its name.
            var table = reader.AsDataSet().Tables[0];

            var items = new List<TrashbagPoS>();
            var previousDistrict = string.Empty;

            foreach (DataRow row in table.Rows.Cast<DataRow>().Skip(3))
            {
                var item = GetFromRawData(row, previousDistrict);

                if (item != null)
                {
                    // Example: rows with districts "A", blank and blank all end up with District
                    // "A".
                    previousDistrict = item.District;
                    items.Add(item);
                }
            }

            // Deletion happens only after the read, so a failing read keeps the stored sales
            // points.
            await TrashbagPoSRepository.DeleteAllAsync();
            await TrashbagPoSRepository.AddRangeAsync(items);
        }

        /// <summary>
        /// Returns null when every cell of the row is DBNull, and the caller skips such rows.
        /// </summary>
        private static TrashbagPoS GetFromRawData(DataRow row, string previousDistrict)
        {
            if (row.IsEmpty())
            {
                return null;
            }

            var district = row.ItemArray[0]?.ToString();

            // A DBNull cell gives an empty string here, so it counts as blank and takes the
            // previous district.
            if (string.IsNullOrWhiteSpace(district))
            {
                district = previousDistrict;
            }

            // Columns 0 to 9 are read by position. Column 1 holds the coordinate text, and empty
            // or malformed text gives 0 for latitude and longitude.
            return new TrashbagPoS
            {
                District = district,
                Latitude = row.ItemArray[1]?.ToString().GetLocationData().Latitude ?? default,
                Longitude = row.ItemArray[1]?.ToString().GetLocationData().Longitude ?? default,
                Name = row.ItemArray[2]?.ToString(),
                Address = row.ItemArray[3]?.ToString(),
                Open_MO = row.ItemArray[4]?.ToString(),
                Open_TU = row.ItemArray[5]?.ToString(),
                Open_WE = row.ItemArray[6]?.ToString(),
                Open_TH = row.ItemArray[7]?.ToString(),
                Open_FR = row.ItemArray[8]?.ToString(),
                URL = row.ItemArray[9]?.ToString()
            };
        }
    }
}
