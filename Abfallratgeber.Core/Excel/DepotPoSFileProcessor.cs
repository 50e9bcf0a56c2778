/*
 * Replaces the stored depot containers with the rows of a workbook's first sheet below two header
 * rows. GetFromRawData builds one DepositContainer per row from an address, a location text and a
 * clothes column, then the repository is emptied and refilled.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Abfallratgeber.Excel.Extensions;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using ExcelDataReader;

namespace Abfallratgeber.Excel
{
    public class DepotPoSFileProcessor : IDepotPoSFileProcessor
    {
        public IDepositContainerRepository DepotPoSRepository { get; set;}

        public async Task ProcessAsync(string fullFilePath)
        { 
            // Needed by ExcelDataReader on .NET Core to decode older binary workbooks.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); 
            using var stream = File.Open(fullFilePath, FileMode.Open, FileAccess.Read);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            var depositContainer = reader.AsDataSet()
                .Tables[0]
                .Rows
                .Cast<System.Data.DataRow>()
                .Skip(2)
                .Select(GetFromRawData)
                .ToList();

            await DepotPoSRepository.DeleteAllAsync();
            await DepotPoSRepository.AddRangeAsync(depositContainer);
        }

        private static DepositContainer GetFromRawData(System.Data.DataRow row)
        {
            // When no location is returned, both coordinates become 0.
            var locationRawData = row.ItemArray[1]?.ToString().GetLocationData();
            // Clothes is true when column 2 is empty or blank, and false when it holds any text.
            var clothesAllowed = string.IsNullOrWhiteSpace(row.ItemArray[2]?.ToString());

            return new DepositContainer()
            {
                Address = row.ItemArray[0]?.ToString(),
                Latitude = locationRawData?.Latitude ?? 0,
                Longitude = locationRawData?.Longitude ?? 0,
                Clothes = clothesAllowed,

            };
        }
    }
}
