/*
 * Configures the shared bin pickup import for the large-bin workbook. The mapping properties pair
 * waste types with bin sizes and day codes. GetColumnMapping repeats the same ten column
 * assignments for sheet indexes 0 to 13, and ProcessedBinSizes names the sizes whose stored
 * pickups are removed before each import.
 */
using System.Collections.Generic;
using System.Linq;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Excel.Models;
using Abfallratgeber.Models.Enums;

namespace Abfallratgeber.Excel
{
    public class LargeBinPickupFileProcessor : BaseBinPickupProcessor, ILargeBinPickupFileProcessor
    {
        /// <summary>
        /// Each property builds a new mapping on every read; RM6 entries use the Large size and
        /// RM11 entries the ExtraLarge size.
        /// </summary>
        public ExcelWasteTypeMapping RM6_14Mapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Residual, BinSizeEnum.Large, DayCodeEnum.D14);
        public ExcelWasteTypeMapping RM6_WoeMapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Residual, BinSizeEnum.Large, DayCodeEnum.OneWeekly);
        public ExcelWasteTypeMapping RM6_2malWMapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Residual, BinSizeEnum.Large, DayCodeEnum.TwoWeekly);
        public ExcelWasteTypeMapping RM6_3malWMapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Residual, BinSizeEnum.Large, DayCodeEnum.ThreeWeekly);
        public ExcelWasteTypeMapping RM11_14Mapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Residual, BinSizeEnum.ExtraLarge, DayCodeEnum.D14);
        public ExcelWasteTypeMapping RM11_WoeMapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Residual, BinSizeEnum.ExtraLarge, DayCodeEnum.OneWeekly);
        public ExcelWasteTypeMapping RM11_2malWMapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Residual, BinSizeEnum.ExtraLarge, DayCodeEnum.TwoWeekly);
        public ExcelWasteTypeMapping RM11_3malWMapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Residual, BinSizeEnum.ExtraLarge, DayCodeEnum.ThreeWeekly);
        public ExcelWasteTypeMapping PMGB14Mapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Eco, BinSizeEnum.ExtraLarge, DayCodeEnum.D14);
        public ExcelWasteTypeMapping PMGBWoeMapping =>
            new ExcelWasteTypeMapping(WasteTypeEnum.Eco, BinSizeEnum.ExtraLarge, DayCodeEnum.OneWeekly);

        /// <summary>
        /// Stored pickups of these three sizes are deleted before each import of this workbook.
        /// </summary>
        public override IList<BinSizeEnum> ProcessedBinSizes =>
            new List<BinSizeEnum>()
            {
                BinSizeEnum.Medium,
                BinSizeEnum.Large,
                BinSizeEnum.ExtraLarge
            };
        
        protected override IList<BinPickupParsingMapping> GetColumnMapping()
        {
            var result = new List<BinPickupParsingMapping>();
            // Range(0, 14) yields sheet indexes 0 through 13, so this returns 140 mappings, and a
            // fifteenth or later sheet contributes no pickups.
            Enumerable.Range(0, 14).ToList().ForEach(i => result.AddRange(GetMapping(i)));

            return result;
        }

        private IEnumerable<BinPickupParsingMapping> GetMapping(int inputTableNumber)
        {
            // Columns 2 to 5 each carry two residual mappings, one Large and one ExtraLarge. A
            // cell "A/B" in column 3 therefore gives four weekly pickups: areas A and B at both
            // sizes. Columns 6 and 7 hold Eco pickups for ExtraLarge bins.
            return new List<BinPickupParsingMapping>(){
                new BinPickupParsingMapping(inputTableNumber,2, RM6_14Mapping), 
                new BinPickupParsingMapping(inputTableNumber,3, RM6_WoeMapping), 
                new BinPickupParsingMapping(inputTableNumber,4, RM6_2malWMapping), 
                new BinPickupParsingMapping(inputTableNumber,5, RM6_3malWMapping), 
                new BinPickupParsingMapping(inputTableNumber,2, RM11_14Mapping), 
                new BinPickupParsingMapping(inputTableNumber,3, RM11_WoeMapping), 
                new BinPickupParsingMapping(inputTableNumber,4, RM11_2malWMapping), 
                new BinPickupParsingMapping(inputTableNumber,5, RM11_3malWMapping), 
                new BinPickupParsingMapping(inputTableNumber,6, PMGB14Mapping), 
                new BinPickupParsingMapping(inputTableNumber,7, PMGBWoeMapping)     
            };
        }
        
    }
}
