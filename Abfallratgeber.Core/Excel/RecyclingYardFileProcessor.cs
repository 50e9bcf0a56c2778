/*
 * Replaces the stored recycling yards with the rows of a workbook's first sheet below two header
 * rows. Each row gives a yard name, a location text turned into coordinates, and opening hours for
 * Monday to Saturday. The repository is emptied only after all rows are read, then refilled with
 * the full list.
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
    public class RecyclingYardFileProcessor : IRecyclingYardFileProcessor
    {
        public IRecyclingYardRepository RecyclingYardRepository { get; set;}

        public async Task ProcessAsync(string fullFilePath)
        { 
            // Needed by ExcelDataReader on .NET Core to decode older binary workbooks.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); 
            using var stream = File.Open(fullFilePath, FileMode.Open, FileAccess.Read);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            var recyclingYards = reader.AsDataSet()
                .Tables[0]
                .Rows
                .Cast<System.Data.DataRow>()
                .Skip(2)
                .Select(GetFromRawData)
                .ToList();

            // Yards are deleted only after the file is read, so a failed read keeps them.
            await RecyclingYardRepository.DeleteAllAsync();
            await RecyclingYardRepository.AddRangeAsync(recyclingYards);
        }

        private static RecyclingYard GetFromRawData(System.Data.DataRow row)
        {
            // If GetLocationData returns null, latitude and longitude default to 0.
            var locationRawData = row.ItemArray[1]?.ToString().GetLocationData();

            // Opening hours are kept as the cell text; an empty cell arrives as DBNull and becomes
            // an empty string, not null.
            return new RecyclingYard()
            {
                Yard = row.ItemArray[0]?.ToString(),
                Latitude = locationRawData?.Latitude ?? 0,
                Longitude = locationRawData?.Longitude ?? 0,
                Open_MO = row.ItemArray[2]?.ToString(), 
                Open_TU = row.ItemArray[3]?.ToString(), 
                Open_WE = row.ItemArray[4]?.ToString(), 
                Open_TH = row.ItemArray[5]?.ToString(), 
                Open_FR = row.ItemArray[6]?.ToString(), 
                Open_SA = row.ItemArray[7]?.ToString()
            };
        }
    }
}
