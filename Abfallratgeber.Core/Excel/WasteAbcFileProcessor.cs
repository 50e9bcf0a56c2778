/*
 * Imports the waste glossary from the first sheet of an Excel workbook and replaces all stored
 * entries with it. ProcessAsync opens the file read-only, skips the first row and maps every other
 * row to a WasteAbc by column position. Only after that does it clear and refill the repository.
 */
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using ExcelDataReader;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Abfallratgeber.Excel
{
    public class WasteAbcFileProcessor : IWasteAbcFileProcessor
    {
        public IWasteAbcRepository WasteAbcRepository { get; set; }

        public async Task ProcessAsync(string fullFilePath)
        {

            // Registers code-page encodings, which ExcelDataReader needs on .NET Core to decode
            // legacy .xls files. This must run before the reader is created.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            using var stream = File.Open(fullFilePath, FileMode.Open, FileAccess.Read);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            var table = reader.AsDataSet().Tables[0];

            // Unlike the sales-point import, empty rows are not filtered out here. A blank row
            // becomes an entry whose fields are empty strings, because DBNull converts to an empty
            // string.
            var wasteAbcItems = table.Rows.Cast<DataRow>()
                .Skip(1)
                .Select(GetFromRawData)
                .ToList();

            // Deletion runs after the file is read, so a read failure keeps the glossary.
            await WasteAbcRepository.DeleteAllAsync();
            await WasteAbcRepository.AddRangeAsync(wasteAbcItems);
        }

        private static WasteAbc GetFromRawData(DataRow row)
        {
            // Sixteen columns, 0 to 15, are mapped in fixed order, so the sheet must keep this
            // column layout.
            return new WasteAbc
            {
                Initial = row.ItemArray[0]?.ToString(),
                Topic = row.ItemArray[1]?.ToString(),
                Details = row.ItemArray[2]?.ToString(),
                Note = row.ItemArray[3]?.ToString(),
                Info1 = row.ItemArray[4]?.ToString(),
                Info2 = row.ItemArray[5]?.ToString(),
                Info3 = row.ItemArray[6]?.ToString(),
                Info4 = row.ItemArray[7]?.ToString(),
                Info5 = row.ItemArray[8]?.ToString(),
                Link1 = row.ItemArray[9]?.ToString(),
                Link2 = row.ItemArray[10]?.ToString(),
                Link3 = row.ItemArray[11]?.ToString(),
                Link4 = row.ItemArray[12]?.ToString(),
                Link5 = row.ItemArray[13]?.ToString(),
                AddLink1 = row.ItemArray[14]?.ToString(),
                AddLink2 = row.ItemArray[15]?.ToString()
            };
        }
    }
}
