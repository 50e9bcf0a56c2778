/*
 * Imports bin pickup dates from a workbook in which every sheet is a calendar. Each row below two
 * header rows holds a date in column 1, a text checked against holiday names in column 2, and
 * cells listing area codes. ProcessAsync loads the workbook, deletes stored pickups of the
 * subclass's ProcessedBinSizes and walks the sheets by position. GetFromRawData drops rows with no
 * usable date or on a holiday. GetFromValidRawData reads the cells that GetColumnMapping assigns
 * to that sheet index and turns each into pickups through GetFromCellRawData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Excel.Models;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Models.Enums;
using ExcelDataReader;

namespace Abfallratgeber.Excel
{
    public abstract class BaseBinPickupProcessor : IBinPickupFileProcessor
    {
        /// <summary>
        /// Subclasses state which column of which sheet index holds which waste type, bin size and
        /// day code; it is called again for every imported row.
        /// </summary>
        protected abstract IList<BinPickupParsingMapping> GetColumnMapping();

        public abstract IList<BinSizeEnum> ProcessedBinSizes { get; }
        /// <summary>
        /// A cell reading exactly Christbaumsammlung becomes one pickup with this mapping, covering
        /// all bin sizes, instead of using the column's own mapping.
        /// </summary>
        public ExcelWasteTypeMapping ChristmasTreeMapping => new ExcelWasteTypeMapping(WasteTypeEnum.ChristmasTree, BinSizeEnum.All, DayCodeEnum.Undefined); 

        public IBinPickupRepository BinPickupRepository { get; set; }
        public IGermanyHolidaysProvider GermanyHolidaysProvider { get;set; }

        public async Task ProcessAsync(string fullFilePath)
        {
            var germanyHolidays = GermanyHolidaysProvider.GetHolidays();

            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            DataSet result; 
            using var stream = File.Open(fullFilePath, FileMode.Open, FileAccess.Read);
                using var reader = ExcelReaderFactory.CreateReader(stream);
                result = reader.AsDataSet();
                // Only pickups of this processor's bin sizes are removed, and only once the file
                // has been read. This lets the standard and large-bin files be imported
                // independently.
                await BinPickupRepository.DeleteAllAsync(this.ProcessedBinSizes);

                // Rows are parsed on the thread pool, and pickups are written with the synchronous
                // AddRange once per sheet that produced any.
                await Task.Run(() =>
                {
                // Sheet position, not name, selects the column mappings; sheets without mappings
                // still advance the counter and yield nothing.
                int tableNumber = 0;
                foreach (var table in result.Tables.Cast<DataTable>())
                {

                    var binPickupList = new List<BinPickup>();
                    foreach (var row in table.Rows.Cast<System.Data.DataRow>().Skip(2))
                    {
                        List<BinPickup> binPickups = null;
                        try
                        {
                            // A row that throws is logged to the console and adds nothing, so one
                            // bad row does not stop the sheet.
                            binPickups = GetFromRawData(row, tableNumber, germanyHolidays);
                        }
                        catch (Exception ex)
                        {
                            binPickups = new List<BinPickup>();
                            Console.WriteLine(ex);
                        }
                        binPickupList.AddRange(binPickups);

                    }

                    if (binPickupList.Count > 0)
                    {
                        BinPickupRepository.AddRange(binPickupList);
                    }
                    tableNumber++;
                }
                });
        }

        private List<BinPickup> GetFromRawData(System.Data.DataRow row,
            int tableNumber,
            IEnumerable<string> germanHolidays)
        {
            var rawDate = string.Empty;
            if (row.ItemArray[1] != null)
            {
                try
                {
                    // Only a cell that already holds a DateTime gives a date; text or an empty
                    // cell (DBNull) fails the cast, the exception is swallowed and rawDate stays
                    // empty.
                    rawDate = ((DateTime) row.ItemArray[1]).ToString("dd/MM/yyyy hh:mm:ss");
                }
                catch (Exception)
                {
                }
            }
        
            
            DateTime parsedDate = DateTime.MinValue;
            DateTime.TryParseExact(rawDate, "dd/MM/yyyy hh:mm:ss", CultureInfo.CurrentCulture,
                DateTimeStyles.AssumeLocal, out  parsedDate);

            // Fix for 2019-J the excel has missing dates and time is broken
            if (parsedDate ==  DateTime.MinValue && row.Table.TableName == "2019-JAN MGB")
            {
                parsedDate = new DateTime(2019, 1, 17);
            }
        
            // Rows whose date could not be read produce no pickups.
            if(parsedDate ==  DateTime.MinValue)
                return new List<BinPickup>();

            // Column 2 is trimmed and compared case-insensitively with each holiday name; a match
            // drops the whole row.
            var holidayCheckString = row.ItemArray[2]?.ToString().Trim();
            if (germanHolidays.Any(h => string.Equals(h, holidayCheckString, StringComparison.InvariantCultureIgnoreCase)))
                return new List<BinPickup>();

            return GetFromValidRawData(row, tableNumber, parsedDate);
        }

        private List<BinPickup> GetFromValidRawData(System.Data.DataRow row,  int tableNumber ,DateTime parsedDate)
        {
            // When several mappings share one column, a single cell yields pickups for each of
            // them.
            var binPickupParsingMappings = GetColumnMapping().Where(t=>t.TableNumber == tableNumber);

            var retVal = new List<BinPickup>();
            foreach (var map in binPickupParsingMappings)
            {
                retVal.AddRange(GetFromCellRawData(row.ItemArray[map.ColumnNumber]?.ToString(), parsedDate, map.ExcelWasteTypeMapping));
            }

            return retVal;
        }

        private IEnumerable<BinPickup> GetFromCellRawData(string cellContent, DateTime date,
            ExcelWasteTypeMapping mapping)
        {
            if (string.IsNullOrWhiteSpace(cellContent))
                return new List<BinPickup>();

            // Each slash-separated part is one area code: "a1 / B2" becomes the area codes "A1"
            // and "B2" after trimming and upper-casing.
            var perAreaItems = cellContent.Split(
                    new []{"/"},
                    StringSplitOptions.RemoveEmptyEntries);
            
            // A cell holding only slashes has no parts and yields nothing.
            if(!perAreaItems.Any())
                return new List<BinPickup>();

            // The check uses the whole untrimmed cell, so surrounding spaces or extra text turn it
            // into an ordinary area code list.
            if (cellContent.Equals("Christbaumsammlung", StringComparison.InvariantCultureIgnoreCase))
            {
                return new List<BinPickup>()
                {
                    new BinPickup()
                    {
                        Date = date,
                        AreaCode = string.Empty,
                        WasteType = ChristmasTreeMapping.WasteType,
                        DayCode = this.ChristmasTreeMapping.DayCode,
                        BinSize = this.ChristmasTreeMapping.BinSize
                    }
                };
            }
            
            // A part made only of spaces survives RemoveEmptyEntries and becomes an empty area
            // code.
            return perAreaItems
                .Select(area => new BinPickup()
                {
                    Date = date,
                    WasteType = mapping.WasteType,
                    BinSize = mapping.BinSize,
                    DayCode = mapping.DayCode,
                    AreaCode = area.Trim().ToUpper()
                });

        }
    }
}
