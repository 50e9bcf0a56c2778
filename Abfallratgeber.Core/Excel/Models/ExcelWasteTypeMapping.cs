using Abfallratgeber.Models.Enums;

namespace Abfallratgeber.Excel.Models
{
    /// <summary>
    /// The class to map a <see cref="WasteTypeEnum"/>, <see cref="DayCodeEnum"/> or <see cref="BinSizeEnum"/>
    /// </summary>
    public class ExcelWasteTypeMapping
    {
        /// <summary>
        /// Gets or sets the <see cref="DayCodeEnum"/>
        /// </summary>
        public DayCodeEnum DayCode { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="WasteTypeEnum"/>
        /// </summary>
        public WasteTypeEnum WasteType { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="BinSizeEnum"/>
        /// </summary>
        public BinSizeEnum BinSize { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelWasteTypeMapping"/> class.
        /// </summary>
        /// <param name="wasteType">
        /// The <see cref="WasteTypeEnum"/> to be mapped
        /// </param>
        /// <param name="binSize">
        /// The <see cref="BinSizeEnum"/> - size of a bin to be mapped
        /// </param>
        /// <param name="dayCode">
        /// The <see cref="DayCodeEnum"/> to be mapped
        /// </param>
        public ExcelWasteTypeMapping(WasteTypeEnum wasteType, BinSizeEnum binSize, DayCodeEnum dayCode)
        {
            // Argument order is waste type, bin size, day code, which differs from the property
            // order, so callers must pass them in that order.
            WasteType = wasteType;
            DayCode = dayCode;
            BinSize = binSize;
        }
    }
}
