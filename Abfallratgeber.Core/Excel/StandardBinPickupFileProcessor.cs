using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Excel.Models;
using Abfallratgeber.Models.Enums;
using System;
using System.Collections.Generic;

namespace Abfallratgeber.Excel
{
    /// <summary>
    /// Maps fixed spreadsheet columns of the standard bin pickup file to waste type, bin size and
    /// interval for each region table.
    /// </summary>
    public class StandardBinPickupFileProcessor : BaseBinPickupProcessor, IStandardBinPickupFileProcessor
    {
        /// <summary>
        /// Includes the mapping configuration for restmuell 2 weekly
        /// </summary>
        public ExcelWasteTypeMapping R2Mapping => new ExcelWasteTypeMapping(WasteTypeEnum.Restmuell, BinSizeEnum.Liter_1100, DayCodeEnum.Woe_Woe);

        /// <summary>
        /// Includes the mapping configuration for restmuell 4 weekly
        /// </summary>
        public ExcelWasteTypeMapping R4Mapping => new ExcelWasteTypeMapping(WasteTypeEnum.Restmuell, BinSizeEnum.Liter_1100, DayCodeEnum.Woe_4malW);

        /// <summary>
        /// Includes the mapping configuration for bio bins
        /// </summary>
        public ExcelWasteTypeMapping BioMapping => new ExcelWasteTypeMapping(WasteTypeEnum.Bio, BinSizeEnum.Liter_1100, DayCodeEnum.Woe_14);

        /// <summary>
        /// Includes the mapping configuration for LVP bins
        /// </summary>
        public ExcelWasteTypeMapping LvpMapping => new ExcelWasteTypeMapping(WasteTypeEnum.Lvp, BinSizeEnum.Liter_1100, DayCodeEnum.Woe_14);

        /// <summary>
        /// Includes the mapping configuration for Papier bins
        /// </summary>
        public ExcelWasteTypeMapping PapierMapping => new ExcelWasteTypeMapping(WasteTypeEnum.Papier, BinSizeEnum.Liter_1100, DayCodeEnum.Woe_14);

        /// <summary>
        /// Includes the mapping configuration for Gruen bins
        /// </summary>
        public ExcelWasteTypeMapping GruenMapping => new ExcelWasteTypeMapping(WasteTypeEnum.Gruen, BinSizeEnum.Liter_240, DayCodeEnum.Woe_14);

        /// <summary>
        /// Includes the mapping configuration for Altbaeume bins
        /// </summary>
        public ExcelWasteTypeMapping ABMapping => new ExcelWasteTypeMapping(WasteTypeEnum.Altbaeume, BinSizeEnum.Liter_240, DayCodeEnum.Woe_14);

        /// <summary>
        /// Gets the <see cref="BinSizeEnum"/>-Enums of the relevant bins treated by a class
        /// </summary>
        public override IList<BinSizeEnum> ProcessedBinSizes => new List<BinSizeEnum> { BinSizeEnum.Liter_240, BinSizeEnum.Liter_1100 };

        /// <summary>
        /// Gets the <see cref="BinPickupParsingMapping"/>-Enums for the 15 different regions (15 spreadsheets) based on postal zip codes
        /// </summary>
        /// <returns>
        /// Returns a list <see cref="BinPickupParsingMapping"/>-Enums for the 15 different regions (15 spreadsheets) based on postal zip codes
        /// </returns>
        protected override IList<BinPickupParsingMapping> GetColumnMapping()
        {
            // Tables 0 to 14 are tried in turn; a table whose mapping throws is skipped silently,
            // so the result may cover fewer than 15 regions.
            var mappings = new List<BinPickupParsingMapping>();
            // The upper bound 14 is inclusive, giving 15 table indexes.
            for (var i = 0; i <= 14; i++)
            {
                try
                {
                    mappings.AddRange(GetMapping(i));
                }
                catch (Exception) { }
            }

            return mappings;
        }

        /// <summary>
        /// Gets the column mappings of one table
        /// </summary>
        /// <param name="inputTableNumber">
        /// The input table-number / the excel table index for which it is required
        /// </param>
        /// <returns>
        /// Returns the column mappings of that table
        /// </returns>
        private IEnumerable<BinPickupParsingMapping> GetMapping(int inputTableNumber)
        {
            // Columns 2 to 9 each yield one mapping; columns 4 and 5 both map to bio, so one table
            // gives eight entries.
            return new List<BinPickupParsingMapping>
            {
                // 2 Weekly
                new BinPickupParsingMapping(inputTableNumber, 2, this.R2Mapping),

                // 4 Weekly
                new BinPickupParsingMapping(inputTableNumber, 3, this.R4Mapping),

                // Bio (Odd column)
                new BinPickupParsingMapping(inputTableNumber, 4, this.BioMapping),

                // Bio (Even column)
                new BinPickupParsingMapping(inputTableNumber, 5, this.BioMapping),

                // LVP
                new BinPickupParsingMapping(inputTableNumber, 6, this.LvpMapping),

                // Papier
                new BinPickupParsingMapping(inputTableNumber, 7, this.PapierMapping),

                // AB
                new BinPickupParsingMapping(inputTableNumber, 8, this.ABMapping),

                // Gruen
                new BinPickupParsingMapping(inputTableNumber, 9, this.GruenMapping)
            };
        }

        /// <summary>
        /// Get the pickup dates include the AB mapping / BinSize of "Altbaeume"
        /// </summary>
        /// <param name="inputTableNumber">
        /// The input table-number / the excel table index for which it is required
        /// </param>
        /// <returns>
        /// Returns the pickup dates for "Altbaeume"
        /// </returns>
        private IEnumerable<BinPickupParsingMapping> GetWithAB(int inputTableNumber)
        {
            // This helper is not called by the shown code; it would add column 9 a second time,
            // now mapped as Altbaeume instead of Gruen.
            var mappings = new List<BinPickupParsingMapping>();
            mappings.AddRange(GetMapping(inputTableNumber));
            mappings.Add(new BinPickupParsingMapping(inputTableNumber, 9, this.ABMapping));
            return mappings;
        }
    }
}
